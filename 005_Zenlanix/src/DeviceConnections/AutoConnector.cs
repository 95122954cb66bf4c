/*
 * Restores and keeps device connections by itself. AutoConnector turns the saved Left, Right and
 * Dual descriptions into AutoConnectTarget objects and drives them in a loop: once a second it
 * scans for devices and hands the result to every target that still wants to try. Each target
 * filters the scan by serial, attempts connections through the shared connector, counts failures
 * and takes its slot out of auto-connect mode on success or when its attempt limit is reached. A
 * run counter lets a newer AutoConnectAsync call make an older one return false, which is how an
 * interrupted connection restarts auto-connect with one long-lived target.
 */
using Zenlanix.EventSystem;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeviceConnections
{
    public class AutoConnector : IAutoConnector
    {
        /// <summary>
        /// Targets of the current run. Each run switches the previous ones off and then replaces
        /// the list. The list is cleared when the loop ends, and CancelAutoConnectAsync walks it by
        /// slot type.
        /// </summary>
        private List<AutoConnectTarget> _connectionTargets;
        private Zenlanix.SDK.SDKFacade _sdkFacade;
        private readonly IDeviceAutoConnectSaverDeviceInfo _deviceAutoConnectSaver;
        private Zenlanix.SDK.IDeviceConnectionHandler _connectionHandler;

        private ISlotManager _slotManager;

        public IDeviceConnector Connector { get; private set; }

        /// <summary>
        /// Snapshot of the saver's only-device setting, taken at construction. While it is true,
        /// the first scan that finds exactly one device adds a target for that device, and the flag
        /// is then set false, so this happens at most once per instance.
        /// </summary>
        private bool _oneTimeCheckOfAutoConnectOnly;

        private bool _isTryingToAutoConnect;
        private bool _isQuitting;
        /// <summary>
        /// Set when a scan returns exactly one device; nothing shown sets it back to false.
        /// </summary>
        private bool _onlyFoundOneDevice = false;
        /// <summary>
        /// Each AutoConnectAsync call increments this and keeps its own copy. At every await
        /// checkpoint a run whose copy no longer matches returns false, so only the latest run
        /// keeps going.
        /// </summary>
        private int _autoConnectRunId;

        public bool IsAutoConnectOnForOnlyUSBDevice => GetIsAutoConnectOnForOnlyUSBDevice();

        public AutoConnector(IDeviceConnector connector, IDeviceAutoConnectSaverDeviceInfo deviceAutoConnectSaver,
            ISlotManager slotManager, Zenlanix.SDK.IDeviceConnectionHandler connectionHandler)
        {
            Connector = connector;
            _deviceAutoConnectSaver = deviceAutoConnectSaver;
            _slotManager = slotManager;
            _connectionHandler = connectionHandler;

            // Runs last, because it subscribes handlers that use the connection handler and reads
            // the saver through the fields set above.
            Initialize();
        }

        public bool HasSavedAutoConnectDevice(ConnectionType ConnectionType)
        {
            return _deviceAutoConnectSaver.HasSavedDevice(ConnectionType);
        }

        public void TurnOnAutoConnectForOnlyDevice(bool isOn)
        {
            _deviceAutoConnectSaver.TurnOnAutoConnectForOnlyDevice(isOn);
        }

        /// <summary>
        /// FormatAutoConnect runs before the save so that conflicting entries for other slot types
        /// are removed. The caller's description is marked ThisIsMyDevice before the saver stores
        /// it.
        /// </summary>
        public void SaveForAutoConnect(SlotDescription description, ConnectionType connectionType)
        {
            string serial = description.SerialNumber;

            FormatAutoConnect(serial, connectionType);

            Zenlanix.Tools.Logger.Log($"SaveForAutoConnect {connectionType.ToString()} {description.SerialNumber}");

            description.ThisIsMyDevice = true;
            _deviceAutoConnectSaver.SaveDevice(description, connectionType);
        }

        public void DeleteFromAutoConnect(ConnectionType connectionType)
        {
            Zenlanix.Tools.Logger.Log($"DeleteFromAutoConnect {connectionType.ToString()}");
            _deviceAutoConnectSaver.RemoveDevice(connectionType);
        }

        public string GetSavedAutoConnectDeviceSerial(ConnectionType ConnectionType)
        {
            SlotDescription desc = _deviceAutoConnectSaver.GetSavedDevice(ConnectionType);
            if (desc != null)
            {
                return desc.SerialNumber;
            }

            return null;
        }

        /// <summary>
        /// Switches off only the targets of the given type, one after another. It does not clear
        /// the list or change the run id; a running loop sees ShouldKeepTrying false for them and
        /// ends once no target is still trying. The false event is raised even when nothing matched
        /// or no run exists.
        /// </summary>
        public async Task CancelAutoConnectAsync(ConnectionType ConnectionType)
        {
            if (_connectionTargets != null)
            {
                for (int i = 0; i < _connectionTargets.Count; i++)
                {
                    if (_connectionTargets[i].SlotType == ConnectionType)
                    {
                        await _connectionTargets[i].AutoConnectModeOffAsync();
                    }
                }
            }

            EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(false);
        }

        /// <summary>
        /// Builds up to three targets from saved devices, raising the auto-connect event once per
        /// saved type. Dual targets drive the Right slot. If both Right and Dual are saved,
        /// otherTarget ends up holding the Dual target, but both are in targetList.
        /// </summary>
        public async Task<bool> AutoConnectOnStartAsync()
        {
            AutoConnectTarget androidTarget = null;
            AutoConnectTarget otherTarget = null;

            List<AutoConnectTarget> targetList = new List<AutoConnectTarget>();

            if (HasSavedAutoConnectDevice(ConnectionType.Left))
            {
                Logger("AutoConnector - HasSavedAutoConnectDevice - Left");
                EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(true);
                androidTarget = new AutoConnectTarget(_deviceAutoConnectSaver.GetSavedDevice(ConnectionType.Left),
                             _slotManager.Left, ConnectionType.Left, Connector);
                targetList.Add(androidTarget);
            }

            if (HasSavedAutoConnectDevice(ConnectionType.Right))
            {
                Logger("AutoConnector - HasSavedAutoConnectDevice - Right");
                EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(true);
                otherTarget = new AutoConnectTarget(_deviceAutoConnectSaver.GetSavedDevice(ConnectionType.Right),
                             _slotManager.Right, ConnectionType.Right, Connector);
                targetList.Add(otherTarget);
            }

            if (HasSavedAutoConnectDevice(ConnectionType.Dual))
            {
                Logger("AutoConnector - HasSavedAutoConnectDevice - Dual");
                EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(true);
                otherTarget = new AutoConnectTarget(_deviceAutoConnectSaver.GetSavedDevice(ConnectionType.Dual),
                             _slotManager.Right, ConnectionType.Dual, Connector);
                targetList.Add(otherTarget);
            }

            // With nothing saved and the one-device check off, it returns false without scanning.
            // If the check is on, an empty list still starts a run: a scan with one device adds a
            // target, while a scan with zero or several devices leaves nothing trying, and the run
            // ends after that scan returning true.
            if (androidTarget == null && otherTarget == null && !_oneTimeCheckOfAutoConnectOnly)
            {
                return false;
            }

            return await AutoConnectAsync(targetList).ConfigureAwait(false);
        }

        public bool GetIsTryingToAutoConnect()
        {
            return _isTryingToAutoConnect;
        }

        public bool GetOnlyFoundOneDevice()
        {
            return _onlyFoundOneDevice;
        }

        private bool GetIsAutoConnectOnForOnlyUSBDevice()
        {
            return _deviceAutoConnectSaver.GetAutoConnectForOnlyDevice();
        }

        private void Initialize()
        {
            // The facade is kept for Logger, which dereferences it on every log call.
            _sdkFacade = CoreServiceLocator.Instance.SDKDataSource as Zenlanix.SDK.SDKFacade;

            EventManager.Instance.GetEvent<OnQuitGameEvent>().simpleEvent += SetQuitState;

            // listen for disconnections so we can send them into auto connect mode
            _connectionHandler.OnDeviceConnectionInterrupted += OnConnectionInterruptedAsync;

            // Read once here; later changes to the saver setting do not affect this instance.
            _oneTimeCheckOfAutoConnectOnly = GetIsAutoConnectOnForOnlyUSBDevice();
            Logger($"AutoConnector - oneTimeCheckOfAutoConnectOnly - {_oneTimeCheckOfAutoConnectOnly}");
        }

        private void SetQuitState()
        {
            _isQuitting = true;
        }

        /// <summary>
        /// The handler only enqueues work, so the body runs later through UnityMainThreadDispatcher
        /// rather than on the caller's thread. Starting a new run through AutoConnectAsync
        /// supersedes any run already in progress.
        /// </summary>
        private async void OnConnectionInterruptedAsync(PRIBEVIODeviceInfo info, ConnectionType slotType)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {
                // Disconnections caused by quitting must not start a new auto-connect run.
                if (_isQuitting) { return; }

                EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(false);

                var desc = new SlotDescription(false, slotType, info);
                IDeviceSlot slot = null;
                // Dual maps to the Right slot, as in AutoConnectOnStartAsync. A value outside
                // these three leaves slot null.
                switch (slotType)
                {
                    case ConnectionType.Dual:
                        slot = _slotManager.Right;
                        break;
                    case ConnectionType.Left:
                        slot = _slotManager.Left;
                        break;
                    case ConnectionType.Right:
                        slot = _slotManager.Right;
                        break;
                }

                // Interrupted devices get 90 attempts instead of the default 3. Each empty or
                // failed scan counts as one, so the target keeps trying for roughly 90 loop turns
                // of about a second each plus scan time.
                AutoConnectTarget target = new AutoConnectTarget(desc, slot, slotType, Connector, 90);
                await AutoConnectAsync(new List<AutoConnectTarget> { target }).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Keeps saved entries from conflicting. Dual removes Left and Right. Left or Right removes
        /// Dual, and removes the opposite side only when that side holds the same serial. Example:
        /// Right saved as "A"; saving "A" as Left deletes Right, while saving "B" as Left keeps it.
        /// </summary>
        private void FormatAutoConnect(string deviceSerial, ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case ConnectionType.Dual:
                    DeleteFromAutoConnect(ConnectionType.Left);
                    DeleteFromAutoConnect(ConnectionType.Right);
                    break;
                case ConnectionType.Left:
                    DeleteFromAutoConnect(ConnectionType.Dual);
                    string savedDeviceSerial = GetSavedAutoConnectDeviceSerial(ConnectionType.Right);
                    // The null check means a side with nothing saved is never treated as matching.
                    if (savedDeviceSerial != null && savedDeviceSerial == deviceSerial)
                    {
                        DeleteFromAutoConnect(ConnectionType.Right);
                    }
                    break;
                case ConnectionType.Right:
                    DeleteFromAutoConnect(ConnectionType.Dual);
                    string savedDeviceSerialLeft = GetSavedAutoConnectDeviceSerial(ConnectionType.Left);
                    if (savedDeviceSerialLeft != null && savedDeviceSerialLeft == deviceSerial)
                    {
                        DeleteFromAutoConnect(ConnectionType.Left);
                    }
                    break;
            }
        }

        private void Logger(string log)
        {
            _sdkFacade.sdk.AddLog(log);
        }

        /// <summary>
        /// Returns true only when this run ends because no target is still trying, and false
        /// whenever a newer run has taken over.
        /// </summary>
        private async Task<bool> AutoConnectAsync(List<AutoConnectTarget> targets)
        {
            _isTryingToAutoConnect = true;
            int runId = ++_autoConnectRunId;

            // Awaiting each shutdown can yield, so another call may start a newer run here; the
            // check below catches that before this run replaces the list.
            if (_connectionTargets != null && _connectionTargets.Count > 0)
            {
                for (int i = 0; i < _connectionTargets.Count; i++)
                {
                    await _connectionTargets[i].AutoConnectModeOffAsync();
                }
            }

            if (runId != _autoConnectRunId) { return false; }

            // Copied so that adding the solo-device target later does not change the caller's
            // list.
            _connectionTargets = new List<AutoConnectTarget>(targets);

            List<PRIBEVIODeviceInfo> deviceList = null;

            for (int i = 0; i < _connectionTargets.Count; i++)
            {
                _connectionTargets[i].AutoConnectModeOn();
            }

            bool isContinually = true;

            while (isContinually)
            {
                // The pause comes before every scan, including the first, so a run always waits a
                // second before searching.
                await Task.Delay(1000);
                if (runId != _autoConnectRunId) { return false; }

                // Task.Run moves the scan off the calling context; the run id is checked again
                // because the scan can take a while.
                deviceList = await Task.Run(async () =>
                {
                    Logger("AutoConnector - scanning...");
                    return await Connector.SearchForDevicesAsync().ConfigureAwait(false);
                });
                if (runId != _autoConnectRunId) { return false; }

                if (deviceList.Count == 1)
                {
                    _onlyFoundOneDevice = true;
                }

                Logger($"AutoConnector - results - hasOnlyOneUSB = {_onlyFoundOneDevice}, deviceList.Count = {deviceList.Count}");

                if (deviceList.Count > 0)
                {
                    // Diagnostic only: it logs the hardware connection type of the first found
                    // device.
                    Logger($"AutoConnector - hasOnlyOneUSB ServiceLocator = {ServiceLocator.Instance.DeviceConnectionHandler.GetDeviceHardwareConnectionType(deviceList[0].DeviceObject)}");
                }

                // Solo-device handling: targets whose serial differs from the lone device are
                // switched off, and a new target is created only if neither slot is already
                // auto-connecting.
                if (_oneTimeCheckOfAutoConnectOnly)
                {
                    if (_onlyFoundOneDevice)
                    {
                        Logger("AutoConnector - adding solo device target");
                        EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(true);
                        _oneTimeCheckOfAutoConnectOnly = false;
                        for (int i = 0; i < _connectionTargets.Count; i++)
                        {
                            var connectionTarget = _connectionTargets[i];

                            if (connectionTarget.SerialNumber != deviceList[0].DeviceSerial)
                            {
                                await connectionTarget.AutoConnectModeOffAsync();
                                if (runId != _autoConnectRunId) { return false; }
                            }
                        }

                        // Example: if a saved Right target matches the lone device's serial, it
                        // stays on and its slot is still auto-connecting, so no duplicate target
                        // is added.
                        if (!_slotManager.Left.IsAutoConnecting && !_slotManager.Right.IsAutoConnecting)
                        {
                            Logger("AutoConnector - starting usb auto with right slot");
                            ConnectionType newConnectionType = ConnectionType.Right;

                            // The solo device goes into the Right slot as Right, or as Dual for
                            // the two launch monitor device types.
                            switch (deviceList[0].PRIBEVIODeviceType)
                            {
                                case Zenlanix.SDK.SDKDataModel.DeviceType.LaunchMonitor:
                                case Zenlanix.SDK.SDKDataModel.DeviceType.LaunchMonitorGo:
                                    newConnectionType = ConnectionType.Dual;
                                    break;
                            }

                            AutoConnectTarget newTarget = new AutoConnectTarget(new SlotDescription(false, newConnectionType, deviceList[0]),
                                               _slotManager.Right, newConnectionType, Connector);

                            _connectionTargets.Add(newTarget);

                            // Switched on immediately, so its ShouldKeepTrying is true and it
                            // takes part in this same loop turn.
                            newTarget.AutoConnectModeOn();
                        }
                    }
                }

                Logger($"AutoConnector - targets count = {_connectionTargets.Count}");

                // Only targets still trying receive the scan. Their attempts run concurrently and
                // the loop waits for all of them before checking the run id.
                List<Task> tasks = new List<Task>();

                _connectionTargets.ForEach(target =>
                {
                    if (target.ShouldKeepTrying)
                    {
                        tasks.Add(target.AutoConnectionTaskAsync(deviceList));
                    }
                });

                await Task.WhenAll(tasks);
                if (runId != _autoConnectRunId) { return false; }

                // The loop keeps going while any target is still trying; an empty list ends it.
                bool stillWorking = false;
                for (int i = 0; i < _connectionTargets.Count; i++)
                {
                    stillWorking = stillWorking || _connectionTargets[i].ShouldKeepTrying;
                }

                isContinually = stillWorking;
            }

            // Final cleanup for any slot still marked as auto-connecting, such as targets switched
            // off by CancelAutoConnectAsync mid-run.
            for (int i = 0; i < _connectionTargets.Count; i++)
            {
                AutoConnectTarget target = _connectionTargets[i];

                if (target.Slot.IsAutoConnecting)
                {
                    target.Slot.EndAutoConnecting();
                }
            }

            // Clearing the list also empties what CancelAutoConnectAsync walks once the run has
            // ended.
            _connectionTargets.Clear();
            _isTryingToAutoConnect = false;

            EventManager.Instance.GetEvent<OnAutoConnectEvent>().InvokeBool(false);


            return true;
        }
    }

    /// <summary>
    /// Holds one saved description, the slot it drives and an attempt budget. Its state is shared
    /// with AutoConnector through ShouldKeepTrying, which decides whether the next scan is passed
    /// to it.
    /// </summary>
    public class AutoConnectTarget
    {
        /// <summary>
        /// Devices of this connection type match when the saved serial contains their serial,
        /// rather than equals it.
        /// </summary>
        private const PRIBEVIO.ConnectionType PartialSerialConnectionType = (PRIBEVIO.ConnectionType)3;

        public ConnectionType SlotType
        {
            get { return _slotConnectionType; }
            private set { _slotConnectionType = value; }
        }

        public IDeviceSlot Slot
        {
            get { return _deviceSlot; }
            private set { _deviceSlot = value; }
        }

        public bool ShouldKeepTrying
        {
            get { return _shouldKeepTrying; }
            private set { _shouldKeepTrying = value; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            private set { _serialNumber = value; }
        }

        private SlotDescription _slotDescription;

        private ConnectionType _slotConnectionType;
        /// <summary>
        /// The connection attempt in flight. AutoConnectModeOffAsync waits for it so the slot is
        /// not ended in the middle of an attempt.
        /// </summary>
        private Task<(bool, PRIBEVIODeviceInfo)> _connectionTask;

        private IDeviceConnector _deviceConnector;
        private IDeviceSlot _deviceSlot;

        private bool _shouldKeepTrying;
        /// <summary>
        /// Set by OnDisableAutoConnect and checked only at the start of the next
        /// AutoConnectionTaskAsync call.
        /// </summary>
        private bool _disableAutoconnect = false;

        private int _attempts = 0;
        private int _maxAttempts;

        private string _serialNumber;


        public AutoConnectTarget(SlotDescription slotDescription, IDeviceSlot deviceSlot, ConnectionType slotConnectionType, IDeviceConnector deviceConnector, int maxAttempts = 3)
        {
            // Throws ArgumentNullException before the serial is read from the description.
            _slotDescription = slotDescription ?? throw new System.ArgumentNullException("slot description", "slot description == null");

            _deviceConnector = deviceConnector;

            _serialNumber = slotDescription.SerialNumber;

            _deviceSlot = deviceSlot;
            _slotConnectionType = slotConnectionType;

            _maxAttempts = maxAttempts;
        }

        /// <summary>
        /// Resets the disable flag and keep-trying state but not the attempt count, so a target
        /// switched back on keeps its earlier failures.
        /// </summary>
        public void AutoConnectModeOn()
        {
            _disableAutoconnect = false;
            _shouldKeepTrying = true;

            _deviceSlot.StartAutoConnecting(_slotDescription);
        }

        /// <summary>
        /// Removes the disable subscription and stops further tries, waits for any attempt in
        /// flight, then ends the slot's auto-connecting if it is still on. It is called from
        /// success, exhaustion, disable and external cancellation paths.
        /// </summary>
        public async Task AutoConnectModeOffAsync()
        {
            EventManager.Instance.GetEvent<OnDisableAutoConnect>().simpleEvent -= DisableAutoconnect;

            _shouldKeepTrying = false;

            if (_connectionTask != null && !_connectionTask.IsCompleted)
            {
                // while trying to auto connect
                Zenlanix.Tools.Logger.Log($"CancelAutoConnect - left isAutoConnecting");
                var completionSource = new TaskCompletionSource<object>();
                System.EventHandler<bool> listener = null;
                // The listener removes itself the first time the slot reports auto-connecting as
                // false.
                listener = (object sender, bool value) =>
                {
                    if (!value)
                    {
                        Zenlanix.Tools.Logger.Log(1, "CancelAutoConnect - left just stopped", false, Zenlanix.Tools.Logger.LogPrefixEnum.None);
                        _deviceSlot.AutoConnectionChange -= listener;
                        completionSource.SetResult(new object());
                    }
                };

                _deviceSlot.AutoConnectionChange += listener;
                // Waits on the attempt itself; its result is not used here.
                await _connectionTask;
            }

            _connectionTask = null;

            if (_deviceSlot.IsAutoConnecting)
            {
                _deviceSlot.EndAutoConnecting();
            }
        }

        /// <summary>
        /// Handles one scan result for this target. It returns true only when a connection attempt
        /// succeeds, and every path without a successful attempt returns false.
        /// </summary>
        public async Task<bool> AutoConnectionTaskAsync(List<PRIBEVIODeviceInfo> deviceList)
        {
            Logger("Target - AutoConnectionTask - start");

            // Subscribing here lets OnDisableAutoConnect stop this target at its next call;
            // AutoConnectModeOffAsync removes the subscription.
            EventManager.Instance.GetEvent<OnDisableAutoConnect>().simpleEvent += DisableAutoconnect;

            if (_disableAutoconnect)
            {
                Logger("Target - AutoconnectDisabled");
                await AutoConnectModeOffAsync();
                return false;
            }

            // Serial filter: devices of the partial-serial type use containment, and every other
            // device uses an exact serial match.
            var devices = deviceList.Where(info =>
            {
                PRIBEVIO.Device device = info.DeviceObject as PRIBEVIO.Device;
                if (device != null)
                {
                    // For devices of this connection type the target matches when its saved serial
                    // contains the device's serial, rather than equals it. Every other device, and
                    // any info whose object is not an PRIBEVIO.Device, needs an exact serial match.
                    if (device.ConnectionType == PartialSerialConnectionType)
                    {
                        return _serialNumber.Contains(device.Serial);
                    }
                    return info.DeviceSerial == _serialNumber;
                }
                return info.DeviceSerial == _serialNumber;
            }).ToList();

            Logger($"Target - AutoConnectionTask - >>{_serialNumber}<< checking for matching serial and type - attempt #{_attempts} deviceAmount {devices.Count} {_slotDescription.ConnectionType}");

            if (devices.Count() > 0)
            {
                if (devices.Count > 1)
                {
                    // OrderByDescending on a bool puts devices whose connection type equals the
                    // saved description's type first, keeping scan order within each group.
                    devices = devices.OrderByDescending(info =>
                    {
                        PRIBEVIO.Device device = info.DeviceObject as PRIBEVIO.Device;
                        return device != null && device.ConnectionType == _slotDescription.ConnectionType;
                    }).ToList();
                    devices.ForEach(info =>
                    {
                        PRIBEVIO.Device device = info.DeviceObject as PRIBEVIO.Device;
                        if (device != null)
                        {
                            Logger($"Target - AutoConnectionTask #{_attempts}- >>{device.ConnectionType}");
                        }
                    });
                }

                bool hasLeftSuccessed = false;

                // Devices are tried in order, and the first success switches the target off and
                // returns. Each failure counts as an attempt. Reaching the limit switches the
                // target off, but the remaining matches in this call are still tried.
                for (int i = 0; i < devices.Count; i++)
                {
                    PRIBEVIODeviceInfo device = devices[i];

                    Logger($"Target - AutoConnectionTask #{_attempts}- connecting to {device.DeviceSerial}");
                    _connectionTask = _deviceConnector.AttemptDeviceConnectionAsync(device, _slotConnectionType);

                    // Item1 is the success flag of the attempt.
                    hasLeftSuccessed = (await _connectionTask).Item1;

                    if (hasLeftSuccessed)
                    {
                        await AutoConnectModeOffAsync();
                        return hasLeftSuccessed;
                    }

                    _attempts++;
                    // Example with the default of 3: after the third failure, attempts is 3,
                    // ShouldKeepTrying becomes false and the loop stops passing scans to this
                    // target.
                    _shouldKeepTrying = _attempts < _maxAttempts;

                    if (_attempts >= _maxAttempts)
                    {
                        await AutoConnectModeOffAsync();
                    }
                }

                Logger($"Target - AutoConnectionTask #{_attempts}- result {hasLeftSuccessed}");
                return hasLeftSuccessed;
            }
            else
            {
                // A scan with no matching device counts as a failed attempt, under the same limit
                // as failed connections.
                Logger($"Target - AutoConnectionTask #{_attempts} - fail - no devices matching serial or type found out of {deviceList.Count}");
                _attempts++;
                _shouldKeepTrying = _attempts < _maxAttempts;

                if (_attempts >= _maxAttempts)
                {
                    await AutoConnectModeOffAsync();
                }
                return false;
            }
        }

        /// <summary>
        /// Looks up the facade on every call instead of caching it.
        /// </summary>
        private void Logger(string log)
        {
            (CoreServiceLocator.Instance.SDKDataSource as Zenlanix.SDK.SDKFacade).sdk.AddLog(log);
        }

        /// <summary>
        /// Only sets the flag; the target is switched off on its next AutoConnectionTaskAsync call.
        /// </summary>
        private void DisableAutoconnect()
        {
            _disableAutoconnect = true;
        }
    }
}
