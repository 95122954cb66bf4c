/*
 * Lets a development toolbar fake launch-monitor readings: it builds a shot's ball, spin and club
 * arguments and feeds them into the SDK facade, in that order and on timers, as if a connected
 * device had sent them. The view controller calls in through IShotSimActionHandler to start or
 * stop a run or to toggle the SDK timing popup. Other code can request a single scaled
 * normalization shot, and a performance-fitting event triggers one shot built from optimal and
 * averaged values. All paths share _shot and _shotSettings, so Setup must run first to create the
 * fake device and resolve the facade, and starting a new run disposes the one in flight.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenlanix.EventSystem;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.Optimal;
using Facebook.WitAi.Lib;
using PRIBEVIO;
using Zenlanix.Global;
using Zenlanix.Repositories;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.Tools.ShotSimulator;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;
using Zenject;
using Observable = UniRx.Observable;

namespace Zenlanix.Components.Popups
{
  /// <summary>
  /// A Device with no added behaviour that acts as the sender of the simulated readings.
  /// </summary>
  internal class TestDevice : Device
  {
    public TestDevice(DeviceInfo deviceInfo) : base(deviceInfo, 5000)
    {
    }
  }

  public class DevelopmentToolbarPopupCoordinator : PrefabCoordinatorBase, IShotSimActionHandler
  {
    private readonly DevelopmentToolbarPopupController _viewController;
    private readonly IGenericSessionDataSource _sessionDataSource;
    private DevelopmentToolbarPopupModel _model;
    private Device _currentDevice;
    private SDKFacade _sdkFacade;
    private readonly PrefabLoader _prefabLoader;

    /// <summary>
    /// Gap in seconds between the ball launch, spin and club readings of one shot.
    /// </summary>
    private const float _delayBetweenData = 0.1f;
    /// <summary>
    /// The three shot gaps here count frames, not seconds, because they are passed to
    /// Observable.TimerFrame.
    /// </summary>
    private const int _defaultDelayBetweenShots = 120;
    private const int _rapidFireDelayBetweenShots = 1;
    private const int _normalizedDelayBetweenShots = 20;
    /// <summary>
    /// Set on each run by StartShotSimulation and read when each shot's closing TimerFrame is
    /// built, so SimulateNormalizationShot and the performance-fitting path reuse whatever the last
    /// run chose.
    /// </summary>
    private int _delayBetweenShots = _defaultDelayBetweenShots;

    /// <summary>
    /// Subscription of the run started by StartShotSimulation; it is the one StopSimulation
    /// cancels.
    /// </summary>
    private IDisposable _disposable;

    /// <summary>
    /// Arguments of the shot being played back, captured at the start of each simulated shot and
    /// read by the three Fake methods.
    /// </summary>
    private (BallLaunchArgs, SpinDataArgs, ClubDataArgs) _shotSettings;
    private RandomizerShot _shot;
    private SDKShotTimingPopupCoordinator _sdkShotTimingPopupCoordinator;

    public DevelopmentToolbarPopupCoordinator(IGenericSessionDataSource sessionDataSource, PrefabLoader prefabLoader, CanvasSortingOrderController sortingOrderController,
                                        DevelopmentToolbarPopupController viewController) : base(sortingOrderController, viewController)
    {
      _viewController = viewController;
      _sessionDataSource = sessionDataSource;
      _prefabLoader = prefabLoader;
    }

    public override void Setup(PrefabModelBase model)
    {
      base.Setup(model);
      _model = model as DevelopmentToolbarPopupModel;
      _currentDevice = GenerateConnectedDevice();
      // Cast with as, so _sdkFacade is null when the registered DeviceEvents is some other type;
      // the Fake methods depend on it being set.
      _sdkFacade = CoreServiceLocator.Instance.DeviceEvents as SDKFacade;
      _viewController.SetData(model);
      _viewController.SetActionHandler(this);
      // The conversion returns SimulatePerformanceFittingShots itself, so that method is what gets
      // attached to shotEvent; the subscription adds the handler now and, through _disposables,
      // removes it later.
      Observable.FromEvent<Action<object, object>>(handler => SimulatePerformanceFittingShots, h => EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>().shotEvent += h,
             h => EventManager.Instance.GetEvent<SimulatePerformanceFittingShot>().shotEvent -= h)
         .ObserveOnMainThread()
         .Subscribe()
         .AddTo(_disposables);
    }

    private Device GenerateConnectedDevice()
    {
      var deviceInfo = new DeviceInfo();
      return new TestDevice(deviceInfo);
    }

    private void StopSimulation()
    {
      _disposable?.Dispose();
    }

    private void StartShotSimulation(int shotCount, RandomizerShot shot)
    {
      var normalized = false;
      var sessionData = _sessionDataSource.GetActiveShotGroup();
      if (sessionData != null)
      {
        normalized = sessionData.IsGroupNormalized();
      }

      // Example: a normalized active group gives 20 frames even with rapid fire on; otherwise
      // rapid fire gives 1 frame and the default is 120. With no active group, the run counts as
      // not normalized.
      _delayBetweenShots = normalized ? _normalizedDelayBetweenShots : _viewController.IsRapidFireOn ? _rapidFireDelayBetweenShots : _defaultDelayBetweenShots;
      _shot = shot;
      // Cancels any run still in flight, so two runs never interleave their writes to _shot and
      // _shotSettings.
      _disposable?.Dispose();
      _disposable = SimulateShots(shotCount, normalized).Subscribe(_ => { },
         () =>
         {
            this.LogInc("Shot Simulation: Ball launched with spin and club.".AsBool(), LogColors.LAWN_GREEN);
         });
    }

    /// <summary>
    /// Concat subscribes each segment only after the previous one completes, so shots play strictly
    /// one after another; the segments are built here, but their Do side effects run only on
    /// subscription. The trailing Return emits one value before completion, so shotCount 0
    /// completes at once with a single Unit. Example: shotCount 3, not normalized, gives three
    /// SimulateShot segments, each about 0.2 s plus 120 frames at the default gap.
    /// </summary>
    private IObservable<Unit> SimulateShots(int shotCount, bool normalized = false)
    {
      IObservable<Unit> observable = Observable.Empty<Unit>();
      for (var i = 0; i < shotCount; i++)
      {
        observable = observable.Concat(normalized ? SimulateShotsForNormalization() : SimulateShot());
      }

      return observable.Concat(Observable.Return(Unit.Default));
    }

    private IObservable<Unit> SimulateShot(bool isNormalized = false)
    {
      // Readings go out in a fixed order: ball launch, spin, then club, each 0.1 s apart, followed
      // by _delayBetweenShots frames, or 20 when isNormalized is true. Every caller here leaves
      // isNormalized false, so the tail is always _delayBetweenShots frames.
      return Observable.Return(Unit.Default)
                       .Do(_ => { _shotSettings = _shot.GetAllArgs(); })
                       .Concat(Observable.Return(Unit.Default)
                                         .Do(_ => FakeBallLaunch())
                                         .Concat(Observable.Timer(TimeSpan.FromSeconds(_delayBetweenData)).Select(_ => Unit.Default))
                                         .Concat(Observable.Return(Unit.Default)
                                                           .Do(_ => FakeSpin())
                                                           .Concat(Observable.Timer(TimeSpan.FromSeconds(_delayBetweenData)).Select(_ => Unit.Default))
                                                           .Concat(Observable.Return(Unit.Default)
                                                                             .Do(_ => FakeClub())
                                                                             .Concat(Observable.TimerFrame(isNormalized ? _normalizedDelayBetweenShots : _delayBetweenShots).Select(_ => Unit.Default)))));
    }

    /// <summary>
    /// Same timing as SimulateShot, but each shot first regenerates _shot from the current toolbar
    /// input. Its caller leaves isNormalized false, so the 20-frame gap comes from
    /// _delayBetweenShots, which StartShotSimulation set to 20 for normalized groups.
    /// </summary>
    private IObservable<Unit> SimulateShotsForNormalization(bool isNormalized = false)
    {
      return Observable.Return(Unit.Default)
                       .Do(_ =>
                       {
                         _shot = _viewController.GenerateShotFromInput();
                         _shotSettings = _shot.GetAllArgs();
                       })
                       .Concat(Observable.Return(Unit.Default)
                                         .Do(_ => FakeBallLaunch())
                                         .Concat(Observable.Timer(TimeSpan.FromSeconds(_delayBetweenData)).Select(_ => Unit.Default))
                                         .Concat(Observable.Return(Unit.Default)
                                                           .Do(_ => FakeSpin())
                                                           .Concat(Observable.Timer(TimeSpan.FromSeconds(_delayBetweenData)).Select(_ => Unit.Default))
                                                           .Concat(Observable.Return(Unit.Default)
                                                                             .Do(_ => FakeClub())
                                                                             .Concat(Observable.TimerFrame(isNormalized ? _normalizedDelayBetweenShots : _delayBetweenShots).Select(_ => Unit.Default)))));
    }

    /// <summary>
    /// Each Fake method forwards one part of _shotSettings to the facade with the test device as
    /// sender; _shotSettings must already hold the current shot's arguments.
    /// </summary>
    private void FakeBallLaunch()
    {
      _sdkFacade.HandleOnBallLaunch(_currentDevice, _shotSettings.Item1);
    }

    private void FakeSpin()
    {
      _sdkFacade.HandleOnSpinData(_currentDevice, _shotSettings.Item2);
    }

    private void FakeClub()
    {
      _sdkFacade.HandleOnClubData(_currentDevice, _shotSettings.Item3);
    }

    /// <summary>
    /// Each multiplier scales the recorded value: a shot with BallSpeed_MS 60 and ballSpeed 1.1
    /// gives 66. The returned sequence is cold, so nothing is sent until it is subscribed, and it
    /// uses the gap of the last StartShotSimulation run, or 120 frames if none has run.
    /// </summary>
    public IObservable<Unit> SimulateNormalizationShot(PerformanceShot shot, float ballSpeed, float ballBackspin, float ballLaunchAngle)
    {
      var computedBallSpeed = shot.BallData.BallSpeed_MS * ballSpeed;
      var computedBallbackspin = shot.BallData.BackSpin_RPM * ballBackspin;
      var computedBallLaunchAngle = shot.BallData.Elevation_DEG * ballLaunchAngle;


      _shot = new RandomizerShot(shot);
      _shot.SetNormalizationData(computedBallSpeed, computedBallbackspin, computedBallLaunchAngle);

      return SimulateShots(1);
    }

    private void SimulatePerformanceFittingShots(object avg, object optimal)
    {
      // Explicit casts, so a payload of another type throws InvalidCastException here.
      var avgData = (ShortShotAverageData)avg;
      var optimalData = (OptimalUiData)optimal;
      SimulatePerformanceFittingShotsProcess(avgData, optimalData);
    }

    private void SimulatePerformanceFittingShotsProcess(ShortShotAverageData avgData, OptimalUiData optimalData)
    {
      // Bails out when no fake device exists, which is the case before Setup.
      if (_currentDevice == null)
      {
        return;
      }

      var averageShot = avgData.averageShot;
      var viewDataFactory = ServiceLocator.Instance.ViewDataFactory;
      var clubSpeed = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClubSpeed).GetValue();

      // take from visuals
      _shot = _viewController.GenerateShotFromInput();
      // Starts from the toolbar's current input, then overwrites ball, spin and club fields with
      // the optimal values and with values read from the averaged shot.
      var (ballArgs, spinArgs, clubArgs) = _shot.GetAllArgs();
      var ball = ballArgs.Data;
      var spin = spinArgs.Data;
      var club = clubArgs.Data;

      ball.BallSpeedMPH = optimalData.OptimalBallSpeed;
      ball.LaunchAngleDeg = optimalData.OptimalLaunchAngle;
      ball.AzimuthDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.Azimuth).GetValue();
      ball.BackSpinRPM = optimalData.OptimalSpin;
      ball.SideSpinRPM = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.SideSpin).GetValue();

      spin.SideSpinRPM = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.SideSpin).GetValue();
      spin.BackSpinRPM = optimalData.OptimalSpin;

      club.ClubSpeedMPH = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClubSpeed).GetValue();
      club.VerticalPathDeg = 100;
      club.HorizontalPathDeg = 100;
      club.FaceAngleDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.FaceToTarget).GetValue();
      club.LieDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClubLie).GetValue();
      club.LoftDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClubLoft).GetValue();
      club.ClosingRateDegSec = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClosingRate).GetValue();
      club.HorizontalImpact_mm = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ImpactLat).GetValue();
      club.VerticalImpact_mm = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ImpactVert).GetValue();
      club.EffectiveLoftDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.ClubLoft).GetValue();
      club.FAxisDeg = viewDataFactory.GetDataInfoFromShot(averageShot, ShotParameter.SpinAxis).GetValue();

      // Subscribed directly rather than through _disposable, so StopSimulation does not cancel
      // this shot.
      SimulateShots(1).Subscribe(_ => { }, () =>
      {
         this.LogInc("Sfe shot sim complete".Bold().Size(16).Yellow(), LogColors.LAWN_GREEN);
      });
    }

    void IShotSimActionHandler.SimulateShots(int shotCount, RandomizerShot shot)
    {
      StartShotSimulation(shotCount, shot);
    }

    void IShotSimActionHandler.StopShotSimulation()
    {
      StopSimulation();
    }

    /// <summary>
    /// Toggles the timing popup: a stored coordinator means it is open, so it is unloaded;
    /// otherwise it is loaded, and the reference is cleared when the popup reports closing.
    /// </summary>
    void IShotSimActionHandler.OnSdkSelected()
    {
       if (_sdkShotTimingPopupCoordinator != null)
       {
          CloseSdkPopup();
       }
       else
       {
          _prefabLoader.LoadPopupAsObservable<SDKShotTimingPopupCoordinator>(new SDKShotTimingPopupModel()).Subscribe(coordinator =>
          {
             _sdkShotTimingPopupCoordinator = coordinator;
             coordinator.OnCloseObservable.Subscribe(_ => { _sdkShotTimingPopupCoordinator = null; });
          });
       }
    }

    private void CloseSdkPopup()
    {
       _prefabLoader.UnloadPopupByCoordinator(_sdkShotTimingPopupCoordinator);
    }
  }

  /// <summary>
  /// Zenject installer that binds the coordinator and the serialized view controller, so the
  /// coordinator's constructor receives that controller.
  /// </summary>
  public class DevelopmentToolbarPopupInstaller : PrefabInstallerBase
  {
    [SerializeField]
    private DevelopmentToolbarPopupController _viewController;

    public override void InstallBindings()
    {
      BindCoordinator<DevelopmentToolbarPopupCoordinator>();
      Container.Bind<DevelopmentToolbarPopupController>().FromInstance(_viewController);
    }

    /// <summary>
    /// Editor-time hook that fills _viewController from a component on the same GameObject.
    /// </summary>
    protected void OnValidate()
    {
      TryGetComponent(out _viewController);
    }
  }
}
