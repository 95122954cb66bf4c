// The app's one bridge to the device SDK. It searches, connects and disconnects devices (a DeviceAPI is made on the
// first search; the SDK's own key check decides whether it may run), keeps the devices of the left and right slots,
// passes the devices' reports on as IDeviceEvents, hands launches, spin and club data to the shot processing system,
// and sends club mode to the devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PRIBEVIO;
using UniRx;
using UnityEngine;
using Zenlanix.SDK.GC2;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;

namespace Zenlanix.SDK
{
    public class SDKFacade : ISDKDataSource, ISDKController, IDeviceEvents
    {
        /// <summary>Lines the device layer logs; EmailLogsComponent has them written out with SendDeviceLogs.</summary>
        public class SDKLog
        {
            private readonly List<string> _lines = new List<string>();

            public void AddLog(string log)
            {
                lock (_lines)
                {
                    // Stored lines carry a local timestamp to the millisecond; the Logger gets the
                    // bare message.
                    _lines.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {log}");
                }
                Zenlanix.Tools.Logger.Log(log);
            }

            public List<string> Lines
            {
                get
                {
                    lock (_lines)
                    {
                        // A copy is returned under the lock, so a caller may enumerate it while
                        // AddLog keeps appending.
                        return new List<string>(_lines);
                    }
                }
            }
        }

        /// <summary>
        /// Each facade adds itself on construction and nothing here removes it, so the static club
        /// mode and handedness calls reach every facade made.
        /// </summary>
        private static readonly List<SDKFacade> Facades = new List<SDKFacade>();
        /// <summary>
        /// Shared by all facades; it fires both when the app sends a club mode and when a device
        /// reports a change.
        /// </summary>
        private static readonly Subject<bool> ClubModeStatusUpdate = new Subject<bool>();

        /// <summary>The club mode a device reports (true: ball and club).</summary>
        public static event Action<bool> OnClubModeStatusReceived;

        /// <summary>The number of connected devices, after each connect and disconnect.</summary>
        public static event Action<int> OnDeviceConnectionEvent;

        public static IObservable<bool> OnClubModeStatusUpdateObservable => ClubModeStatusUpdate;

        public readonly SDKLog sdk = new SDKLog();

        public Action<PRIBEVIODeviceInfo> OnDeviceConnected { get; set; }
        public Action<object, EventArgs> OnDeviceDisconnected { get; set; }
        public Action<object, StatusData> OnStatusDataRecieved { get; set; }
        public Action<HitZoneData.PixelPoint> OnHitZoneDataRecieved { get; set; }
        public Action<DeviceAssertDataArgs> OnHandleOnDeviceAssertData { get; set; }
        public Action<ProjectileData> OnScreenImpactCalculated { get; set; }

        private readonly object _lock = new object();
        private readonly Subject<Unit> _preShotLaunch = new Subject<Unit>();
        private readonly HashSet<Device> _connectedDevices = new HashSet<Device>();
        private readonly HashSet<GC2Device> _connectedGC2Devices = new HashSet<GC2Device>();
        /// <summary>
        /// Keyed by the reporting device object, a Device or a GC2Device; an entry is dropped when
        /// that device is released.
        /// </summary>
        private readonly Dictionary<object, StatusData> _lastStatus = new Dictionary<object, StatusData>();
        private object _lastStatusDevice;
        /// <summary>
        /// Null means no report since connect or since the last reporting device was released, so
        /// the next report always counts as a change.
        /// </summary>
        private bool? _lastClubMode;
        private PRIBEVIODeviceInfo _leftDevice;
        private PRIBEVIODeviceInfo _rightDevice;
        private DeviceAPI _deviceApi;
        /// <summary>
        /// Right-handed until UpdateSetHandednessStatusAsync says otherwise.
        /// </summary>
        private StatusData.ShotDirection _appHandedness = StatusData.ShotDirection.RightHanded;

        public SDKFacade()
        {
            lock (Facades)
            {
                Facades.Add(this);
            }
        }

        #region Device models

        /// <summary>
        /// GCQuad and GCQuadRE share one model; any model not listed becomes
        /// UnknownPRIBEVIOHardware.
        /// </summary>
        public static DeviceType DetermineDeviceType(DeviceInfo.DeviceTypes deviceType)
        {
            switch (deviceType)
            {
                case DeviceInfo.DeviceTypes.GC2: return DeviceType.GC2;
                case DeviceInfo.DeviceTypes.GCQuad:
                case DeviceInfo.DeviceTypes.GCQuadRE: return DeviceType.GCQuad;
                case DeviceInfo.DeviceTypes.GCHawk: return DeviceType.GCHawk;
                case DeviceInfo.DeviceTypes.GC3: return DeviceType.GC3;
                case DeviceInfo.DeviceTypes.LaunchPro: return DeviceType.LaunchPro;
                case DeviceInfo.DeviceTypes.Falcon: return DeviceType.Falcon;
                case DeviceInfo.DeviceTypes.QuadMAX: return DeviceType.QuadMax;
                case DeviceInfo.DeviceTypes.GC3S: return DeviceType.GC3S;
                case DeviceInfo.DeviceTypes.LPi: return DeviceType.LPi;
                default: return DeviceType.UnknownPRIBEVIOHardware;
            }
        }

        /// <summary>
        /// GC3 and PLM units carry a subscription. The name is the device's own; where it does not
        /// tell (a device may report a blank name), the model of the connected device of that name decides.
        /// </summary>
        public static bool IsGC3OrPLM(string deviceName)
        {
            // The match is case-insensitive and by substring, so a name like "gc3s" or "lpi-01"
            // passes here without the device lookup.
            if (NameHas(deviceName, "GC3") || NameHas(deviceName, "PLM") || NameHas(deviceName, "LaunchPro") || NameHas(deviceName, "LPi"))
            {
                return true;
            }

            // A null or unmatched name reaches this lookup, which needs an exact Name match on a
            // device connected through any facade.
            return AllConnectedDevices().Any(device => device.Name == deviceName &&
                (device.DeviceType == DeviceInfo.DeviceTypes.GC3 || device.DeviceType == DeviceInfo.DeviceTypes.GC3S ||
                 device.DeviceType == DeviceInfo.DeviceTypes.LaunchPro || device.DeviceType == DeviceInfo.DeviceTypes.LPi));
        }

        public static bool IsGCQuad(string deviceName)
        {
            // Only the name decides here; a device whose name lacks both parts is not counted,
            // whatever its model.
            return NameHas(deviceName, "Quad") || NameHas(deviceName, "GCQ");
        }

        private static bool NameHas(string name, string part)
        {
            return name != null && name.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal static ScreenAPI.Model ScreenModel(object deviceObject)
        {
            if (deviceObject is GC2Device) return ScreenAPI.Model.GC2;
            // Anything that is not a Device, null included, is drawn as a GC2.
            if (!(deviceObject is Device device)) return ScreenAPI.Model.GC2;
            switch (device.DeviceType)
            {
                case DeviceInfo.DeviceTypes.GCQuad:
                case DeviceInfo.DeviceTypes.GCQuadRE:
                case DeviceInfo.DeviceTypes.QuadMAX: return ScreenAPI.Model.GCQ;
                case DeviceInfo.DeviceTypes.GCHawk: return ScreenAPI.Model.GCH;
                case DeviceInfo.DeviceTypes.Falcon: return ScreenAPI.Model.Falcon;
                case DeviceInfo.DeviceTypes.GC2: return ScreenAPI.Model.GC2;
                // GC3, GC3S, LaunchPro, LPi and every other model take the GC3 screen.
                default: return ScreenAPI.Model.GC3;
            }
        }

        #endregion

        #region Static device settings

        /// <summary>Sends the club mode to every connected device and announces it.</summary>
        public static async Task UpdateClubModeStatusAppToDeviceAsync(StatusData.ClubMode clubMode)
        {
            bool withClub = clubMode == StatusData.ClubMode.BallAndClub;
            // Devices are set one after another; if one throws, the rest are skipped and nothing
            // is announced.
            foreach (var device in AllConnectedDevices())
            {
                await device.SetClubModeAsync(withClub);
            }
            // Only the observable fires here; OnClubModeStatusReceived is left to device reports.
            ClubModeStatusUpdate.OnNext(withClub);
        }

        /// <summary>
        /// The SDK's devices report handedness but take none, so the app's choice is kept by the
        /// facades and used where the device's own report is missing.
        /// </summary>
        public static Task UpdateSetHandednessStatusAsync(StatusData.ShotDirection direction)
        {
            // Only stored; nothing is sent to the devices.
            foreach (var facade in AllFacades())
            {
                facade._appHandedness = direction;
                facade.sdk.AddLog($"App handedness set to {direction}");
            }
            return Task.CompletedTask;
        }

        private static List<SDKFacade> AllFacades()
        {
            lock (Facades)
            {
                // A copy, so callers can iterate without holding the list's lock.
                return new List<SDKFacade>(Facades);
            }
        }

        private static List<Device> AllConnectedDevices()
        {
            // Each facade's set is copied under its own lock; Distinct keeps a device held by two
            // facades from being sent to twice.
            return AllFacades().SelectMany(f =>
            {
                lock (f._lock)
                {
                    return f._connectedDevices.ToList();
                }
            }).Distinct().ToList();
        }

        #endregion

        #region ISDKDataSource

        public PRIBEVIODeviceInfo LeftDevice
        {
            get { lock (_lock) return _leftDevice; }
        }

        public PRIBEVIODeviceInfo RightDevice
        {
            get { lock (_lock) return _rightDevice; }
        }

        public bool IsDeviceRightHanded
        {
            get
            {
                // A device's reported handedness wins; the app's choice applies only while this
                // facade holds no last status.
                StatusData status = LastStatus();
                return status != null
                    ? status.Handedness == StatusData.ShotDirection.RightHanded
                    : _appHandedness == StatusData.ShotDirection.RightHanded;
            }
        }

        public ScreenAPI.Model LastStatusDeviceModel
        {
            get
            {
                lock (_lock)
                {
                    // The last reporter first, then the left slot, then the right; with none,
                    // ScreenModel gives GC2.
                    object device = _lastStatusDevice ?? _leftDevice.DeviceObject ?? _rightDevice.DeviceObject;
                    return ScreenModel(device);
                }
            }
        }

        public IObservable<Unit> OnPreShotLaunchObservable => _preShotLaunch;

        public void SetLeftDevice(PRIBEVIODeviceInfo deviceInfo)
        {
            lock (_lock) _leftDevice = deviceInfo;
        }

        public void SetRightDevice(PRIBEVIODeviceInfo deviceInfo)
        {
            lock (_lock) _rightDevice = deviceInfo;
        }

        public bool HasLeftConnectedDevice()
        {
            // A device held in both slots counts as Dual, not as left or right.
            lock (_lock) return _leftDevice.DeviceObject != null && _leftDevice.DeviceObject != _rightDevice.DeviceObject;
        }

        public bool HasRightConnectedDevice()
        {
            lock (_lock) return _rightDevice.DeviceObject != null && _rightDevice.DeviceObject != _leftDevice.DeviceObject;
        }

        /// <summary>A Dual connection holds the same device in both slots.</summary>
        public bool HasDualConnectedDevice()
        {
            lock (_lock) return _leftDevice.DeviceObject != null && _leftDevice.DeviceObject == _rightDevice.DeviceObject;
        }

        public void SetTrackingMode(TrackingMode trackingMode)
        {
            foreach (var device in ConnectedDevices())
            {
                // Each device is set on its own pool task; the method returns at once and the
                // outcome only reaches the log.
                Task.Run(() => device.SetTrackModeAsync(trackingMode)).ContinueWith(t =>
                    sdk.AddLog($"Tracking mode {trackingMode} on {device.Serial}: {(t.IsFaulted ? t.Exception?.GetBaseException().Message : t.Result.ToString())}"));
            }
        }

        public void SetBallType(BallType ballType)
        {
            var shotProcessing = ShotProcessing();
            // Without a shot processing system the ball type is only logged.
            if (shotProcessing != null) shotProcessing.BallType = ballType;
            sdk.AddLog($"Ball type set to {ballType}");
        }

        /// <summary>Works out the stored shot's flight; the shot comes back once that is done.</summary>
        public IObservable<IShot> SetShotData(IShot shot)
        {
            SetShotVectorPositions(shot);
            // SetFlight has already run when the observable emits the same shot instance.
            return Observable.Return(shot);
        }

        public void SetShotVectorPositions(IShot shot)
        {
            ShotProcessing()?.SetFlight(shot);
        }

        /// <summary>Writes the device layer's log to a file beside the app's data and logs where.</summary>
        public void SendDeviceLogs()
        {
            // The name is stamped to the second, so two calls in one second write the same file
            // and the later one overwrites it.
            string path = Path.Combine(Application.persistentDataPath, $"DeviceLog_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            File.WriteAllLines(path, sdk.Lines);
            Zenlanix.Tools.Logger.Log($"Device log written to {path}");
        }

        #endregion

        #region ISDKController

        public async Task<List<Device>> SearchForDevices()
        {
            try
            {
                // One DeviceAPI is kept for all searches; if making it throws, it stays null and
                // the next search tries again.
                if (_deviceApi == null)
                {
                    _deviceApi = new DeviceAPI();
                }
                return await _deviceApi.GetDevicesAsync();
            }
            catch (Exception e)
            {
                sdk.AddLog($"Device search failed: {e.GetBaseException().Message}");
                // A failed search looks like a search that found nothing; only the log tells them
                // apart.
                return new List<Device>();
            }
        }

        /// <summary>No GC2 transport is part of the SDK here, so the GC2 search finds none.</summary>
        public Task<List<GC2Device>> SearchForDevicesGC2()
        {
            return Task.FromResult(new List<GC2Device>());
        }

        public async Task<(bool success, PRIBEVIODeviceInfo status)> ConnectDevice(PRIBEVIODeviceInfo deviceInfo)
        {
            // GC2 devices and empty slots fail here without any connect attempt.
            if (!(deviceInfo.DeviceObject is Device device))
            {
                return (false, deviceInfo);
            }

            bool connected = await device.ConnectAsync();
            sdk.AddLog($"Connect {device.Serial}: {connected}");
            if (!connected)
            {
                return (false, deviceInfo);
            }

            // Serial and model are filled in only after a successful connect.
            deviceInfo.DeviceSerial = device.Serial;
            deviceInfo.PRIBEVIODeviceType = DetermineDeviceType(device.DeviceType);
            lock (_lock)
            {
                // Add is false for a device this facade already holds, so handlers are never
                // attached twice and each report is handled once.
                if (_connectedDevices.Add(device))
                {
                    device.OnBallLaunch += HandleOnBallLaunch;
                    device.OnSpinData += HandleOnSpinData;
                    device.OnClubData += HandleOnClubData;
                    device.OnStatusData += HandleOnStatusData;
                    device.OnDeviceAssertData += HandleOnDeviceAssertData;
                    device.OnDisconnect += HandleOnDisconnect;
                }
            }

            // The hit zone is read before OnDeviceConnected fires; a failed read is logged and
            // does not fail the connect.
            await ReadHitZoneAsync(device);
            RaiseConnected(deviceInfo);
            return (true, deviceInfo);
        }

        public bool ConnectDeviceGC2(PRIBEVIODeviceInfo deviceInfo)
        {
            if (!(deviceInfo.DeviceObject is GC2Device gc2) || !gc2.Connect())
            {
                return false;
            }

            lock (_lock)
            {
                if (_connectedGC2Devices.Add(gc2))
                {
                    // Only disconnects are hooked for a GC2; its shots do not come through this
                    // facade.
                    gc2.OnDisconnect += HandleOnDisconnect;
                }
            }
            RaiseConnected(deviceInfo);
            return true;
        }

        public void DisconnectDevice(PRIBEVIODeviceInfo deviceInfo)
        {
            if (deviceInfo.DeviceObject is Device device)
            {
                device.Disconnect();
                // Release tolerates a device that HandleOnDisconnect has already released, since
                // Remove then returns false.
                Release(device);
            }
        }

        public void DisconnectDeviceGC2(PRIBEVIODeviceInfo deviceInfo)
        {
            if (deviceInfo.DeviceObject is GC2Device gc2)
            {
                gc2.Disconnect();
                Release(gc2);
            }
        }

        #endregion

        #region Device reports

        public void HandleOnBallLaunch(object sender, BallLaunchArgs args)
        {
            sdk.AddLog($"Ball launch {args.Data}");
            // Listeners get the pre-shot signal and an empty ProjectileData before the launch is
            // processed.
            _preShotLaunch.OnNext(Unit.Default);
            OnScreenImpactCalculated?.Invoke(new ProjectileData());
            // A launch from a device that is not connected here (the development toolbar's) is a simulation.
            bool simulated;
            lock (_lock) simulated = !(sender is Device device && _connectedDevices.Contains(device));
            ShotProcessing()?.ProcessBallLaunch(args.Data, simulated);
        }

        public void HandleOnSpinData(object sender, SpinDataArgs args)
        {
            ShotProcessing()?.ProcessSpin(args.Data);
        }

        public void HandleOnClubData(object sender, ClubDataArgs args)
        {
            ShotProcessing()?.ProcessClub(args.Data);
        }

        private void HandleOnStatusData(object sender, StatusDataArgs args)
        {
            StatusData status = args.Data;
            bool withClub = status.BallClubMode == StatusData.ClubMode.BallAndClub;
            bool clubModeChanged;
            lock (_lock)
            {
                // Status and last reporter change together under the lock, so LastStatus never
                // pairs one device with another's report.
                _lastStatus[sender] = status;
                _lastStatusDevice = sender;
                // The mode is compared across all devices of this facade, so two devices in
                // different modes announce on each alternate report.
                clubModeChanged = _lastClubMode != withClub;
                _lastClubMode = withClub;
            }

            // Events are raised after the lock is left, so subscriber code never runs while _lock
            // is held.
            OnStatusDataRecieved?.Invoke(sender, status);
            // The club mode is announced when a device reports a change of it.
            if (clubModeChanged)
            {
                OnClubModeStatusReceived?.Invoke(withClub);
                ClubModeStatusUpdate.OnNext(withClub);
            }
        }

        private void HandleOnDeviceAssertData(object sender, DeviceAssertDataArgs args)
        {
            OnHandleOnDeviceAssertData?.Invoke(args);
        }

        private void HandleOnDisconnect(object sender, EventArgs args)
        {
            sdk.AddLog($"Disconnected {sender}");
            // Released before the events fire, so the count they carry already excludes the
            // sender.
            Release(sender);
            OnDeviceDisconnected?.Invoke(sender, args);
            OnDeviceConnectionEvent?.Invoke(ConnectedCount());
        }

        #endregion

        /// <summary>The last status a device of this facade reported, or null.</summary>
        internal StatusData LastStatus(object device = null)
        {
            lock (_lock)
            {
                // Without an argument this is the most recent reporter's status.
                object key = device ?? _lastStatusDevice;
                return key != null && _lastStatus.TryGetValue(key, out var status) ? status : null;
            }
        }

        internal static StatusData LastStatusOf(object device)
        {
            // Facades are asked in creation order; the first one holding a status for the device
            // answers.
            return AllFacades().Select(f => f.LastStatus(device)).FirstOrDefault(s => s != null);
        }

        private async Task ReadHitZoneAsync(Device device)
        {
            try
            {
                HitZoneData hitZone = await device.GetHitZoneDataAsync();
                if (hitZone == null) return;
                // The device object is the key the hit zone is stored under.
                CoreServiceLocator.Instance?.HitZoneDataProcessor?.SetHitZoneData(device, hitZone);
                OnHitZoneDataRecieved?.Invoke(hitZone.BallOnlyZoneDimensions);
            }
            catch (Exception e)
            {
                sdk.AddLog($"Hit zone of {device.Serial} not read: {e.GetBaseException().Message}");
            }
        }

        private void RaiseConnected(PRIBEVIODeviceInfo deviceInfo)
        {
            OnDeviceConnected?.Invoke(deviceInfo);
            OnDeviceConnectionEvent?.Invoke(ConnectedCount());
        }

        private void Release(object deviceObject)
        {
            lock (_lock)
            {
                // Handlers are unhooked only for a device this facade holds, matching the single
                // attach on connect.
                if (deviceObject is Device device && _connectedDevices.Remove(device))
                {
                    device.OnBallLaunch -= HandleOnBallLaunch;
                    device.OnSpinData -= HandleOnSpinData;
                    device.OnClubData -= HandleOnClubData;
                    device.OnStatusData -= HandleOnStatusData;
                    device.OnDeviceAssertData -= HandleOnDeviceAssertData;
                    device.OnDisconnect -= HandleOnDisconnect;
                }
                else if (deviceObject is GC2Device gc2 && _connectedGC2Devices.Remove(gc2))
                {
                    gc2.OnDisconnect -= HandleOnDisconnect;
                }
                if (deviceObject != null)
                {
                    _lastStatus.Remove(deviceObject);
                }
                // Losing the last reporter resets the club mode so the next report is announced,
                // and LastStatus() returns null until another device reports.
                if (ReferenceEquals(_lastStatusDevice, deviceObject))
                {
                    _lastStatusDevice = null;
                    _lastClubMode = null;
                }
            }
        }

        private List<Device> ConnectedDevices()
        {
            lock (_lock) return _connectedDevices.ToList();
        }

        private int ConnectedCount()
        {
            // Counts this facade's devices only, though OnDeviceConnectionEvent is static and
            // shared.
            lock (_lock) return _connectedDevices.Count + _connectedGC2Devices.Count;
        }

        private static ShotProcessingSystem ShotProcessing()
        {
            // Null when the locator or its system is missing; every caller here checks for it.
            return CoreServiceLocator.Instance?.ShotProcessingSystem;
        }
    }
}
