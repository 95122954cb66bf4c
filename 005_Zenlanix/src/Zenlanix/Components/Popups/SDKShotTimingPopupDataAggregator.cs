/*
 * Relays the stages of one shot from the workflow shot processor and the flight simulation as
 * parameterless Unit signals for a shot-timing popup. Subscriptions are made only once the
 * injection coordinator delivers the FSXPro initializer, and they are held in the base class
 * Disposables. One flag records whether the current shot has had its first single-frame simulation
 * yet. Launch and spin signals pass only before that point, and normalization and flight start/end
 * signals only after it. The shot-ended signal resets the flag for the next shot, while club,
 * shot-complete and club-mode signals are forwarded without checking it.
 */
using Zenlanix.Base;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.SDK;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using System;
using UniRx;

namespace Zenlanix.Components.Popups
{
    public class SDKShotTimingPopupDataAggregator : DataAggregatorBase
    {
        /// <summary>
        /// Each subject is private so only this class can emit, and subscribers get the
        /// AsObservable view, which hides OnNext.
        /// </summary>
        private Subject<Unit> _onBallLaunchSubject = new Subject<Unit>();
        public IObservable<Unit> OnBallLaunchObservable => _onBallLaunchSubject.AsObservable();

        private Subject<Unit> _onBallSpinSubject = new Subject<Unit>();
        public IObservable<Unit> OnBallSpinObservable => _onBallSpinSubject.AsObservable();

        private Subject<Unit> _onClubSubject = new Subject<Unit>();
        public IObservable<Unit> OnClubObservable => _onClubSubject.AsObservable();

        private Subject<Unit> _onDefaultSingleFrameSimulationSubject = new Subject<Unit>();
        public IObservable<Unit> OnDefaultSingleFrameSimulationObservable => _onDefaultSingleFrameSimulationSubject.AsObservable();

        private Subject<Unit> _onNormalizationSingleFrameSimulationSubject = new Subject<Unit>();
        public IObservable<Unit> OnNormalizationSingleFrameSimulationObservable => _onNormalizationSingleFrameSimulationSubject.AsObservable();

        private Subject<Unit> _onFlightStartSubject = new Subject<Unit>();
        public IObservable<Unit> OnFlightStartObservable => _onFlightStartSubject.AsObservable();

        private Subject<Unit> _onFlightEndSubject = new Subject<Unit>();
        public IObservable<Unit> OnFlightEndObservable => _onFlightEndSubject.AsObservable();

        private Subject<Unit> _onShotCompleteSubject = new Subject<Unit>();
        public IObservable<Unit> OnShotCompleteObservable => _onShotCompleteSubject.AsObservable();

        /// <summary>
        /// Passed straight through from the SDK facade, with no gating by the shot flag.
        /// </summary>
        public IObservable<bool> OnClubModeStatusUpdateObservable => SDKFacade.OnClubModeStatusUpdateObservable;

        private WorkflowShotProcessor _workflowShotProcessor;
        /// <summary>
        /// True from construction until the first single-frame simulation of a shot, then false
        /// until OnShotComplete; it is the only state the handlers share.
        /// </summary>
        private bool _isFirstSingleFrameSimulation = true;
        public SDKShotTimingPopupDataAggregator(InjectionCoordinator injectionCoordinator)
        {
            // Subscribing is deferred to Injection, so nothing is relayed until the coordinator
            // supplies the initializer; the initializer argument itself is not used.
            injectionCoordinator.Inject<FSXPro.FSXProInitializer>(Injection);
        }

        private void Injection(FSXPro.FSXProInitializer initializer)
        {
            // The processor is read from the service locator here rather than injected, so it must
            // already exist when the initializer is delivered.
            _workflowShotProcessor = ServiceLocator.Instance.AppWorkflowManager.shotProcessor;

            _workflowShotProcessor.OnBallLaunchObservable.Subscribe(OnBallLaunch).AddTo(Disposables);
            _workflowShotProcessor.OnSpinProcessedObservable.Subscribe(OnBallSpin).AddTo(Disposables);
            _workflowShotProcessor.OnClubProcessedObservable.Subscribe(OnClub).AddTo(Disposables);
            _workflowShotProcessor.OnSingleFrameSimulationObservable.Subscribe(OnSingleFrameSimulation).AddTo(Disposables);
            FlightSimulation.OnFlightStartedObservable.Subscribe(OnFlightStart).AddTo(Disposables);
            FlightSimulation.OnFlightEndedObservable.Subscribe(OnFlightEnd).AddTo(Disposables);
            FlightSimulation.OnShotEndedObservable.Subscribe(OnShotComplete).AddTo(Disposables);
        }

        public void OnBallLaunch(IShot shot)
        {
            // A launch is relayed only before the shot's first single-frame simulation; any later
            // launch event in the same shot is dropped.
            if (!_isFirstSingleFrameSimulation) return;
            _onBallLaunchSubject.OnNext(Unit.Default);
        }

        public void OnBallSpin(IShot shot)
        {
            if (!_isFirstSingleFrameSimulation) return;
            _onBallSpinSubject.OnNext(Unit.Default);
        }

        public void OnClub(IShot shot)
        {
            _onClubSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// Splits the simulation stream by the flag. The first call of a shot becomes the default
        /// signal and clears the flag, and every later call until OnShotComplete becomes a
        /// normalization signal; e.g. three simulations in one shot give default, normalization,
        /// normalization.
        /// </summary>
        private void OnSingleFrameSimulation(IShot shot)
        {
            if (_isFirstSingleFrameSimulation)
            {
                OnDefaultSingleFrameSimulation();
                // Cleared only after the emit, so code reacting to the default signal still sees
                // the flag as true.
                _isFirstSingleFrameSimulation = false;
            }
            else
            {
                OnNormalizationSingleFrameSimulation();
            }
        }

        public void OnDefaultSingleFrameSimulation()
        {
            _onDefaultSingleFrameSimulationSubject.OnNext(Unit.Default);
        }

        public void OnNormalizationSingleFrameSimulation()
        {
            // When reached through OnSingleFrameSimulation the flag is already false, so this
            // check only matters for direct public calls.
            if (_isFirstSingleFrameSimulation) return;
            _onNormalizationSingleFrameSimulationSubject.OnNext(Unit.Default);
        }

        public void OnFlightStart(IShot shot)
        {
            // Flight start and end stay suppressed until the shot has had its default simulation.
            if (_isFirstSingleFrameSimulation) return;
            _onFlightStartSubject.OnNext(Unit.Default);
        }

        public void OnFlightEnd(IShot shot)
        {
            if (_isFirstSingleFrameSimulation) return;
            _onFlightEndSubject.OnNext(Unit.Default);
        }

        public void OnShotComplete(IShot shot)
        {
            // The flag is reset before emitting, so the next shot starts in the pre-simulation
            // phase even if subscribers react at once.
            _isFirstSingleFrameSimulation = true;
            _onShotCompleteSubject.OnNext(Unit.Default);
        }
    }
}
