// Flies each launched shot along the trajectory that the shot processing system worked
// out with the SDK's flight model (PRIBEVIO.FlightEquation), and announces the flight's stages.
using System;
using System.Collections.Generic;
using DataSystem;
using UniRx;
using UnityEngine;
using Zenlanix.Extensions;
using Zenlanix.ShotProcessing;

namespace Zenlanix.Flight
{
    public class FlightSimulation : MonoBehaviour
    {
        /// <summary>
        /// Set by the shot processor, which may be made before or after Initialize runs; the
        /// simulation listens to the launches once both have happened.
        /// </summary>
        public static IObservable<IShot> OnBallLaunchObservable { get; set; }
        public static IObservable<IShot> OnSpinProcessedObservable { get; set; }
        public static IObservable<IShot> OnClubProcessedObservable { get; set; }

        private static readonly Subject<IShot> _onSingleFrameSimulationCompleteSubject = new Subject<IShot>();
        private static readonly Subject<IShot> _onFlightStartedSubject = new Subject<IShot>();
        private static readonly Subject<IShot> _onFlightEndedSubject = new Subject<IShot>();
        private static readonly Subject<IShot> _onShotEndedSubject = new Subject<IShot>();

        public static IObservable<IShot> OnSingleFrameSimulationCompleteObservable => _onSingleFrameSimulationCompleteSubject.AsObservable();
        public static IObservable<IShot> OnFlightStartedObservable => _onFlightStartedSubject.AsObservable();
        public static IObservable<IShot> OnFlightEndedObservable => _onFlightEndedSubject.AsObservable();
        public static IObservable<IShot> OnShotEndedObservable => _onShotEndedSubject.AsObservable();

        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private PerformanceActiveDataTargetManager _activeManager;
        private Camera _flightCamera;
        private bool _isInitialized;
        private IObservable<IShot> _launchSource;

        private IShot _flyingShot;
        private float _flightTime;
        private float _flightDuration;

        public void Initialize(PerformanceActiveDataTargetManager activeManager)
        {
            _activeManager = activeManager;
            _isInitialized = true;
            ListenToLaunches();
        }

        public void SetFlightCamera(Camera flightCamera)
        {
            _flightCamera = flightCamera;
        }

        /// <summary>
        /// Starts the flight of a shot. A shot still in the air is landed first.
        /// </summary>
        public void Fly(IShot shot)
        {
            if (shot == null)
            {
                return;
            }

            if (_flyingShot != null)
            {
                EndFlight();
            }

            _onSingleFrameSimulationCompleteSubject.OnNext(shot);
            _flyingShot = shot;
            _flightTime = 0f;
            _flightDuration = GetFlightDuration(shot.ProjectilePositions, shot.ProjectileVelocities);
            _onFlightStartedSubject.OnNext(shot);
        }

        private void ListenToLaunches()
        {
            if (!_isInitialized || OnBallLaunchObservable == null || ReferenceEquals(_launchSource, OnBallLaunchObservable))
            {
                return;
            }

            _disposables.Clear();
            _launchSource = OnBallLaunchObservable;
            // The launch may be raised off the main thread; by the next frame the shot carries the
            // trajectory the processing system has worked out for it.
            _launchSource.ObserveOnMainThread().Subscribe(Fly).AddTo(_disposables);
        }

        private void Update()
        {
            ListenToLaunches();

            if (_flyingShot == null)
            {
                return;
            }

            _flightTime += Time.deltaTime;
            if (_flightTime >= _flightDuration)
            {
                EndFlight();
            }
        }

        private void EndFlight()
        {
            IShot shot = _flyingShot;
            _flyingShot = null;
            _onFlightEndedSubject.OnNext(shot);
            _onShotEndedSubject.OnNext(shot);
        }

        /// <summary>
        /// Time in the air: each trajectory segment's length over the ball's mean speed along it.
        /// A shot without a trajectory lands at once.
        /// </summary>
        private static float GetFlightDuration(List<SerializableVector3> positions, List<SerializableVector3> velocities)
        {
            if (positions == null || velocities == null)
            {
                return 0f;
            }

            float duration = 0f;
            int count = Mathf.Min(positions.Count, velocities.Count);
            for (int i = 1; i < count; i++)
            {
                float length = Vector3.Distance(positions[i - 1], positions[i]);
                float speed = (((Vector3)velocities[i - 1]).magnitude + ((Vector3)velocities[i]).magnitude) * 0.5f;
                if (speed > 0f)
                {
                    duration += length / speed;
                }
            }
            return duration;
        }

        private void OnDestroy()
        {
            _disposables.Dispose();
        }
    }
}
