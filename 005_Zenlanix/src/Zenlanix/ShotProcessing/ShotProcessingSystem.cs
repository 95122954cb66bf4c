// Turns a ball launch that SDKFacade hands on into a shot, works out its flight with the SDK's flight model, and adds
// the spin and club data that the device sends after the launch. Each stage is announced.
using System;
using System.Collections.Generic;
using PRIBEVIO;
using UniRx;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;

namespace Zenlanix.ShotProcessing
{
    public class ShotProcessingSystem
    {
        private const float MetersPerSecondPerMph = 0.44704f;

        public event Action<IShot> OnShotTaken;
        public event Action<IShot> OnSpinProcessed;
        public event Action<IShot> OnClubProcessed;
        public event Action<IShot> OnTotalDistanceProcessed;
        public event Action<IShot> OnSimulatedTotalDistanceProcessed;

        // Made at first use: the flight model throws while the SDK is not initialised with its key.
        private FlightEquation _flightModel;
        private FlightEquation _flight => _flightModel ??= new FlightEquation();
        private readonly object _lock = new object();
        private IShot _lastShot;

        /// <summary>
        /// Makes the shot of a launch, works out its flight, announces the shot, then, once the
        /// data manager has stored it, its flight worked out in a single frame (every shot), the
        /// total of a connected device's shot, and the shot's first single-frame total to the app. The flight model throws while the SDK
        /// is not initialised with its key; such a launch gives no shot (null), as the stages
        /// after it expect each shot to carry its flight.
        /// </summary>
        public IShot ProcessBallLaunch(BallLaunch launch, bool simulated = false)
        {
            var shot = new PerformanceShot();
            shot.Guid = Guid.NewGuid();
            shot.ShotDeviceNumber = launch.ShotNumber;
            shot.BallData = new SelmeDex.Models.BallData
            {
                BallSpeed_MS = launch.BallSpeedMPH * MetersPerSecondPerMph,
                Elevation_DEG = launch.LaunchAngleDeg,
                Azimuth_DEG = launch.AzimuthDeg,
                BackSpin_RPM = launch.BackSpinRPM,
                SideSpin_RPM = launch.SideSpinRPM,
                TotalSpin_RPM = (float)Math.Sqrt(launch.BackSpinRPM * launch.BackSpinRPM + launch.SideSpinRPM * launch.SideSpinRPM)
            };
            shot.SpinAxisDegrees = launch.RifleAxisDeg;
            // The SDK's altimeter reading before a device reports one; the flight model's
            // environment is the same air (80 F, 14.696 psi).
            shot.AltimeterData = new AltimeterData();
            if (!SetFlight(shot, launch)) return null;

            lock (_lock)
            {
                _lastShot = shot;
            }

            OnShotTaken?.Invoke(shot);
            UnityMainThreadDispatcher.Instance().Enqueue(() => RaiseSingleFrameWhenStored(shot, simulated));

            return shot;
        }

        /// <summary>
        /// Raises the launch's single-frame stages on the main thread once the data manager has taken the shot (its
        /// Shot is made from it) and stored it: at once when it keeps it in no group, or in a normalized one (which it
        /// adds without making it active), else once the data system has made it the active shot. They are raised at
        /// once too without a data manager, while the app takes no shots, or when a newer launch has come.
        /// </summary>
        private void RaiseSingleFrameWhenStored(IShot shot, bool simulated)
        {
            var madeActive = false;
            Action onActive = () => madeActive |= ServiceLocator.Instance?.DataManager?.Shot?.Guid == shot.Guid;
            var activeShotEvent = EventManager.Instance.GetEvent<OnSetActiveShot>();
            activeShotEvent.simpleEvent += onActive;
            Observable.EveryUpdate().Select(_ => ServiceLocator.Instance?.DataManager)
                .Where(dataManager => dataManager == null || LastShot != shot
                    || !ServiceLocator.Instance.AppWorkflowManager.shotProcessor.IsHittingEnabled
                    || dataManager.Shot?.Guid == shot.Guid
                    && (dataManager.Shot.ShotGroup == null || dataManager.Shot.ShotGroup.IsGroupNormalized() || madeActive))
                .First()
                .Subscribe(_ =>
                {
                    activeShotEvent.simpleEvent -= onActive;
                    OnSimulatedTotalDistanceProcessed?.Invoke(shot);
                    if (!simulated)
                        OnTotalDistanceProcessed?.Invoke(shot);
                    EventManager.Instance.GetEvent<OnShotInitialSingleFrameTotalProcessed>().InvokeObject(shot);
                });
        }

        /// <summary>Spin measured after the launch replaces the launch's estimate on the last shot.</summary>
        public void ProcessSpin(SpinData spin)
        {
            IShot shot = LastShot;
            if (shot == null || spin == null) return;
            shot.BallData.BackSpin_RPM = spin.BackSpinRPM;
            shot.BallData.SideSpin_RPM = spin.SideSpinRPM;
            shot.BallData.TotalSpin_RPM = (float)Math.Sqrt(spin.BackSpinRPM * spin.BackSpinRPM + spin.SideSpinRPM * spin.SideSpinRPM);
            shot.SpinAxisDegrees = spin.RifleAxisDeg;
            shot.SpinProcessed = true;
            OnSpinProcessed?.Invoke(shot);
        }

        /// <summary>The club's data, in the app's units, goes to the last shot.</summary>
        public void ProcessClub(PRIBEVIO.ClubData club)
        {
            IShot shot = LastShot;
            if (shot == null || club == null) return;
            shot.ClubData = new SelmeDex.Models.ClubData
            {
                ClubSpeed_MS = club.ClubSpeedMPH * MetersPerSecondPerMph,
                ClubSpeedAtImpact_MS = club.ClubSpeedAtImpactMPH * MetersPerSecondPerMph,
                AngleOfAttack_DEG = club.VerticalPathDeg,
                ClubPath_DEG = club.HorizontalPathDeg,
                FaceToTarget_DEG = club.FaceAngleDeg,
                Lie_DEG = club.LieDeg,
                Loft_DEG = club.LoftDeg,
                FAxis_DEG = club.FAxisDeg,
                FaceImpactHorizontal_MM = club.HorizontalImpact_mm,
                FaceImpactVertical_MM = club.VerticalImpact_mm,
                ClosureRate_DEGS = club.ClosingRateDegSec
            };
            shot.ClubProcessed = true;
            OnClubProcessed?.Invoke(shot);
        }

        /// <summary>
        /// Works out the flight of a stored shot from its ball data; false when the flight model
        /// refuses (it is not initialised with its key).
        /// </summary>
        public bool SetFlight(IShot shot)
        {
            if (shot?.BallData == null) return false;
            var launch = new BallLaunch
            {
                ShotNumber = shot.ShotDeviceNumber,
                BallSpeedMPH = shot.BallData.BallSpeed_MS / MetersPerSecondPerMph,
                LaunchAngleDeg = shot.BallData.Elevation_DEG,
                AzimuthDeg = shot.BallData.Azimuth_DEG,
                BackSpinRPM = shot.BallData.BackSpin_RPM,
                SideSpinRPM = shot.BallData.SideSpin_RPM,
                RifleAxisDeg = shot.SpinAxisDegrees
            };
            return SetFlight(shot, launch);
        }

        /// <summary>
        /// Flies the ball until it reaches the ground, as the club recommendation's flight does.
        /// The path is put in range coordinates from the tee (the shot's impact offset); there is
        /// no roll, so the ball ends where it lands.
        /// </summary>
        private bool SetFlight(IShot shot, BallLaunch launch)
        {
            BallPosition[] path;
            double carry;
            try
            {
                lock (_flight)
                {
                    path = _flight.GetTrajectorySynchronous(launch, minY_m: 0d);
                    carry = _flight.GetCarry();
                }
            }
            catch (Exception e)
            {
                Zenlanix.Tools.Logger.LogError($"Flight of shot {launch.ShotNumber} not worked out: {e.Message}");
                return false;
            }

            if (path == null || path.Length == 0) return false;

            var tee = shot.ImpactOffset;
            var positions = new List<SerializableVector3>(path.Length);
            var velocities = new List<SerializableVector3>(path.Length);
            float maxHeight = 0f;
            foreach (var point in path)
            {
                positions.Add(new SerializableVector3(tee.x + (float)point.X_meters, tee.y + (float)point.Y_meters, tee.z + (float)point.Z_meters));
                velocities.Add(new SerializableVector3((float)point.Vx_mps, (float)point.Vy_mps, (float)point.Vz_mps));
                maxHeight = Math.Max(maxHeight, (float)point.Y_meters);
            }

            var offline = (float)path[path.Length - 1].X_meters;
            shot.ProjectilePositions = positions;
            shot.ProjectileVelocities = velocities;
            shot.BallData.FlightMaxHeight_M = maxHeight;
            shot.BallData.FlightCarryDistance_M = (float)carry;
            shot.BallData.FlightOfflineDistance_M = offline;
            shot.BallData.FlightTotalDistance_M = (float)carry;
            shot.BallData.FlightTotalOfflineDistance_M = offline;
            shot.EndpointAfterRolling = positions[positions.Count - 1];
            return true;
        }

        /// <summary>The ball the flight model flies; the model logs the change through the SDK.</summary>
        public BallType BallType
        {
            get { lock (_flight) return _flight.BallType; }
            set
            {
                try
                {
                    lock (_flight) _flight.BallType = value;
                }
                catch (Exception e)
                {
                    Zenlanix.Tools.Logger.LogError($"Ball type {value} not set: {e.Message}");
                }
            }
        }

        private IShot LastShot
        {
            get
            {
                lock (_lock)
                {
                    return _lastShot;
                }
            }
        }
    }
}
