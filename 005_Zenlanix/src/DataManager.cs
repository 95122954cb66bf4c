/*
 * Turns live and simulated shot-processor events into stored performance shots and keeps session
 * and shot-group configuration in step with the data layer. A launch creates the current shot and
 * files it in the active group. Spin, club and single-frame updates then fill in that shot and
 * announce it. For groups that need ball normalization, and for normalization edits, each shot is
 * re-simulated with ball factors, and the later single-frame result is written back as
 * normalization data. The shared flags _needToBeNormalized, _isShotForNormalization and
 * _isEditingShot decide which path each incoming event takes, so the order of events matters.
 */
using Zenlanix;
using Zenlanix.BallNormalization;
using Zenlanix.Components;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Components.Popups;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using SelmeDex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using DateTime = System.DateTime;
using Club = Zenlanix.DataStructures.Club.Club;
using NormalizationClub = Zenlanix.BallNormalization.Club;
public class DataManager
{
    public IObservable<PerformanceShot> OnNewPerformanceShotObservable => _onNewPerformanceShotSubject.AsObservable();
    public IObservable<PerformanceShot> OnMoveShotToGroupObservable => _onMoveShotToGroupSubject.AsObservable();
    public static Action<PerformanceShot> OnShotTaken { get; set; }
    public static Action<PerformanceShot> OnShotUpdated { get; set; }
    public PerformanceShot Shot { get => _shot; }
    public PerformanceShot NormalizedShot { get => _shotForNormalization; }
    public TableClubShotColumnSaveData TableClubShotColumnSaveData { get; private set; }
    private IComparisonSystem _comparisonSystem;
    private DataSystemFacade _facade;
    private IShotGroupConfiguration _shotGroupConfiguration;
    private ISessionConfigurator _sessionConfigurator;
    private Subject<PerformanceShot> _onNewPerformanceShotSubject = new Subject<PerformanceShot>();
    private Subject<PerformanceShot> _onMoveShotToGroupSubject = new Subject<PerformanceShot>();
    private PerformanceShot _shot;
    private PerformanceShot _shotForNormalization;
    private CompositeDisposable _disposables = new CompositeDisposable();
    private static DataManager _instance;
    private const string _clubLabel = "Club";
    private const string _sessionLabel = "Session";
    private const string _textFormating = "D3";
    private const string _baseShotGroupName = "Group 001";
    private const string _configuratedShotGroupName = "Group ";
    private ShotGroupColorRotator _shotGroupColorRotator;
    /// <summary>
    /// Set on a live launch whose group is normalized; the next single-frame update then starts a
    /// normalization simulation instead of announcing the shot.
    /// </summary>
    private bool _needToBeNormalized;
    /// <summary>
    /// True while a normalization simulation is in flight; launches and spin updates in that window
    /// do not count, file or announce a shot.
    /// </summary>
    private bool _isShotForNormalization;
    private const float TempFactor = 1.1f;
    private BallNormalizationFactorFacade _ballNormalizationFactorFacade;
    private readonly IGenericSessionDataSource _sessionDataSource;
    private readonly DevelopmentToolsCoordinator _developmentToolsCoordinator;
    private InjectionCoordinator _injectionCoordinator;
    /// <summary>
    /// Pending shots for a multi-shot normalization edit; each finished simulation dequeues and
    /// starts the next one.
    /// </summary>
    private Queue<PerformanceShot> _shotsForNormalization = new Queue<PerformanceShot>();
    /// <summary>
    /// Marks the normalization run as an edit, so results go to the move-to-group stream rather
    /// than the new-shot stream.
    /// </summary>
    private bool _isEditingShot = false;
    private IShotControllerActionHandler _shotControllerActionHandler;
    #region Properties
    public static DataManager Instance { get; private set; } = _instance;
    #endregion
    public DataManager(DataSystemFacade facade,
                IComparisonSystem comparisonSystem,
                IShotGroupConfiguration shotGroupConfiguration,
                ISessionConfigurator sessionConfigurator,
                IGenericSessionDataSource sessionDataSource,
                ShotGroupColorRotator shotGroupColorRotator,
                DevelopmentToolsCoordinator developmentToolsCoordinator,
                BallNormalizationFactorFacade ballNormalizationFactorFacade,
                InjectionCoordinator injectionCoordinator,
                IShotControllerActionHandler shotControllerActionHandler)
    {
        _facade = facade;
        _sessionDataSource = sessionDataSource;
        _comparisonSystem = comparisonSystem;
        _developmentToolsCoordinator = developmentToolsCoordinator;
        _injectionCoordinator = injectionCoordinator;
        _shotGroupConfiguration = shotGroupConfiguration;
        _shotControllerActionHandler = shotControllerActionHandler;

        // Wires shot-group edits from the configuration into HandleEditShotGroupAsync, observed on
        // the main thread and released with _disposables.
        Observable.FromEvent<Action<ShotGroup, ShotGroupConfiguration.Configuration>>(
                handler => HandleEditShotGroupAsync,
                h => _shotGroupConfiguration.OnEdit += h,
                h => _shotGroupConfiguration.OnEdit -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(_disposables);

        //ensures this subscription is made before the sessionConfigurator's subscription to OnEdit, 
        //which updates the session after the configuration object has been updated. 
        _sessionConfigurator = sessionConfigurator;
        _sessionConfigurator.OnEdit += HandleEditSessionAsync;
        TableClubShotColumnSaveData = new TableClubShotColumnSaveData();

        _shotGroupColorRotator = shotGroupColorRotator;
        // The normalization data source is delivered through the coordinator; the callback
        // subscribes to its edit-normalization stream.
        _injectionCoordinator.Inject<INormalizationDataSource>(Injection);
        // Every processor stream is observed on the main thread, so the handlers below run one at
        // a time and share _shot and the flags without locking.
        var shotProcessorSource = ServiceLocator.Instance.AppWorkflowManager.shotProcessor;
        shotProcessorSource.OnBallLaunchObservable
            .ObserveOnMainThread()
            .Subscribe(HandleOnBallLaunchAsync)
            .AddTo(_disposables);
        shotProcessorSource.OnSpinProcessedObservable
            .ObserveOnMainThread()
            .Subscribe(HandleOnShotUpdateSpin)
            .AddTo(_disposables);
        shotProcessorSource.OnClubProcessedObservable
            .ObserveOnMainThread()
            .Subscribe(HandleOnShotUpdateClubAsync)
            .AddTo(_disposables);
        shotProcessorSource.OnClubProcessedForQueuedShotObservable
            .ObserveOnMainThread()
            .Subscribe(HandleOnShotUpdateClubUnQueuedAsync)
            .AddTo(_disposables);
        shotProcessorSource.OnSingleFrameSimulationObservable
            .ObserveOnMainThread()
            .Subscribe(HandleOnShotUpdateFromTotalSingleFrame)
            .AddTo(_disposables);

        // The handler is also called once right away with the current active args, so the
        // configurators match the data layer before any change event arrives.
        _facade.SubscribeToActiveChanges(DataFacade_OnActiveArgsChanged);
        DataFacade_OnActiveArgsChanged(_facade.GenerateActiveArgs());
        
        _comparisonSystem.Recalculate();
        _ballNormalizationFactorFacade = ballNormalizationFactorFacade;
        // The static instance is published only after all subscriptions and fields are in place.
        _instance = this;
        Instance = this;

    }
    private void Injection(INormalizationDataSource normalizationDataSource)
    {
        normalizationDataSource.OnShotEditNormalization
            .Subscribe(OnEditNormalizedShot)
            .AddTo(_disposables);
    }
    /// <summary>
    /// Copies the edited configuration onto the group, then starts the persistence call on a worker
    /// task without waiting for it. The "Club" property-change notice is raised straight away. The
    /// catch logs only exceptions thrown while building or subscribing the observable, not failures
    /// inside the task.
    /// </summary>
    private async void HandleEditShotGroupAsync(ShotGroup shotGroup, ShotGroupConfiguration.Configuration config)
    {
        /// note: Must be set first for club and ball configurators (in the left nav) to display accurate data
        shotGroup.Name = config.ShotGroupName;
        shotGroup.Tags = config.Tags;
        shotGroup.ClubName = config.ClubName;
        shotGroup.Club = config.Club;
        shotGroup.BallType = config.BallType;
        shotGroup.Ball = config.Ball;
        shotGroup.Color = config.Color;
        try
        {
            Observable.Create<Unit>(observer =>
            {
                // Nothing awaits this task, so the observer completes before the update has
                // finished.
                var task = Task.Run(() => _facade.UpdateShotGroupAsync(shotGroup));
                shotGroup.OnPropertyChanged(_clubLabel);
                observer.OnCompleted();
                return Disposable.Empty;
            })
            .ObserveOnMainThread()
            .Subscribe();
        }
        catch(Exception e)
        {
            ObjectExtensions.Log(this, StringExtensions.AsError($"facade null? {_facade == null}, shotgroup? {shotGroup == null} - {e.StackTrace}"));
        }

    }

    private async void HandleEditSessionAsync(PerformanceSession session, SessionConfigurator.SessionConfiguration config)
    {
        // The name is applied to the in-memory session before the update is awaited.
        session.Name = config.Name;
        /// note: Must be set first for session start and end labels to be updated
        await _facade.UpdateSessionAsync(session);
    }

    /// <summary>
    /// This method is called when the ball is launched in the WorkflowShotProcessing. It is responsible for creating new shot groups and sessions 
    /// using a ShotGroupConfiguration.Configuration object and a SessionConfigurator.SessionConfiguration object, respectively.
    /// The RightHanded property of the PerformanceShot object is being set based on the handedness of the player.
    /// </summary>
    /// <param name="incomingShot"></param>
    private async void HandleOnBallLaunchAsync(object incomingShot)
    {
        // The payload arrives untyped; anything that is not an IShot stops the handler with an
        // exception.
        if (incomingShot is not Zenlanix.ShotProcessing.IShot shotDataModel)
            throw new NullReferenceException(
                $"ERROR: could not convert {nameof(incomingShot)} into {typeof(IShot)}");

        // Defaults to 1 when no session is active. For example, a session at ShotCount 4 moves to
        // 5 and the shot gets number 5; during a normalization run the count stays at 4 and is
        // reused.
        int shotNumber = 1;
        PerformanceSession activeSession = _facade.GetActiveSession();
        if (activeSession != null)
        {
            if(!_isShotForNormalization)
                activeSession.ShotCount++;
            shotNumber = activeSession.ShotCount;
        }

        PerformanceShot shot = new PerformanceShot(shotDataModel);
        var device = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice();
        shot.DeviceName = device.PRIBEVIODeviceType.ToString();
        shot.SerialNumber = device.DeviceSerial;
        shot.ShotNumber = shotNumber;

        // A new session always comes with its first group; otherwise a new group is created only
        // when the group configuration asks for one.
        if (_sessionConfigurator.ShouldCreateNewSession)
            await CreateNewSessionAndShotGroupUsingConfiguration();
        else if (
            _sessionConfigurator.ShouldCreateNewSession
            || _shotGroupConfiguration.ShouldCreateNewGroup
        )
            await CreateNewShotGroupUsingConfiguration();

        FsxLivePlayer<PerformanceSession, PerformanceShot> activePlayer =
            _facade.GetActivePlayer();
        // With no active player the shot defaults to right-handed.
        shot.RightHanded = activePlayer == null || activePlayer.RightHanded;

        _shot = shot;
        // Clears any normalization trail, so the fresh shot carries no stale simulated path.
        _shot.ProjectilePositionsNormalization = null;
        var shotGroup = _sessionDataSource.GetActiveShotGroup();
        if (shotGroup != null)
        {
            // Only live shots are added to the group, and whether the group is normalized is
            // passed negated. Simulated normalization shots are never filed and never re-trigger
            // normalization.
            bool needTobeNormalized = shotGroup.IsGroupNormalized();

            if (!_isShotForNormalization)
            {
                _needToBeNormalized = needTobeNormalized;
                _facade.AddShotToShotGroup(_shot, shotGroup, !needTobeNormalized);
            }
            else
            {
                _needToBeNormalized = false;
            }
        }

        if(ServiceLocator.Instance.TargetModeManager != null)
            ServiceLocator.Instance.TargetModeManager.ShotController.SetTargetModePerformanceShotData(shot);

        if (!_isShotForNormalization)
            OnShotTaken?.Invoke(_shot);
    }
    
    /// <summary>
    /// Maps the app's club types onto the two normalization club families: Driver and FairwayWood
    /// map to Driver; RescueClub, Irons and Wedge map to Irons. Custom and any other value give
    /// null, which GetBallFactors treats as "no scaling".
    /// </summary>
    private NormalizationClub? GetSelectedClub(Club.ClubTypes groupClubType)
    {
        NormalizationClub? selectedClub = null;
        switch (groupClubType)
        {
            case Club.ClubTypes.Driver:
            case Club.ClubTypes.FairwayWood:
                selectedClub = NormalizationClub.Driver;
                break;
            case Club.ClubTypes.RescueClub:
            case Club.ClubTypes.Irons:
            case Club.ClubTypes.Wedge:
                selectedClub = NormalizationClub.Irons;
                break;
            case Club.ClubTypes.Custom:
            default:
                break;
        }
        return selectedClub;
    }
    /// <summary>
    /// Final step of a shot, with three mutually exclusive paths checked in order. A plain live
    /// shot is announced. A live shot in a normalized group starts its simulation. A finished
    /// simulation writes its results onto _shotForNormalization.
    /// </summary>
    private void HandleOnShotUpdateFromTotalSingleFrame(object data)
    {
        if (data is not IShot shot)
            throw new NullReferenceException(
                $"ERROR: could not convert {nameof(shot)} into {typeof(IShot)}"
            );

        // Assumes a launch has already set _shot; FaceToPath is copied before the path is chosen.
        _shot.FaceToPath = shot.FaceToPath;

        if (!_needToBeNormalized && !_isShotForNormalization)
        {
            OnShotUpdated?.Invoke(_shot);
            _onNewPerformanceShotSubject.OnNext(_shot);
        }
        else if(_needToBeNormalized)//This need to be normalized
        {
            // Observable.Create is lazy, so the simulation runs only because of this Subscribe.
            StartNormalizedShot(_shot)
                .Subscribe();
        }
        else if (_isShotForNormalization)
        {
            // The flag is cleared first so later events return to the live path.
            _isShotForNormalization = false;
            _shotForNormalization.BallNormalizationData = shot.BallData;
            _shotForNormalization.ProjectilePositionsNormalization = shot.ProjectilePositions;
            // A temporary PerformanceShot is built from the simulated data only to read its
            // SpinAxisDegrees.
            var shotForNorm = new PerformanceShot(shot);
            _shotForNormalization.SpinAxisDegreesNormalization = shotForNorm.SpinAxisDegrees;
            _needToBeNormalized = false;
            OnShotUpdated?.Invoke(_shotForNormalization);
            
            if(_isEditingShot)
            {
                _onMoveShotToGroupSubject.OnNext(_shotForNormalization);
                // In an edit batch the editing flag is cleared only once the queue is empty, so
                // every queued result is routed as a move.
                if(_shotsForNormalization.Count == 0)
                    _isEditingShot = false;
            }
            else
                _onNewPerformanceShotSubject.OnNext(_shotForNormalization);

        }
    }
    /// <summary>
    /// This method is called when the spin is processed in the SpinProcessor. It is responsible for passing the spin data to
    /// the PerformanceShot object.
    /// Unless the shot is for normalization, it recalculates the comparison system
    /// and invokes the OnShotUpdated action with the PerformanceShot object as a parameter.
    /// </summary>
    /// <param name="shot"></param>
    private void HandleOnShotUpdateSpin(IShot shot)
    {
        // Fills the current shot even during a normalization run, but recalculation and the update
        // notice are then suppressed.
        _shot.BallData = shot.BallData;
        _shot.AltimeterData = shot.AltimeterData;
        _shot.ProjectilePositions = shot.ProjectilePositions;
        _shot.ProjectileVelocities = shot.ProjectileVelocities;
        _shot.ImpactOffset = shot.ImpactOffset;
        _shot.SpinAxisDegrees = shot.SpinAxisDegrees;
        _shot.FaceToPath = shot.FaceToPath;
        _shot.SpinProcessed = shot.SpinProcessed;
        _shot.EndpointAfterRolling = shot.EndpointAfterRolling;
        if(!_isShotForNormalization)
        {
            _comparisonSystem.Recalculate();
            OnShotUpdated?.Invoke(_shot);
        }

    }
    /// <summary>
    /// This method is called when the club is processed. 
    /// It is responsible for passing the club data to the PerformanceShot object.
    /// It recalculates the comparison system and invokes the OnShotUpdated action with the PerformanceShot object as a parameter.
    /// If the shot has club data and it belongs to the shot being normalized, that shot receives the same club data
    /// and is passed to the UpdateShot method of the _facade object to update it in the database.
    /// </summary>
    /// <param name="shot"></param>
    private async void HandleOnShotUpdateClubAsync(IShot shot)
    {
        // Applied to the live shot unconditionally, then the comparison is refreshed and listeners
        // are notified before any normalization mirroring.
        _shot.ClubData = shot.ClubData;
        _shot.FaceToPath = shot.FaceToPath;
        _shot.ClubProcessed = shot.ClubProcessed;
        _shot.EndpointAfterRolling = shot.EndpointAfterRolling;
        _comparisonSystem.Recalculate();
        OnShotUpdated?.Invoke(_shot);
        // Club data of the shot being normalized is mirrored onto it and saved, so
        // both versions show the same club numbers.
        if(_shot.ClubData != null && _shotForNormalization != null && _shotForNormalization.Guid == shot.Guid)
        {
            _shotForNormalization.ClubData = shot.ClubData;
            _shotForNormalization.FaceToPath = shot.FaceToPath;
            _shotForNormalization.ClubProcessed = shot.ClubProcessed;
            _shotForNormalization.EndpointAfterRolling = shot.EndpointAfterRolling;
            _shotControllerActionHandler.UpdateShotData(_shotForNormalization);
            OnShotUpdated?.Invoke(_shotForNormalization);
            await _facade.UpdateShot(_shotForNormalization);
        }
        
    }

    /// <summary>
    /// Club results for a queued shot apply only when they belong to the current shot; any other
    /// Guid is ignored.
    /// </summary>
    private async void HandleOnShotUpdateClubUnQueuedAsync(IShot shot)
    {
        if(_shot.Guid == shot.Guid)
        {
            _shot.ClubData = shot.ClubData;
            _shot.FaceToPath = shot.FaceToPath;
            _shotControllerActionHandler.UpdateShotData(_shot);
            OnShotUpdated?.Invoke(_shot);
            await _facade.UpdateShot(_shot);
        }
    }

    /// <summary>
    /// Pushes the newly active group and session into the configurators.
    /// </summary>
    private void DataFacade_OnActiveArgsChanged(PerformanceAppActiveArgs args)
    {
        _shotGroupConfiguration.SetConfiguration(args.ActiveShotGroup);
        _sessionConfigurator.SetConfiguration(args.ActiveSession);
        // When the player changed, the predicate matches every group, so all groups are switched
        // off for comparison.
        if (args.ActivePlayer != args.InactivePlayer)
        {
            Predicate<ShotGroup> groupPredicate = (ShotGroup shotGroup) =>
            {
                return true;
            };
            _comparisonSystem.SetEnabledForComparison(groupPredicate, false);
        }
    }

    /// <summary>
    /// The session is saved before the group is created so the group can be attached to it. Naming
    /// counts the active player's sessions: 4 existing sessions give "Session" + "005" =
    /// "Session005", using the D3 format. This needs a non-null active player.
    /// </summary>
    private async Task CreateNewSessionAndShotGroupUsingConfiguration()
    {
        var config = _sessionConfigurator.Current;
        PerformanceSession sesh = _facade.GetTempSession();
        sesh.Name =
            _sessionLabel
            + (1 + _facade.GetActivePlayer().sessions.Count).ToString(
                _textFormating
            );
        await _facade.AddSessionToDbAndCloud(sesh, true);
        // Despite its name, this holds the shot-group configuration, which supplies the first
        // group's tags, club and ball.
        var seshConfig = _shotGroupConfiguration.Current;
        ShotGroup shotGroup =
            new ShotGroup()
            {
                Name = _baseShotGroupName,
                Tags = seshConfig.Tags,
                ClubName = seshConfig.ClubName,
                BallType = seshConfig.BallType,
                Club = seshConfig.Club,
                Ball = seshConfig.Ball,
                Color = _shotGroupColorRotator.NewShotGroupColor()
            };
        shotGroup.Session = sesh;
        // The group is added to the in-memory session and also persisted through the facade.
        sesh.ShotGroups.Add(shotGroup);
        await _facade.AddShotGroupToSession(shotGroup, sesh, true);
    }

    /// <summary>
    /// Does nothing when there is no active session. The suffix comes from the current group count,
    /// so a session with 2 groups gets "Group C".
    /// </summary>
    private async Task CreateNewShotGroupUsingConfiguration()
    {
        var config = _shotGroupConfiguration.Current;
        PerformanceSession currentSession = _sessionDataSource.GetActiveSession();
        if (currentSession == null) return;
        ShotGroup shotGroup =
            new ShotGroup()
            {
                Name = _configuratedShotGroupName + CharToDigit(currentSession.ShotGroups.Count),
                Tags = config.Tags,
                ClubName = config.ClubName,
                BallType = config.BallType,
                Club = config.Club,
                Ball = config.Ball,
                Color = _shotGroupColorRotator.NewShotGroupColor()
            };
        await _facade.AddShotGroupToSession(shotGroup, currentSession, true);
    }

    /// <summary>
    /// Maps a count to an uppercase letter: 0→'A', 2→'C', 25→'Z', and 26 wraps back to 'A'.
    /// </summary>
    private static char CharToDigit(int number)
    {
        return (char)((number % 26) + 65);
    }

    /// <summary>
    /// Both ball groups at -1 means normalization is being removed: each shot's normalization data
    /// is cleared, a save is started without being awaited, and the shot is announced as moved.
    /// Otherwise every shot is queued and the first is simulated in edit mode. Each later shot is
    /// started from the completion of the previous simulation.
    /// </summary>
    void OnEditNormalizedShot(NormalizationUpdateData data)
    {
        if (data != null && data.shot != null && data.shot.Count > 0)
        {
            if (data.currentBallGroup == -1 && data.normalizeBallGroup == -1)
            {
                for (int i = 0; i < data.shot.Count; i++)
                {
                    data.shot[i].BallNormalizationData = null;
                    data.shot[i].ProjectilePositionsNormalization = null;
                    _facade.UpdateShot(data.shot[i]);
                    OnShotUpdated?.Invoke(data.shot[i]);
                    _onMoveShotToGroupSubject.OnNext(data.shot[i]);
                }
                return;
            }

            _isShotForNormalization = true;
            _shotsForNormalization = new Queue<PerformanceShot>(data.shot); // All need to be normalized, not just _shotForNormalization
            StartNormalizedShot(_shotsForNormalization.Dequeue(), true)
                .Subscribe();

            
        }

    }

    /// <summary>
    /// Reads the club and ball ids from _shotForNormalization's group, not from its argument, so
    /// _shotForNormalization must be set first. If either ball id is -1, ball-group averages are
    /// used; otherwise specific ball factors are used. Clubs with no normalization family get
    /// factors of 1, which leave the values unscaled.
    /// </summary>
    private BallFactor GetBallFactors(Club.ClubTypes groupClubType)
    {
        var club = GetSelectedClub((Club.ClubTypes)_shotForNormalization.ShotGroup.Club.ClubType);
        var ballfactors = new BallFactor();
        if (club != null)
        {
            if (_shotForNormalization.ShotGroup.CurrentBallId == -1 || _shotForNormalization.ShotGroup.NormalizeToBallId == -1)
            {
                ballfactors =
                _ballNormalizationFactorFacade.GetBallFactorWithAverageGroup(club.Value, 
                    (BallType)_shotForNormalization.ShotGroup.CurrentBallId, 
                    (NormalizationBallType)_shotForNormalization.ShotGroup.NormalizeToBallId,
                    (BallGroup)_shotForNormalization.ShotGroup.CurrentBallGroupId,
                    (BallGroup)_shotForNormalization.ShotGroup.NormalizeToBallGroupId);
            }
            else
            {
                ballfactors =
                _ballNormalizationFactorFacade.GetBallFactor(club.Value, 
                    (BallType)_shotForNormalization.ShotGroup.CurrentBallId, 
                    (NormalizationBallType)_shotForNormalization.ShotGroup.NormalizeToBallId);
            }
        }
        else
        {
            ballfactors.backSpin = 1f;
            ballfactors.ballSpeed = 1f;
            ballfactors.launchAngle = 1f;
        }
        return ballfactors;
    }

    /// <summary>
    /// Lazily starts one normalization simulation. It sets the shared state, raises the
    /// normalization event with the factors and runs the development-tools simulation. On
    /// completion it emits, starts the next queued shot and then completes. The recursion drains
    /// _shotsForNormalization one shot at a time.
    /// </summary>
    IObservable<Unit> StartNormalizedShot(PerformanceShot shot, bool isEditingShot = false)
    {
        return Observable.Create<Unit>(observer =>
        {
            _shotForNormalization = shot;
            _needToBeNormalized = false;
            _isShotForNormalization = true;
            BallFactor ballfactors = GetBallFactors((Club.ClubTypes)_shotForNormalization.ShotGroup.Club.ClubType);
            var ShotData = _shotForNormalization;
            EventManager.Instance.GetEvent<SimulateNormalizationShot>()
                .InvokeShot(ShotData, ballfactors.ballSpeed, ballfactors.backSpin, ballfactors.launchAngle);
            // Set before the simulation runs, so the single-frame result that follows is routed
            // correctly.
            _isEditingShot = isEditingShot;
            _developmentToolsCoordinator.SimulateNormalizedShot(_shotForNormalization, ballfactors.ballSpeed, ballfactors.backSpin, ballfactors.launchAngle)
                .Subscribe(_ => {}, () =>
                {
                    ObjectExtensions.LogInc(this, StringExtensions.AsEvent($"Sim shot for normalization complete".Target(7)), LogColors.LAWN_GREEN);
                    observer.OnNext(Unit.Default);
                    // Chaining from the completion keeps the simulations strictly sequential,
                    // because _shotForNormalization holds only one shot at a time.
                    if (_shotsForNormalization != null && _shotsForNormalization.Count > 0)
                    {
                        StartNormalizedShot(_shotsForNormalization.Dequeue(), isEditingShot)
                           .Subscribe(); 
                    }
                    observer.OnCompleted();
                });

            return Disposable.Empty;
        });
    }
}
