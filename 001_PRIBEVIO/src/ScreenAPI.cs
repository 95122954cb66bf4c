using System;
using PRIBEVIO.ScreenAPIMath;
using Newtonsoft.Json;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Timers;

namespace PRIBEVIO
{
    public class ScreenAPI
    {
        public enum Model
        {
            /// <summary>
            /// 2nd generation launch monitor
            /// </summary>
            GC2,
            /// <summary>
            /// GC Quad launch monitor
            /// </summary>
            GCQ,
            /// <summary>
            /// GC Home launch monitor
            /// </summary>
            GCH,
            /// <summary>
            /// GC3 launch monitor
            /// </summary>
            GC3,
            /// <summary>
            /// Falcon launch monitor
            /// </summary>
            Falcon,
            // models named by 005's camera and handedness code
            Edge,
            Strator,
            Fsxcose,
            Fsr30
        }

        protected virtual void ImpactReceived(ImpactArgs e)
        {
            // Copying the handler first means a subscriber removed on another thread between the
            // null check and the call cannot cause a null invocation.
            EventHandler<ImpactArgs> handler = OnImpact;
            handler?.Invoke(this, e);
        }

        public event EventHandler<ImpactArgs> OnImpact;

        #region Unit Conversions

        private const double kMPSperMPH = 0.44704;
        private const double kGravityMPS2 = 9.80665;
        private const double kRadiansPerDegree = 3.14159 / 180.0;

        #endregion
        #region Initialize/Teardown Methods
        
        /// <summary>
        /// Initialize the ScreenAPI. Use a string identifying your application's developer.
        /// </summary>
        /// <param name="appKey">Unique magic string key</param>
        public static void Initialize(string appKey, bool force = false)
        {
            // The key must be exactly 16 characters. A null key also fails this check because the
            // comparison of null with 16 is false.
            if (appKey?.Length != 16)
            {
                string error = S.ScreenAPI_Initialize_exception;
                DeviceAPI.LogAlways(error);
                throw new Exception(error);
            }

            // A repeat call does nothing unless force is set. With force, the device layer is
            // initialized again.
            if (_Initialized)
            {
                if (force)
                    DeviceAPI.LogAlways(S.ScreenAPI_Initialize_force);
                else
                    return;
            }

            const bool bDemoMode = false;
            if (DeviceAPI.Initialize(appKey, 2, bDemoMode))
            {
                _Initialized = true;
                DeviceAPI.LogAlways(S.ScreenAPI_Initialize);
            }
            else
            {
                string error = S.ScreenAPI_Initialize_uninit;
                DeviceAPI.LogAlways(error);
                throw new Exception(error);
            }
        }

        private static bool _Initialized = false;

        /// <summary>
        /// Logs when called before Initialize and throws only if asked. The caller's member name is
        /// put in front of the message.
        /// </summary>
        internal static void EnsureInitialized(bool throwOnError = false, [CallerMemberName] string caller = "")
        {
            if (!_Initialized)
            {
                string error = caller + S.ScreenAPI_CheckScreenAPIReady_uninit;
                DeviceAPI.LogAlways(error);
                if (throwOnError)
                    throw new Exception(error);
            }
        }
        #endregion

        private RoomConfig _roomConfig = new RoomConfig();

        public ScreenAPI()
        {
            DeviceAPI.LogAlways(S.ScreenAPI_ScreenAPI_create);
            Init();
            _current = this;
        }

        // Named by 005's room settings: the room configuration of the screen made last (one is made
        // when none is), and the write of that configuration to the room file.
        private static ScreenAPI _current;

        public static RoomConfig GetRoomConfigCurrent()
        {
            return (_current ?? new ScreenAPI()).GetRoomConfig();
        }

        public static void WriteRoomConfigFile()
        {
            var screen = _current ?? new ScreenAPI();
            screen.WriteSiteConfig(screen.GetRoomConfig());
        }

        #region Configurations

        public RoomConfig GetRoomConfig()
        {
            EnsureInitialized(true);
            return _roomConfig;
        }

        /// <summary>
        /// In reference to 0,0,0, returns the X,Y,Z GC offset in meters
        /// </summary>
        /// <param name="model">The launch model</param>
        /// <param name="rightHanded">the resulting offset for a right-handed golfer</param>
        public double[] DevicePositionMeters(Model model, bool rightHanded)
        {
            EnsureInitialized(true);
            // This starting value is always replaced by the switch below.
            Vector deviceOffset = _roomConfig.GC2Config.RightHandRoomOffset_m;
            switch (model)
            {
                case Model.GCQ:
                    deviceOffset = rightHanded ? _roomConfig.GCQConfig.RightHandRoomOffset_m : _roomConfig.GCQConfig.LeftHandRoomOffset_m;
                    break;
                case Model.GCH:
                    deviceOffset = rightHanded ? _roomConfig.GCHConfig.RightHandRoomOffset_m : _roomConfig.GCHConfig.LeftHandRoomOffset_m;
                    break;
                case Model.GC3:
                    deviceOffset = rightHanded ? _roomConfig.GC3Config.RightHandRoomOffset_m : _roomConfig.GC3Config.LeftHandRoomOffset_m;
                    break;
                case Model.Falcon:
                    deviceOffset = rightHanded ? _roomConfig.FalconConfig.RightHandRoomOffset_m : _roomConfig.FalconConfig.LeftHandRoomOffset_m;
                    break;
                
                case Model.GC2:
                default:
                    deviceOffset =  rightHanded ? _roomConfig.GC2Config.RightHandRoomOffset_m : _roomConfig.GC2Config.LeftHandRoomOffset_m;
                    break;
            }
            // Returns a new array, so callers cannot change the stored offset through it.
            double[] devicePosition = { deviceOffset[0], deviceOffset[1], deviceOffset[2] };
            return devicePosition;
        }

        /// <summary>
        /// Compute the simulation camera's vertical FOV in degrees.
        /// </summary>
        public double CameraVerticalFOVDegrees(Model model, bool rightHanded)
        {
            EnsureInitialized(true);
            Vector teePosition = NominalTeeMeterPosition(model, rightHanded);
            // The field of view is twice the angle from the tee to the screen's half-height at the
            // tee's distance. Example: a height of 2.7432 m and a tee at Z = -3.6068 give 2 ×
            // atan(1.3716 / 3.6068), about 41.6 degrees.
            return Math.Atan2(_roomConfig.ScreenHeight_m / 2.0, Math.Abs(teePosition[2])) * 2.0 * 180.0 / Math.PI;
        }

        /// <summary>
        /// Compute the simulation camera's horizontal FOV in degrees.
        /// </summary>
        public double CameraHorizontalFOVDegrees(Model model, bool rightHanded)
        {
            EnsureInitialized(true);
            Vector teePosition = NominalTeeMeterPosition(model, rightHanded);
            // Same as the vertical FOV, using half the screen width.
            return Math.Atan2(_roomConfig.ScreenWidth_m / 2.0, Math.Abs(teePosition[2])) * 2.0 * 180.0 / Math.PI;
        }

        /// <summary>
        /// Compute the simulation camera's aspect ratio.
        /// </summary>
        public double CameraAspectRatio()
        {
            EnsureInitialized(true);
            // Example with the defaults: 4.8768 / 2.7432 ≈ 1.78.
            return _roomConfig.ScreenWidth_m / _roomConfig.ScreenHeight_m;
        }

        /// <summary>
        /// Compute the simulation camera's world position in meters.
        /// This is located at the nominal tee position, but at the eye height elevation.
        /// </summary>
        public double[] CameraPositonMeters(Model model, bool rightHanded)
        {
            // The position is the tee's X and Z with the golfer's eye height as Y.
            double[] nominalTeePosition = NominalTeePositionMeters(model, rightHanded);
            return new double[] { nominalTeePosition[0], _roomConfig.GolferEyeHeight_m, nominalTeePosition[2] };
        }

        public double ScreenWidthMeters()
        {
            EnsureInitialized(true);
            return _roomConfig.ScreenWidth_m;
        }

        public double ScreenHeightMeters()
        {
            EnsureInitialized(true);
            return _roomConfig.ScreenHeight_m;
        }

        public double[] NominalTeePositionMeters(Model model, bool rightHanded)
        {
            EnsureInitialized(true);
            Vector enviromentPosition = NominalTeeMeterPosition(model, rightHanded);
            double[] enviromentPositionD = { enviromentPosition.X, enviromentPosition.Y, enviromentPosition.Z };
            return enviromentPositionD;
        }

        /// <summary>
        /// Fixed offset from the device to the tee in metres, with X mirrored for left-handed
        /// setups. Negative Z is the screen-away direction.
        /// </summary>
        public static Vector DefaultDeviceToTeeOffsetMeters(Model model, bool rightHanded)
        {
            switch (model)
            {
                case Model.GCQ:
                    return new Vector(rightHanded ? -0.5588 : 0.5588, 0, -0.3556);
                case Model.GCH:
                    return new Vector(rightHanded ? 0.0254 * 12.0 : -0.0254 * 12.0, 0, -1.5);
                case Model.GC3:
                    // X:19.5" Y:0.0" Z:-8.75 inches
                    double x = 0.0254 * 19.5;
                    double y = 0.0;
                    double z = 0.2222;
                    return new Vector(rightHanded ? -x : x, y, -z);
                case Model.Falcon:
                    return new Vector(rightHanded ? 0.0254 * 12.0 : -0.0254 * 12.0, 0, -1.5);

                case Model.GC2:
                default:
                    return new Vector(rightHanded ? -0.4572 : 0.4572, 0, -0.254);
            }
        }

        #endregion Configurations

        #region Ball Launch

        /// <summary>
        /// Compute the ball's start position in world space.
        /// Ball start position is important because it enables applications to accurately animate side-spin curvature.
        /// </summary>
        public double[] BallStartPositionMeters(Device device, BallLaunch launch)
        {
            Model model = GetDeviceModel(device);
            bool rightHanded = GetDeviceRightHanded(device);
            return BallStartPositionMeters(model, rightHanded, launch);
        }

        /// <summary>
        /// Compute the ball's start position in world space.
        /// Ball start position is important because it enables applications to accurately animate side-spin curvature.
        /// </summary>
        public double[] BallStartPositionMeters(Model model, bool rightHanded, BallLaunch launch)
        {
            EnsureInitialized(true);
            Vector deviceOffset = DeviceOffsetMeters(model, rightHanded);
            Vector ballOffset = DeviceBallMeterOffset(model, rightHanded, launch);

            // The start position is the device's room offset plus the ball's offset from the
            // device.
            return new double[] { deviceOffset.X + ballOffset.X, deviceOffset.Y + ballOffset.Y, deviceOffset.Z + ballOffset.Z };
        }

        /// <summary>
        /// Use this method to give the simulator new start conditions. Shot information is computed into a ImpactData and sent in the ImpactArgs
        /// callback.
        /// </summary>
        public void NewBallLaunch(Device device, BallLaunch launch)
        {
            Model model = GetDeviceModel(device);
            bool rightHanded = GetDeviceRightHanded(device);

            LegacyNewBallLaunch(model, rightHanded, launch);
        }

        public void NewGC2BallLaunch(BallLaunch launch, bool rightHanded)
        {
            LegacyNewBallLaunch(Model.GC2, rightHanded, launch);
        }
        #endregion Ball Launch

        #region Private Methods

        /// <summary>
        /// A null device is treated as a right-handed GC2.
        /// </summary>
        private Model GetDeviceModel(Device device)
        {
            if (device == null)
                return Model.GC2;

            switch (device.DeviceType)
            {
                case DeviceInfo.DeviceTypes.GCQuad:
                case DeviceInfo.DeviceTypes.GCQuadRE:
                    return Model.GCQ;
                case DeviceInfo.DeviceTypes.GCHawk:
                    return Model.GCH;
                case DeviceInfo.DeviceTypes.GC3:
                    return Model.GC3;
                case DeviceInfo.DeviceTypes.Falcon:
                    return Model.Falcon;
                
                case DeviceInfo.DeviceTypes.GC2:
                default:
                    return Model.GC2;
            }
        }

        /// <summary>
        /// Anything other than kRightHand counts as left-handed.
        /// </summary>
        private bool GetDeviceRightHanded(Device device)
        {
            if (device == null)
                return true;

            return (device.Hand == StatusData.ShotDirection.RightHanded);
        }

        private void LegacyNewBallLaunch(Model model, bool rightHanded, BallLaunch launch)
        {
            EnsureInitialized(true);

            // Start of the computation time that is subtracted from TimeToImpactMs below.
            DateTime now = DateTime.Now;
            // start ball position
            var ballStartPosition = BallStartPositionMeters(model, rightHanded, launch);
            Vector ballVector = new Vector(ballStartPosition[0], ballStartPosition[1], ballStartPosition[2]);

            // Example: 100 mph × 0.44704 = 44.704 m/s.
            double ballSpeedMPS = launch.BallSpeedMPH * kMPSperMPH;

            // put them into an actual vector
            double launchAngleDeg;
            double azimuthDeg;
            ScreenSpaceLaunchAngle(model, rightHanded, launch, out launchAngleDeg, out azimuthDeg);

            double motionBasisElevationRad = launchAngleDeg * kRadiansPerDegree;
            double motionBasisAzimuthRad = azimuthDeg * kRadiansPerDegree;
    
            // velocity
            Vector ballVelocityVec;
            // Spherical to Cartesian: Z points at the screen, X is sideways from azimuth, Y is up
            // from elevation.
            ballVelocityVec = new Vector(ballSpeedMPS * Math.Cos(motionBasisElevationRad) * Math.Sin(motionBasisAzimuthRad),
                                        ballSpeedMPS * Math.Sin(motionBasisElevationRad),
                                        ballSpeedMPS * Math.Cos(motionBasisElevationRad) * Math.Cos(motionBasisAzimuthRad));

            // time to screen
            double tSeconds = Math.Abs(ballVector.Z) / ballVelocityVec.Z;

            // parametric works the same as projectile WHEN you remember to account for gravity
            Vector vImpact = ballVector + ballVelocityVec * tSeconds + 0.5 * new Vector(0, -1.0 * kGravityMPS2, 0) * tSeconds * tSeconds;

            // compute zero drag speed and elevation at the screen plane
            // https://physics.stackexchange.com/questions/411522/reverse-projectile-initial-velocity-given-target-coordinate-on-complete-parabola#comment1609436_411522
            Vector finalv = ballVelocityVec + new Vector(0, -1.0 * kGravityMPS2, 0) * tSeconds;
            double xzLength = Math.Sqrt(finalv.X * finalv.X + finalv.Z * finalv.Z);
            // Elevation at the screen is the angle of the final velocity above the horizontal XZ
            // plane, turned back into degrees.
            double zeroDragElevationAtScreen = Math.Atan2(finalv.Y, xzLength) / kRadiansPerDegree;

            // fill in finalized impact data
            ImpactData datatoSend = new ImpactData()
            {
                ImpactScreenAboveGround = vImpact.Y > 0 && ballVelocityVec.Z > 0,
                BackSpinRpm = launch.BackSpinRPM,
                SideSpinRpm = launch.SideSpinRPM,
                RifleAxisDeg = 0,
                ShotID = (int)launch.ShotNumber,
                TotalSpinRpm = Math.Sqrt(launch.BackSpinRPM * launch.BackSpinRPM + launch.SideSpinRPM * launch.SideSpinRPM),
                TimeFromContactToScreenMs = tSeconds * 1000.0,
                AzimuthDegreesAtScreen = launch.AzimuthDeg,
                SpeedMetersPerSecondAtScreen = finalv.magnitude(),
                ElevationDegreesAtScreen = zeroDragElevationAtScreen,
                ZPosOnScreen = 0,
                XPosOnScreen = 0,
                YPosOnScreen = 0
            };

            DateTime stop = DateTime.Now;
            double tComp = (stop - now).TotalMilliseconds;

            #region populate TimeToImpactMs

            // Time left before the ball reaches the screen, counted from now. The monitor has
            // already used TimeSinceContact_ms of the flight, the message took
            // MessageTransferLatency_ms to arrive, and this method spent tComp. Example: a 120 ms
            // flight, 20 ms since contact, 50 ms latency and 1 ms of computation leaves 49 ms.
            datatoSend.TimeToImpactMs = tSeconds * 1000.0 - launch.TimeSinceContact_ms;
            datatoSend.TimeToImpactMs -= _roomConfig.MessageTransferLatency_ms; // Message Transfer Latency 
            datatoSend.TimeToImpactMs -= tComp;

            #endregion populate TimeToImpactMs

            // Coordinates to calculate the relative location of the ball on screen (0,0 being center).
            datatoSend.XPosOnScreen = vImpact.X / (_roomConfig.ScreenWidth_m / 2.0);
            // X is divided by half the screen width, so -1 and 1 are the side edges. Y is divided
            // by the full height from the floor, so 0 is the floor and 1 is the top edge.
            datatoSend.YPosOnScreen = vImpact.Y / _roomConfig.ScreenHeight_m;

            datatoSend.ImpactPositionWorld_m = new double[] { vImpact.X, vImpact.Y, vImpact.Z };

            // Only a positive delay on a shot that reaches the screen above the floor is worth
            // waiting for. Every other shot raises its event at once, so each launch always
            // produces exactly one impact event.
            if (datatoSend.TimeToImpactMs > 0 && datatoSend.ImpactScreenAboveGround)
            {
                // A one-shot timer, since AutoReset is false. Its Elapsed handler runs on a
                // thread-pool thread, so OnImpact subscribers are called off the caller's thread.
                // In the immediate branch below they are called synchronously instead.
                var timeBeforeEvent = new Timer()
                {
                    AutoReset = false,
                    Enabled = true,
                    Interval = datatoSend.TimeToImpactMs
                };
                // The lambda captures datatoSend, so the event carries this launch's data even
                // when later launches overlap it.
                timeBeforeEvent.Elapsed += (sender, e) => ImpactEvent(sender, e, datatoSend);
                timeBeforeEvent.Start();
            }
            else
            {
                ImpactEvent(null, null, datatoSend);
            }
        }

        /// <summary>
        /// Turns the monitor's launch direction into room directions. The direction is rotated
        /// about the forward (distance) axis by RotationAdjust_deg, then the configured elevation
        /// and azimuth offsets are added in degrees.
        /// </summary>
        private void ScreenSpaceLaunchAngle(Model model, bool rightHanded, BallLaunch launch, out double elev, out double az)
        {
            double elevRad = launch.LaunchAngleDeg * Math.PI / 180.0;
            double azRad = launch.AzimuthDeg * Math.PI / 180.0;

            DeviceRoomRotations rotation = ModelToRemap(model, rightHanded);
            double gcRotationRad = rotation.RotationAdjust_deg * Math.PI / 180;

            double cosea = Math.Cos(elevRad);

            // distance that the ball will travel on the ground
            double distance = cosea * Math.Cos(azRad);

            double sinea = Math.Sin(elevRad);
            double sinaa = cosea * Math.Sin(azRad);

            // simulate rotation of the ball
            double newA = distance;
            double newB = sinea * Math.Cos(gcRotationRad) - sinaa * Math.Sin(gcRotationRad);
            double newC = sinaa * Math.Cos(gcRotationRad) + sinea * Math.Sin(gcRotationRad);

            // Both angles are cast through float, so they keep only single precision.
            elev = (float)(Math.Asin(newB) * 180 / Math.PI);
            // Atan of a ratio gives an angle between -90 and 90 degrees, so the azimuth is
            // meaningful only for shots with a positive forward component.
            az = (float)(Math.Atan(newC / newA) * 180 / Math.PI);

            elev = elev + rotation.ElevationAdjust_deg;
            az = az + rotation.AzimuthAdjust_deg;
        }

        private DeviceRoomRotations ModelToRemap(Model model, bool rightHanded)
        {
            switch (model)
            {
                case Model.GCQ:
                    return rightHanded ? _roomConfig.GCQConfig.RightHandRotation_deg : _roomConfig.GCQConfig.LeftHandRotation_deg;
                case Model.GCH:
                    return rightHanded ? _roomConfig.GCHConfig.RightHandRotation_deg : _roomConfig.GCHConfig.LeftHandRotation_deg;
                case Model.GC3:
                    return rightHanded ? _roomConfig.GC3Config.RightHandRotation_deg : _roomConfig.GC3Config.LeftHandRotation_deg;
                case Model.Falcon:
                    return rightHanded ? _roomConfig.FalconConfig.RightHandRotation_deg : _roomConfig.FalconConfig.LeftHandRotation_deg;

                case Model.GC2:
                default:
                    return rightHanded ? _roomConfig.GC2Config.RightHandRotation_deg : _roomConfig.GC2Config.LeftHandRotation_deg;
            }
        }

        private void ImpactEvent(object sender, ElapsedEventArgs e, ImpactData info)
        {
            ImpactReceived(new ImpactArgs(info));
        }

        /// <summary>
        /// returns the X,Y,Z GC offset, in meters
        /// </summary>
        private Vector DeviceOffsetMeters(Model model, bool rightHanded)
        {
            switch (model)
            {
                case Model.GCQ:
                    return rightHanded ? _roomConfig.GCQConfig.RightHandRoomOffset_m : _roomConfig.GCQConfig.LeftHandRoomOffset_m;
                case Model.GCH:
                    return rightHanded ? _roomConfig.GCHConfig.RightHandRoomOffset_m : _roomConfig.GCHConfig.LeftHandRoomOffset_m;
                case Model.GC3:
                    return rightHanded ? _roomConfig.GC3Config.RightHandRoomOffset_m : _roomConfig.GC3Config.LeftHandRoomOffset_m;
                case Model.Falcon:
                    return rightHanded ? _roomConfig.FalconConfig.RightHandRoomOffset_m : _roomConfig.FalconConfig.LeftHandRoomOffset_m;

                case Model.GC2:
                default:
                    return rightHanded ? _roomConfig.GC2Config.RightHandRoomOffset_m : _roomConfig.GC2Config.LeftHandRoomOffset_m;
            }
        }

        /// <summary>
        /// returns the X,Y,Z GC offset from tee, in meters
        /// </summary>
        private Vector NominalTeeMeterPosition(Model model, bool rightHanded)
        {
            switch (model)
            {
                case Model.GCQ:
                    return rightHanded ? _roomConfig.GCQConfig.RightTeeOffset_m : _roomConfig.GCQConfig.LeftTeeOffset_m;
                case Model.GCH:
                    return rightHanded ? _roomConfig.GCHConfig.RightTeeOffset_m : _roomConfig.GCHConfig.LeftTeeOffset_m;
                case Model.GC3:
                    return rightHanded ? _roomConfig.GC3Config.RightTeeOffset_m : _roomConfig.GC3Config.LeftTeeOffset_m;
                case Model.Falcon:
                    return rightHanded ? _roomConfig.FalconConfig.RightTeeOffset_m : _roomConfig.FalconConfig.LeftTeeOffset_m;

                case Model.GC2:
                default:
                    return rightHanded ? _roomConfig.GC2Config.RightTeeOffset_m : _roomConfig.GC2Config.LeftTeeOffset_m;
            }
        }

        /// <summary>
        /// gets the X,Y,Z GC Ball start offset, in meters
        /// </summary>
        private Vector DeviceBallMeterOffset(Model model, bool rightHanded, BallLaunch launch)
        {
            // Each world start coordinate is converted from mm to m and clamped to ±1.2 m, which
            // bounds a bad reading to within 1.2 m of the device.
            Vector ballOffset = new Vector(Math.Min(Math.Max(launch.WorldStartXmm / 1000.0, -1.2), 1.2),
                                        Math.Min(Math.Max(launch.WorldStartYmm / 1000.0, -1.2), 1.2),
                                        Math.Min(Math.Max(launch.WorldStartZmm / 1000.0, -1.2), 1.2));

            switch (model)
            {
                case Model.GCQ:
                case Model.GC3:
                    // The device's X and Z axes are swapped into room axes. Left-handed setups
                    // mirror both.
                    return new Vector(rightHanded ? ballOffset.Z : -ballOffset.Z, ballOffset.Y, rightHanded ? ballOffset.X : -ballOffset.X);
                case Model.GCH:
                case Model.Falcon:
                    return new Vector(ballOffset.Z, ballOffset.Y, ballOffset.X); // don't care about right/left handed for GCH/Falcon

                case Model.GC2:
                default:
                    // For GC2 the launch's start coordinates are not used, and the fixed
                    // device-to-tee offset is returned instead.
                    return DefaultDeviceToTeeOffsetMeters(Model.GC2, rightHanded);
            }
        }

        #endregion Private Methods

        #region Shot Configuration File

        private const string kDiskLocation = @"C:\ProgramData\Zenlanix\ZenlanixConfig";
        private const string kDiskLocationRoomConfig = @"C:\ProgramData\Zenlanix\ZenlanixRoomConfig.json";

        /// <summary>
        /// Can re-initialize config.
        /// </summary>
        private void Init()
        {
            try
            {
                // Defaults are set before reading the file, so a failure partway through still
                // leaves a complete layout.
                InitFromDefaults();

                string jsonText = File.ReadAllText(kDiskLocationRoomConfig);
                _roomConfig = null;
                if (!String.IsNullOrEmpty(jsonText))
                {
                    _roomConfig = JsonConvert.DeserializeObject<RoomConfig>(jsonText);
                }
                // Throwing here sends the code to the legacy-file fallback whenever any model
                // section is missing.
                if (_roomConfig == null || _roomConfig.GC2Config == null || _roomConfig.GCQConfig == null || _roomConfig.GCHConfig == null || _roomConfig.GC3Config == null || _roomConfig.FalconConfig == null)
                    throw new Exception();

                WriteSiteConfig(_roomConfig);
            }
            catch (Exception)
            {
                try
                {
                    // Reset to defaults first, so that the keys absent from the legacy file keep
                    // their default values.
                    InitFromDefaults();
                    ParseGC2OnlyRoomConfig(); // read GC2-era room config then go off and do a couple things with it
                    WriteSiteConfig(_roomConfig);
                }
                catch (Exception)
                {
                    InitFromDefaults();
                    try
                    {
                        WriteSiteConfig(_roomConfig);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        public void WriteSiteConfig(RoomConfig config)
        {
            string jsonText = JsonConvert.SerializeObject(config, Formatting.Indented);
            File.WriteAllText(kDiskLocationRoomConfig, jsonText);
        }

        /// <summary>
        /// Reads "key=value" lines, skipping blank lines and lines starting with '#'. A line
        /// without '=' makes Substring throw, and Init then falls back to defaults. An unparsable
        /// value becomes 0, and unknown keys are ignored.
        /// </summary>
        private void ParseGC2OnlyRoomConfig()
        {
            // The GC2 section starts fresh, so its offsets and rotations come only from this file.
            _roomConfig.GC2Config = new DeviceRoomConfig();
            using (var file = new StreamReader(kDiskLocation))
            {
                while (!file.EndOfStream)
                {
                    //Get the next line and remove leading and trailing spaces
                    string line = file.ReadLine().Trim();

                    //If the line is empty (or just whitespace) or begins with '#' (a comment) skip it
                    if (line.Length == 0 || line[0] == '#')
                    {
                        continue;
                    }

                    //Break it up at the = 
                    int seperatorIndex = line.IndexOf('=');
                    string strProp = line.Substring(0, seperatorIndex); ;
                    double value = 0;
                    double.TryParse(line.Substring(seperatorIndex + 1), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);

                    //Store the property and value where file must be in the tree, eg.
                    switch (strProp)
                    {
                        case "ScreenWidth":
                            _roomConfig.ScreenWidth_m = value;
                            break;
                        case "ScreenHeight":
                            _roomConfig.ScreenHeight_m = value;
                            break;
                        case "GolferEyeHeight":
                            _roomConfig.GolferEyeHeight_m = value;
                            break;
                        case "LatencyFromRangeToScreen":
                            _roomConfig.MessageTransferLatency_ms = value;
                            break;

                        case "DeviceRightHand_X":
                            _roomConfig.GC2Config.RightHandRoomOffset_m.X = value;
                            break;
                        case "DeviceRightHand_Y":
                            _roomConfig.GC2Config.RightHandRoomOffset_m.Y = value;
                            break;
                        case "DeviceRightHand_Z":
                            // Z values in the file are distances in front of the screen, so they
                            // are negated into the room's negative-Z side. The same applies to the
                            // other _Z keys.
                            _roomConfig.GC2Config.RightHandRoomOffset_m.Z = -value;
                            break;
                        case "DeviceLeftHand_X":
                            _roomConfig.GC2Config.LeftHandRoomOffset_m.X = value;
                            break;
                        case "DeviceLeftHand_Y":
                            _roomConfig.GC2Config.LeftHandRoomOffset_m.Y = value;
                            break;
                        case "DeviceLeftHand_Z":
                            _roomConfig.GC2Config.LeftHandRoomOffset_m.Z = -value;
                            break;

                        case "TeeRightHand_X":
                            _roomConfig.GC2Config.RightTeeOffset_m.X = value;
                            break;
                        case "TeeRightHand_Y":
                            _roomConfig.GC2Config.RightTeeOffset_m.Y = value;
                            break;
                        case "TeeRightHand_Z":
                            _roomConfig.GC2Config.RightTeeOffset_m.Z = -value;
                            break;
                        case "TeeLeftHand_X":
                            _roomConfig.GC2Config.LeftTeeOffset_m.X = value;
                            break;
                        case "TeeLeftHand_Y":
                            _roomConfig.GC2Config.LeftTeeOffset_m.Y = value;
                            break;
                        case "TeeLeftHand_Z":
                            _roomConfig.GC2Config.LeftTeeOffset_m.Z = -value;
                            break;

                        case "RightHandRotation":
                            _roomConfig.GC2Config.RightHandRotation_deg.RotationAdjust_deg = value;
                            break;
                        case "RightHandElevation":
                            _roomConfig.GC2Config.RightHandRotation_deg.ElevationAdjust_deg = value;
                            break;
                        case "RightHandAzimuth":
                            _roomConfig.GC2Config.RightHandRotation_deg.AzimuthAdjust_deg = value;
                            break;
                        case "LeftHandRotation":
                            _roomConfig.GC2Config.LeftHandRotation_deg.RotationAdjust_deg = value;
                            break;
                        case "LeftHandElevation":
                            _roomConfig.GC2Config.LeftHandRotation_deg.ElevationAdjust_deg = value;
                            break;
                        case "LeftHandAzimuth":
                            _roomConfig.GC2Config.LeftHandRotation_deg.AzimuthAdjust_deg = value;
                            break;
                    }
                }

                file.Close();
                // Every other model takes a copy of the GC2 layout. Tee positions are then derived
                // from these copies, so this must come before PopulateTeeAndDevicePositions.
                _roomConfig.GCQConfig = _roomConfig.GC2Config.Clone();
                _roomConfig.GCHConfig = _roomConfig.GC2Config.Clone();
                _roomConfig.GC3Config = _roomConfig.GC2Config.Clone();
                _roomConfig.FalconConfig = _roomConfig.GC2Config.Clone();

                PopulateTeeAndDevicePositions();
            }
        }

        private void InitFromDefaults()
        {
            _roomConfig = new RoomConfig();

            // Default room size in metres, with a 50 ms message latency.
            _roomConfig.GolferEyeHeight_m = 1.6764;
            _roomConfig.ScreenWidth_m = 4.8768;
            _roomConfig.ScreenHeight_m = 2.7432;
            _roomConfig.MessageTransferLatency_ms = 50.0;

            // GC2 legacy configuration
            _roomConfig.GC2Config = new DeviceRoomConfig();
            _roomConfig.GC2Config.RightHandRoomOffset_m = new Vector(0.4572, 0.0, -3.3528);
            _roomConfig.GC2Config.LeftHandRoomOffset_m = new Vector(-0.4572, 0.0, -3.3528);

            _roomConfig.GCQConfig = new DeviceRoomConfig();
            _roomConfig.GCQConfig.RightHandRoomOffset_m = new Vector(0.5588, 0.0, -3.3528);
            _roomConfig.GCQConfig.LeftHandRoomOffset_m = new Vector(-0.5588, 0.0, -3.3528);

            _roomConfig.GCHConfig = new DeviceRoomConfig();
            _roomConfig.GCHConfig.RightHandRoomOffset_m = new Vector(0, 0.0, -3.3528);
            _roomConfig.GCHConfig.LeftHandRoomOffset_m = new Vector(-0.0, 0.0, -3.3528);

            _roomConfig.GC3Config = new DeviceRoomConfig();
            _roomConfig.GC3Config.RightHandRoomOffset_m = new Vector(0.4953, 0.0, -3.3528);
            _roomConfig.GC3Config.LeftHandRoomOffset_m = new Vector(-0.4953, 0.0, -3.3528);

            // Falcon uses same model as GCH
            _roomConfig.FalconConfig = new DeviceRoomConfig();
            _roomConfig.FalconConfig.RightHandRoomOffset_m = new Vector(0, 0.0, -3.3528);
            _roomConfig.FalconConfig.LeftHandRoomOffset_m = new Vector(-0.0, 0.0, -3.3528);

            PopulateTeeAndDevicePositions();
        }

        /// <summary>
        /// Derives each tee position as the device position plus a fixed per-model device-to-tee
        /// offset. It must run after all device offsets are set, and again whenever they change.
        /// </summary>
        private void PopulateTeeAndDevicePositions()
        {
            // GC2 still sends its setup X offset in the world message
            _roomConfig.GCHConfig.LeftHandRoomOffset_m.X = _roomConfig.GCHConfig.RightHandRoomOffset_m.X = 0;
            _roomConfig.FalconConfig.LeftHandRoomOffset_m.X = _roomConfig.FalconConfig.RightHandRoomOffset_m.X = 0;

            // Example for the GC2 default right-handed setup: (0.4572, 0, -3.3528) + (-0.4572, 0,
            // -0.254) = tee at (0, 0, -3.6068).
            _roomConfig.GC2Config.RightTeeOffset_m = _roomConfig.GC2Config.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC2, true);
            _roomConfig.GC2Config.LeftTeeOffset_m = _roomConfig.GC2Config.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC2, false);

            _roomConfig.GCQConfig.RightTeeOffset_m = _roomConfig.GCQConfig.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCQ, true);
            _roomConfig.GCQConfig.LeftTeeOffset_m = _roomConfig.GCQConfig.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCQ, false);

            _roomConfig.GC3Config.RightTeeOffset_m = _roomConfig.GC3Config.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC3, true);
            _roomConfig.GC3Config.LeftTeeOffset_m = _roomConfig.GC3Config.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GC3, false);

            _roomConfig.GCHConfig.RightTeeOffset_m = _roomConfig.GCHConfig.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCH, true);
            _roomConfig.GCHConfig.LeftTeeOffset_m = _roomConfig.GCHConfig.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.GCH, false);

            _roomConfig.FalconConfig.RightTeeOffset_m = _roomConfig.FalconConfig.RightHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.Falcon, true);
            _roomConfig.FalconConfig.LeftTeeOffset_m = _roomConfig.FalconConfig.LeftHandRoomOffset_m + DefaultDeviceToTeeOffsetMeters(Model.Falcon, false);
        }


        #endregion Shot Configuration File
    }
}
