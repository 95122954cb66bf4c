/*
 * Wraps trajectory solvers behind a device-licensed API: a static flag set by InitializeDevice
 * gates the public entry points through RequireInitialized. A shot is first solved without its
 * final spin, either synchronously or on a worker thread started by GetTrajectoryAsynchronous;
 * SetSpin then solves a second model with measured spin on another thread, reusing the stored
 * launch speed and angles. Each worker raises FlightComplete when it finishes. Queries read from
 * the no-spin model, the spin model, or a time-based blend of the two, while BallType,
 * SetEnvironment and SetTuningParameters supply the values each new model is built from.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Threading;
using PRIBEVIO.Resources;

namespace PRIBEVIO
{
    public class FlightEquation
    {
        /// <summary>
        /// Converts metres per second to miles per hour; 10 m/s becomes about 22.37 mph in
        /// ConvertToBallLaunch.
        /// </summary>
        private const float MpsToMph = 2.23694f;

        /// <summary>
        /// Timestamps in milliseconds from Now(). t_async marks the start of the no-spin worker and
        /// the other values are offsets from it; the Blended case of GetPositionAtTime uses t_spin
        /// to decide when blending begins.
        /// </summary>
        private double t_async;
        private double t_sync;
        private double t_spin;
        /// <summary>
        /// Zero means the matching asynchronous solve has not finished; GetAllPositions returns an
        /// empty array until the worker sets a non-zero value.
        /// </summary>
        private double t_noSpinElapsed;
        private double t_spinElapsed;

        public event EventHandler<FlightCompleteArgs> FlightComplete;

        /// <summary>
        /// Handlers run on the worker thread that finished the solve, not on the thread that
        /// requested it.
        /// </summary>
        protected virtual void OnFlightComplete(FlightCompleteArgs e)
        {
            if (FlightComplete != null)
            {
                FlightComplete(this, e);
            }
        }

        public enum PathType
        {
            WithoutSpin,
            Blended,
            WithSpin
        }

        /// <summary>
        /// Shared by all instances; once it is set, later calls return early unless forced is true.
        /// </summary>
        internal static bool initialized;
        internal static void InitializeDevice(string licenseKey, bool forced = false)
        {
            // A key must be exactly 16 characters; otherwise the message is logged and thrown
            // before any device call.
            if (licenseKey == null || licenseKey.Length != 16)
            {
                string msg = StringTable.GetString10();
                DeviceAPI.LogAlways(msg);
                throw new Exception(msg);
            }

            if (initialized)
            {
                // forced clears the flag first, so a failed re-initialization leaves the class
                // marked uninitialized.
                if (forced)
                {
                    initialized = false;
                    DeviceAPI.LogAlways(StringTable.GetString11());
                }
                else
                {
                    return;
                }
            }

            if (!DeviceAPI.Initialize(licenseKey, 1))
            {
                string msg = StringTable.GetString12();
                DeviceAPI.LogAlways(msg);
                throw new Exception(msg);
            }
            initialized = true;
        }

        /// <summary>
        /// Logs the caller name together with the message; with throwOnFailure false it only logs
        /// and lets the caller go on. Callers here pass a string explicitly, which replaces the
        /// compiler-supplied member name.
        /// </summary>
        internal static void RequireInitialized(
            bool throwOnFailure = true,
            [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (!initialized)
            {
                string msg = caller + StringTable.GetString13();
                DeviceAPI.LogAlways(msg);
                if (throwOnFailure)
                {
                    throw new Exception(msg);
                }
            }
        }

        BallFlight.EnvironmentSettings m_wind = new BallFlight.EnvironmentSettings();
        /// <summary>
        /// These are the defaults until BallType or SetTuningParameters replace them; each new
        /// solver is built from the current values.
        /// </summary>
        BallFlight.BallProperties m_physicsParams = BallFlight.BallProperties.CreateForBallType(BallType.ConsumerGradeGolfball);
        /// <summary>
        /// Blend duration in milliseconds for PathType.Blended; SetSpin replaces it using its
        /// interpolationDurationSec argument.
        /// </summary>
        double m_flightTimeMs = 2500;
        private int m_maxPoints = 2000;
        private double m_minY_m = -1e9;
        public FlightEquation()
        {
            RequireInitialized(true, StringTable.GetString14());
            // Assigning through the property sets m_BallType, which CreateModel switches on, and
            // rebuilds m_physicsParams.
            BallType = BallType.ConsumerGradeGolfball;
        }

        BallLaunch ConvertToBallLaunch(ImpactData impactData)
        {
            // Each field is narrowed to uint or float; speed is converted to mph, while angles and
            // spins keep their units.
            BallLaunch ballLaunch = new BallLaunch
            {
                TimeSinceContact_ms = (uint)impactData.TimeFromContactToScreenMs,
                ShotNumber = (uint)impactData.ShotID,
                BallSpeedMPH = (float)impactData.SpeedMetersPerSecondAtScreen * MpsToMph, // Convert from MPS to MPH
                LaunchAngleDeg = (float)impactData.ElevationDegreesAtScreen,
                AzimuthDeg = (float)impactData.AzimuthDegreesAtScreen,
                BackSpinRPM = (float)impactData.BackSpinRpm,
                SideSpinRPM = (float)impactData.SideSpinRpm,
                RifleAxisDeg = impactData.RifleAxisDeg
            };

            return ballLaunch;
        }

        public BallPosition[] GetTrajectorySynchronous(BallLaunch launch, int maxPoints = 2000, double minY_m = -100)
        {
            RequireInitialized(true, StringTable.GetString15());

            if (DeviceAPI.g_LogFE)
            {
                DeviceAPI.LogAlways(string.Format(StringTable.GetString16(),
                    launch.ShotNumber, maxPoints, minY_m, launch, m_wind, BallType));
            }

            // Flight equation solving happens here
            m_noSpinModel = CreateModel();
            // The model created just above replaces any earlier no-spin model, so
            // GetPositionAtTime and the other queries read this shot once the method returns.
            BallPosition[] points = m_noSpinModel.Trajectory(launch, maxPoints, minY_m);

            Debug_ConvertPositions(StringTable.GetString15(), points);

            if (DeviceAPI.g_LogFE)
            {
                DeviceAPI.LogAlways(string.Format(StringTable.GetString17(),
                    launch.ShotNumber, points.Length));
            }
            return points;
        }

        private void Debug_ConvertPositions(string caller, BallPosition[] points)
        {
        }

        public BallPosition[] GetTrajectorySynchronous(ImpactData impact, int maxPoints = 2000, double minY_m = -100)
        {
            DeviceAPI.LogAlways(string.Format(StringTable.GetString18(), impact.ShotID));
            // Converts the impact to a launch and reuses the launch overload, including its
            // initialization check.
            return GetTrajectorySynchronous(ConvertToBallLaunch(impact), maxPoints, minY_m);
        }

        public void GetTrajectoryAsynchronous(BallLaunch launch, int maxPoints = 2000, double minY_m = -100)
        {
            RequireInitialized(true, StringTable.GetString19());
            if (DeviceAPI.g_LogFE)
            {
                DeviceAPI.LogAlways(string.Format(StringTable.GetString20(),
                    launch.ShotNumber, maxPoints, minY_m, launch, m_wind, BallType));
            }

            // These are stored so that SetSpin can solve the spin model with the same point limit,
            // floor, launch speed and angles.
            m_maxPoints = maxPoints;
            m_minY_m = minY_m;
            m_launch = launch;
            // Clearing these values and the spin model makes earlier results look unfinished until
            // the new workers complete.
            t_noSpinElapsed = 0;
            t_spinElapsed = 0;
            m_spinModel = null;
            // The model is created before the thread starts, so SetSpin's wait loop finds it at
            // once instead of waiting for the solve.
            m_noSpinModel = CreateModel();

            Thread shotThread = new Thread(delegate ()
            {
                t_async = Now();
                // Taken right after t_async, so this is the near-zero offset that
                // GetPositionAtTime subtracts from t_spin.
                t_sync = Now() - t_async;
                BallPosition[] results = m_noSpinModel.Trajectory(launch, maxPoints, minY_m);
                // Set after the solve returns; a non-zero value marks the no-spin result as ready
                // for GetAllPositions.
                t_noSpinElapsed = Now() - t_async;
                Debug_ConvertPositions(StringTable.GetString39(), results);
                OnFlightComplete(new FlightCompleteArgs(false));
            });
            shotThread.Start();
        }

        public void GetTrajectoryAsynchronous(ImpactData impact, int maxPoints = 2000, double minY_m = -100)
        {
            GetTrajectoryAsynchronous(ConvertToBallLaunch(impact), maxPoints, minY_m);
        }

        /// <summary>
        /// Replaces the whole property set: the six lift parameters fill the Drag* properties, the
        /// four drag parameters fill the Spin* properties, and spinDamp fills ScaleHeight. A later
        /// BallType assignment rebuilds the properties and discards these values.
        /// </summary>
        public void SetTuningParameters(double diameter_m, double mass_kg,
            double liftParam1, double liftParam2, double liftParam3, double liftParam4, double liftParam5, double liftParam6,
            double dragParam1, double dragParam2, double dragParam3, double dragParam4,
            double spinDamp)
        {
            m_physicsParams = new BallFlight.BallProperties
            {
                Diameter = diameter_m,
                Mass = mass_kg,
                DragBase = liftParam1,
                DragSlope = liftParam2,
                DragPowerCoefficient = liftParam3,
                DragPowerExponent = liftParam4,
                DragLogCoefficient = liftParam5,
                DragScale = liftParam6,
                SpinScale = dragParam1,
                SpinBase = dragParam2,
                SpinLogCoefficient = dragParam3,
                SpinQuadraticCoefficient = dragParam4,
                ScaleHeight = spinDamp
            };
        }

        public void SetEnvironment(double windSpeedMPS = 0, double windDirDeg = 0, double temperatureF = 80, double pressurePSI = 14.696, double humidityPCNT = 70)
        {
            m_wind.Speed_mps = windSpeedMPS;
            m_wind.Direction_degrees = windDirDeg;
            m_wind.Pressure_psi = pressurePSI;
            m_wind.Temperature_fahr = temperatureF;
            // Values below 1 are read as fractions, so 0.7 becomes 70, while 70 stays 70.
            m_wind.Humidity_pcnt = humidityPCNT < 1 ? humidityPCNT * 100 : humidityPCNT;

            if (DeviceAPI.g_LogFE)
            {
                DeviceAPI.LogAlways(StringTable.GetString21() + m_wind);
            }
        }

        private BallLaunch m_launch;
        public void SetSpin(SpinData data, double interpolationDurationSec = 2.5)
        {
            RequireInitialized(true, StringTable.GetString22());
            if (data == null)
            {
                string msg = StringTable.GetString23();
                DeviceAPI.LogAlways(msg);
                throw new Exception(msg);
            }

            // Give the asynchronous run time to solve for no spin shot
            for (int index = 1; index <= 20; index++)
            {
                if (m_noSpinModel != null)
                {
                    break;
                }
                DeviceAPI.LogAlways(StringTable.GetString24());
                Thread.Sleep(10);
            }

            if (m_noSpinModel == null)
            {
                throw new Exception(StringTable.GetString25());
            }

            DeviceAPI.LogAlways(StringTable.GetString26() + data);

            // With the default of 2.5 s this gives 2500 ms.
            m_flightTimeMs = interpolationDurationSec * 1000; // convert seconds to milliseconds
            BallLaunch spinLaunch = new BallLaunch();
            spinLaunch.TimeSinceContact_ms = data.TimeSinceContact_ms;
            spinLaunch.ShotNumber = data.ShotNumber;
            // Speed, angles, flags and start position come from the last asynchronous launch in
            // m_launch; only timing, shot number and spins come from data.
            spinLaunch.BallSpeedMPH = m_launch.BallSpeedMPH;
            spinLaunch.LaunchAngleDeg = m_launch.LaunchAngleDeg;
            spinLaunch.AzimuthDeg = m_launch.AzimuthDeg;
            spinLaunch.BackSpinRPM = data.BackSpinRPM;
            spinLaunch.SideSpinRPM = data.SideSpinRPM;
            spinLaunch.LaunchFlags = m_launch.LaunchFlags;
            spinLaunch.WorldStartXmm = m_launch.WorldStartXmm;
            spinLaunch.WorldStartYmm = m_launch.WorldStartYmm;
            spinLaunch.WorldStartZmm = m_launch.WorldStartZmm;
            m_spinModel = CreateModel();

            Thread shotThread = new Thread(delegate ()
            {
                // Measured from the start of the no-spin worker, so this depends on an earlier
                // asynchronous call having set t_async.
                t_spin = Now() - t_async;
                BallPosition[] results = m_spinModel.Trajectory(spinLaunch, m_maxPoints, m_minY_m);
                t_spinElapsed = Now() - t_async;
                Debug_ConvertPositions(StringTable.GetString40(), results);
                OnFlightComplete(new FlightCompleteArgs(true));
            });
            shotThread.Start();

        }

        public List<BallPosition> GetSegments(double startSec, double endSec, double timeStep, PathType type = PathType.WithoutSpin)
        {
            RequireInitialized(true, StringTable.GetString27());
            DeviceAPI.LogAlways(string.Format(StringTable.GetString28(), startSec, endSec, timeStep));
            List<BallPosition> segments = new List<BallPosition>();
            // The step count is rounded from the span and the end time itself is not sampled. From
            // 0 to 1 with step 0.25, 4.5 truncates to 4 samples at 0, 0.25, 0.5 and 0.75; with
            // step 0.3, 3.83 becomes 3 samples at 0, 0.3 and 0.6.
            for (int iter = (int)((endSec - startSec) / timeStep + 0.5), iStep = 0; iStep < iter; iStep++)
            {
                BallPosition pos = GetPositionAtTime(startSec + iStep * timeStep, type);
                segments.Add(pos);
            }
            DeviceAPI.LogAlways(string.Format(StringTable.GetString29(), segments.Count));
            return segments;
        }

        public BallPosition GetPositionAtTime(double seconds, PathType type = PathType.WithoutSpin)
        {
            RequireInitialized(true, StringTable.GetString30());
            // A missing model yields a default BallPosition rather than an exception; the same
            // holds for a missing spin model in the Blended and WithSpin cases.
            if (m_noSpinModel == null)
            {
                return new BallPosition();
            }
            BallPosition where = m_noSpinModel.GetAtTime(seconds);

            if (type == PathType.WithoutSpin)
            {
                return where;
            }

            if (m_spinModel == null)
            {
                return new BallPosition();
            }
            BallPosition bPosSpin = m_spinModel.GetAtTime(seconds);

            if (type == PathType.WithSpin)
            {
                return bPosSpin;
            }
            else
            {
                double ms = seconds * 1000.0;
                // Blending starts when the spin solve began, measured from the no-spin start. If
                // spin was requested 300 ms in with a 2500 ms duration, then at 1.55 s f = (1550 -
                // 300) / 2500 = 0.5.
                double t = t_spin - t_sync;
                double td = m_flightTimeMs;
                double FractionalTime = ((double)(ms - t)) / td;
                // Clamped so that times before the start use only the no-spin path and the weight
                // stops growing once the duration has passed.
                FractionalTime = Math.Min(Math.Max(0, FractionalTime), 1);

                // Eases the weight up from 0 at f = 0; at f = 0.5 the sine argument is about
                // 0.0207, which gives a spin weight of about 0.51.
                FractionalTime = 0.5 * (Math.Sin(10.0 * FractionalTime / Math.PI - Math.PI / 2) + 1);

                // Relies on BallPosition scaling and addition to mix the two positions by that
                // weight.
                return bPosSpin * FractionalTime + where * (1 - FractionalTime);
            }
        }

        public BallPosition[] GetAllPositions(PathType type = PathType.WithoutSpin)
        {
            RequireInitialized(true, StringTable.GetString31());

            if (type == PathType.WithoutSpin)
            {
                if (t_noSpinElapsed == 0)
                {
                    return new BallPosition[] { };
                }
                return m_noSpinModel.GetAllPositions();
            }
            else
            {
                // Blended also falls into this branch and returns the spin model's stored points.
                if (t_spinElapsed == 0)
                {
                    return new BallPosition[] { };
                }
                return m_spinModel.GetAllPositions();
            }
        }

        public BallPosition GetPeakPosition()
        {
            RequireInitialized(true, StringTable.GetString32());

            // The spin model takes precedence as soon as SetSpin has assigned it, even while its
            // worker is still running.
            if (m_spinModel != null)
            {
                return m_spinModel.GetPeakPosition();
            }
            else if (m_noSpinModel != null)
            {
                return m_noSpinModel.GetPeakPosition();
            }
            return new BallPosition();
        }

        public double GetCarry()
        {
            RequireInitialized(true, StringTable.GetString33());

            if (m_spinModel != null)
            {
                return m_spinModel.GetCarry();
            }
            else if (m_noSpinModel != null)
            {
                return m_noSpinModel.GetCarry();
            }
            return 0;
        }

        private double Now()
        {
            // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds as a double.
            return (DateTime.Now.Ticks / 10000.0);
        }
        public BallType BallType
        {
            get { return m_BallType; }
            set
            {
                m_BallType = value;
                m_physicsParams = BallFlight.BallProperties.CreateForBallType(m_BallType);

                if (DeviceAPI.g_LogFE)
                {
                    DeviceAPI.LogAlways(string.Format(StringTable.GetString34(), m_BallType));
                }
            }
        }

        BallFlight.TrajectorySolver m_noSpinModel = null;
        BallFlight.TrajectorySolver m_spinModel = null;
        BallType m_BallType;
        private BallFlight.TrajectorySolver CreateModel()
        {
            // Golf ball types and any unlisted value build a TrajectorySimulator, and the four
            // other listed types build an AlternateFlightSolver. Both receive the current wind and
            // physics properties.
            switch (m_BallType)
            {
                case BallType.ConsumerGradeGolfball:
                case BallType.AmateurGradeGolfball:
                case BallType.CollegeGradeGolfball:
                case BallType.ProGradeGolfball:
                default:
                    return new BallFlight.TrajectorySimulator(m_wind, m_physicsParams);
                case BallType.TennisBall:
                case BallType.Baseball:
                case BallType.PingPongBall:
                case BallType.Football:
                    return new BallFlight.AlternateFlightSolver(m_wind, m_physicsParams);
            }
        }
    }
}
