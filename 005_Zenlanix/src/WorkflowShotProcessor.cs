/*
 * Relays shots from the ShotProcessingSystem to Rx subjects and to EventManager events. Each stage
 * of a shot (launch, spin, club, total distance and simulated total) has its own handler, and
 * every shot handler drops the shot while IsHittingEnabled is false. Spin and club results are
 * joined through a queue of recent shots, so a shot already published as club-processed from its
 * spin result is not published on OnClubProcessedObservable again. The constructor points the
 * FlightSimulation observables at these subjects.
 */
using System;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.Repositories;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using UniRx;

public class WorkflowShotProcessor
{
    private readonly CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Holds shots that were published as club-processed from the spin stage, with a capacity of
    /// 10.
    /// </summary>
    private readonly BoundedQueue<IShot> _shotQueue = new BoundedQueue<IShot>(10);
    private bool _isClubModeEnabled;
    private IGenericSessionDataSource _sessionDataSource;

    public IObservable<Unit> OnPreShotLaunchObservable => CoreServiceLocator.Instance.SDKDataSource.OnPreShotLaunchObservable;

    private Subject<IShot> _onBallLaunchSubject = new Subject<IShot>();
    public IObservable<IShot> OnBallLaunchObservable => _onBallLaunchSubject.AsObservable();

    private Subject<IShot> _onSpinProcessedSubject = new Subject<IShot>();
    public IObservable<IShot> OnSpinProcessedObservable => _onSpinProcessedSubject.AsObservable();

    private Subject<IShot> _onClubProcessedSubject = new Subject<IShot>();
    public IObservable<IShot> OnClubProcessedObservable => _onClubProcessedSubject.AsObservable();
    
    private Subject<IShot> _onClubProcessedForQueuedShotSubject = new Subject<IShot>();
    public IObservable<IShot> OnClubProcessedForQueuedShotObservable => _onClubProcessedForQueuedShotSubject.AsObservable();
    
    private Subject<IShot> _onSingleFrameSimulationSubject = new Subject<IShot>();
    public IObservable<IShot> OnSingleFrameSimulationObservable => _onSingleFrameSimulationSubject.AsObservable();

    /// <summary>
    /// Starts true and changes only through OnEnableBallLaunch.
    /// </summary>
    public bool IsHittingEnabled { get; private set; } = true;

    public WorkflowShotProcessor(IGenericSessionDataSource sessionDataSource)
    {
        _sessionDataSource = sessionDataSource;
        
        // This is attached before the service check, so enabling and disabling still works when
        // CoreServiceLocator.Instance is null. In that case no shots arrive and the
        // FlightSimulation observables are not set.
        EventManager.Instance.GetEvent<OnEnableBallLaunch>().boolEvent += HandleEnableShotProcessing;
        
        if (CoreServiceLocator.Instance == null)
        {
            return;
        }

        FlightSimulation.OnBallLaunchObservable = _onBallLaunchSubject.AsObservable();
        FlightSimulation.OnSpinProcessedObservable = _onSpinProcessedSubject.AsObservable();
        FlightSimulation.OnClubProcessedObservable = _onClubProcessedSubject.AsObservable();

        ShotProcessingSystem sps = CoreServiceLocator.Instance.ShotProcessingSystem;
        SDKFacade.OnClubModeStatusUpdateObservable.Subscribe(OnClubModeStatusUpdate).AddTo(_disposables);
        // The conversion ignores Rx's handler and wires OnBallLaunch straight to OnShotTaken, so
        // it runs on whatever thread raises the event. The empty Subscribe only keeps the hookup
        // alive until _disposables is disposed.
        Observable.FromEvent<Action<IShot>>(
            handler => new Action<IShot>(OnBallLaunch),
            h => sps.OnShotTaken += h,
            h => sps.OnShotTaken -= h)
            .Subscribe().AddTo(_disposables);
        // The remaining four stages are moved onto the main thread before their handlers run.
        Observable.FromEvent<Action<IShot>, IShot>(
            handler => new Action<IShot>(handler),
            h => sps.OnSpinProcessed += h,
            h => sps.OnSpinProcessed -= h)
            .ObserveOnMainThread()
            .Subscribe(OnShotUpdateFromSpin).AddTo(_disposables);
        Observable.FromEvent<Action<IShot>, IShot>(
            handler => new Action<IShot>(handler),
            h => sps.OnClubProcessed += h,
            h => sps.OnClubProcessed -= h)
            .ObserveOnMainThread()
            .Subscribe(OnShotUpdateFromClub).AddTo(_disposables);
        Observable.FromEvent<Action<IShot>, IShot>(
            handler => new Action<IShot>(handler),
            h => sps.OnTotalDistanceProcessed += h,
            h => sps.OnTotalDistanceProcessed -= h)
            .ObserveOnMainThread()
            .Subscribe(OnShotUpdateFromTotal).AddTo(_disposables);        
        Observable.FromEvent<Action<IShot>, IShot>(
            handler => new Action<IShot>(handler),
            h => sps.OnSimulatedTotalDistanceProcessed += h,
            h => sps.OnSimulatedTotalDistanceProcessed -= h)
            .ObserveOnMainThread()
            .Subscribe(OnShotUpdateFromSimulatedTotal).AddTo(_disposables);
    }
    
    private void HandleEnableShotProcessing(bool isOn)
    {
        if (IsHittingEnabled != isOn)
        {
            IsHittingEnabled = isOn;
        }
    }
    
    private void OnClubModeStatusUpdate(bool isClubModeEnabled)
    {
        _isClubModeEnabled = isClubModeEnabled;
    }

    private void OnBallLaunch(IShot shot)
    {
        if (!IsHittingEnabled)
        {
            return;
        }
        
        _onBallLaunchSubject.OnNext(shot);

        // The EventManager event is queued for the Unity main thread because this handler may run
        // elsewhere; the subject above has already fired on the raising thread.
        UnityMainThreadDispatcher.Instance().Enqueue(() => EventManager.Instance.GetEvent<OnShotTaken>().InvokeObject(shot));
    }

    private void OnShotUpdateFromSpin(IShot shot)
    {
        if (!IsHittingEnabled)
        {
            return;
        }
        
        _onSpinProcessedSubject.OnNext(shot);

        // Without club mode, or without normalization for the active shot group, no separate club
        // result is awaited, so the spin result is published as the club result and the shot is
        // queued. Example: with club mode on and normalization off, spin publishes to both
        // subjects and queues the shot.
        if (!_isClubModeEnabled || !_sessionDataSource.IsNormalizationEnabledForActiveShotGroup())
        {
            _shotQueue.Enqueue(shot);
            _onClubProcessedSubject.OnNext(shot);   
        }

        UnityMainThreadDispatcher.Instance().Enqueue(() => EventManager.Instance.GetEvent<OnShotSpinProcessed>().InvokeObject(shot));
    }

    private void OnShotUpdateFromClub(IShot shot)
    {
        // With club mode off, club results are ignored entirely, because the spin stage has
        // already published them.
        if(!IsHittingEnabled || !_isClubModeEnabled) {return;}
        
        // A queued shot was already published as club-processed from spin, so its real club result
        // goes to the queued-shot subject instead, as in the spin example above.
        if (!_shotQueue.Items.Contains(shot))
        {
            _onClubProcessedSubject.OnNext(shot);
        }
        else
        {
            _onClubProcessedForQueuedShotSubject?.OnNext(shot);
        }
        
        UnityMainThreadDispatcher.Instance().Enqueue(() => EventManager.Instance.GetEvent<OnShotClubProcessed>().InvokeObject(shot));
    }

    private void OnShotUpdateFromTotal(IShot shot)
    {
        if (!IsHittingEnabled)
        {
            return;
        }
        // Total distance goes only to the EventManager, not to any subject.
        UnityMainThreadDispatcher.Instance().Enqueue(() => EventManager.Instance.GetEvent<OnShotTotalProcessed>().InvokeObject(shot));
    }
    
    private void OnShotUpdateFromSimulatedTotal(IShot shot)
    {
        if (!IsHittingEnabled)
        {
            return;
        }
        // Simulated total goes only to the subject, with no EventManager event.
        _onSingleFrameSimulationSubject.OnNext(shot);
    }
}
