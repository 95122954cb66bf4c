/*
 * Connects, disconnects and finds devices for the left, right and dual slots kept in the SDK data
 * source. AttemptDeviceConnection frees the target slot, runs the SDK connect call on a worker
 * thread and, on success, writes the device into its slot or slots and records a reconnect job;
 * AttemptDeviceDisconnection clears the slots again. Two serial collections link these paths to
 * the device events. Serials being connected are hidden from search results. Serials disconnected
 * on request make the next disconnect event skip the interruption callback. SearchForDevices lets
 * concurrent callers share one running search per SDK family and filters the merged results
 * against connecting and connected devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIBEVIO;
using UnityEngine;
using Device = PRIBEVIO.Device;

namespace Zenlanix.SDK
{
    public class DeviceConnectionHandler : IDeviceConnectionHandler
    {
        private ISDKDataSource _sdkDataSource;
        private ISDKController _sdkController;

        private IDeviceEvents _deviceEvents;

        /// <summary>
        /// Raised after a disconnected device's slot is cleared. The info keeps only the device
        /// type, with object and serial set to null, and comes with the slot the device held.
        /// </summary>
        public Action<SDKDataModel.PRIBEVIODeviceInfo, SDKDataModel.ConnectionType> OnDeviceDisconnected { get; set; }
        /// <summary>
        /// Raised after OnDeviceDisconnected only when the disconnect was not requested through
        /// AttemptDeviceDisconnection. Unlike OnDeviceDisconnected, its info keeps the device
        /// object and serial.
        /// </summary>
        public Action<SDKDataModel.PRIBEVIODeviceInfo, SDKDataModel.ConnectionType> OnDeviceConnectionInterrupted { get; set; }

        /// <summary>
        /// Per-serial record created by MarkConnectedDevice. reconnectJobId changes on every later
        /// connect of that serial and on CancelDevicesAutoReconnection, so an id read earlier stops
        /// matching.
        /// </summary>
        public class DeviceConectJob
        {
            public string deviceSerial;
            public SDKDataModel.ConnectionType ConnectionType;
            public int reconnectJobId;
        }

        private bool _cancelledReconnectionJob;

        /// <summary>
        /// Keyed by exact serial with one job per serial. The stored ConnectionType stays the slot
        /// of that serial's first successful connect.
        /// </summary>
        private SortedList<string, DeviceConectJob> _lastDeviceConnectionType = new SortedList<string, DeviceConectJob>();

        /// <summary>
        /// Serials whose next disconnect was requested here. Matching is by substring, so an entry
        /// matches any incoming serial that contains it. The next connect or disconnect event for
        /// that device consumes the entry.
        /// </summary>
        private List<string> _devicesDisconnectedByUser = new List<string>();

        /// <summary>
        /// Serials with a connect call in progress. CondenseSearchLists leaves them out of search
        /// results until the finally block of AttemptDeviceConnection removes them.
        /// </summary>
        private HashSet<string> _connectingDevices = new HashSet<string>();

        /// <summary>
        /// Running searches shared by concurrent SearchForDevices calls. They are read and replaced
        /// only under _lock.
        /// </summary>
        private Task<List<Device>> _runningTaskDevices;
        private Task<List<Zenlanix.SDK.GC2.GC2Device>> _runningTaskGC2Devices;

        private readonly object _lock = new object();

        public DeviceConnectionHandler(ISDKDataSource sdkDataSource, ISDKController sdkController, IDeviceEvents deviceEvents)
        {
            _sdkDataSource = sdkDataSource;
            _sdkController = sdkController;
            _deviceEvents = deviceEvents;
            // Both handlers update the same serial lists and slots that the connect and disconnect
            // methods use.
            _deviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
            _deviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
        }

        /// <summary>
        /// Returns whether the connect succeeded and the device info to use afterwards. It rejects
        /// a device already in the slot, disconnects whatever holds the slot, marks the serial as
        /// connecting and calls the SDK off the calling thread. Its finally then unmarks the serial
        /// and, on success, stores the device and records its job. Any exception is logged and
        /// yields false.
        /// </summary>
        public async Task<(bool, SDKDataModel.PRIBEVIODeviceInfo)> AttemptDeviceConnection(
            SDKDataModel.PRIBEVIODeviceInfo pribevioDeviceInfo, SDKDataModel.ConnectionType ConnectionType)
        {
            Logger(GetType().Name + " - AttemptDeviceConnection - 1");


            (bool, SDKDataModel.PRIBEVIODeviceInfo?) wasConnectSuccessful = (false, null);

            try
            {
                // Both delegates are built up front, and only the one that matches the device type
                // runs.
                Func<bool> connectAction = () => _sdkController.ConnectDeviceGC2(pribevioDeviceInfo);
                Func<Task<(bool success, SDKDataModel.PRIBEVIODeviceInfo status)>> connectFunc = () => _sdkController.ConnectDevice(pribevioDeviceInfo);
                switch (ConnectionType)
                {
                    case SDKDataModel.ConnectionType.Right:
                        // Right compares device objects, while Left and Dual compare serials by
                        // substring. A device already in the slot returns false and is not
                        // reconnected.
                        Logger(GetType().Name + " - AttemptDeviceConnection - 3 right, right serial " + _sdkDataSource?.RightDevice.DeviceSerial);
                        if (pribevioDeviceInfo.DeviceObject == _sdkDataSource.RightDevice.DeviceObject)
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 3 device obj check");
                            return (false, pribevioDeviceInfo);
                        }

                        if (_sdkDataSource.RightDevice.DeviceObject != null)
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 3 disconnect previous right device");
                            // Going through AttemptDeviceDisconnection records the old serial as
                            // user-disconnected. The disconnect event that follows then does not
                            // raise OnDeviceConnectionInterrupted.
                            await AttemptDeviceDisconnection(_sdkDataSource.RightDevice);
                        }

                        break;
                    case SDKDataModel.ConnectionType.Dual:
                        Logger(GetType().Name + " - AttemptDeviceConnection - 4 dual, right serial " + _sdkDataSource?.RightDevice.DeviceSerial);
                        // Dual is checked against RightDevice because AfterDeviceConnect writes a
                        // dual device into both slots. Example: RightDevice serial "X-42" and
                        // requested serial "42" count as already connected, since "X-42" contains
                        // "42".
                        if (_sdkDataSource.RightDevice.DeviceSerial != null && _sdkDataSource.RightDevice.DeviceSerial.Contains(pribevioDeviceInfo.DeviceSerial))
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 4 device obj check");
                            return (false, pribevioDeviceInfo);
                        }

                        if (_sdkDataSource.RightDevice.DeviceObject != null)
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 4 disconnect previous dual device");
                            await AttemptDeviceDisconnection(_sdkDataSource.RightDevice);
                        }

                        break;
                    case SDKDataModel.ConnectionType.Left:
                        Logger(GetType().Name + " - AttemptDeviceConnection - 2 left, left serial " + _sdkDataSource?.LeftDevice.DeviceSerial);
                        if (_sdkDataSource.LeftDevice.DeviceSerial != null &&
                            _sdkDataSource.LeftDevice.DeviceSerial.Contains(pribevioDeviceInfo.DeviceSerial))
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 2 device obj check");
                            return (false, pribevioDeviceInfo);
                        }

                        Logger(GetType().Name + " - AttemptDeviceConnection - 2 device obj check");

                        if (_sdkDataSource.LeftDevice.DeviceObject != null)
                        {
                            Logger(GetType().Name + " - AttemptDeviceConnection - 2 disconnect previous left device");
                            await AttemptDeviceDisconnection(_sdkDataSource.LeftDevice);
                        }

                        break;
                }

                Logger(GetType().Name + " - AttemptDeviceConnection - 5 ");

                // Added before the slow connect call so that a search running meanwhile hides this
                // device. The early returns above also pass through finally, which removes the
                // serial and stores nothing because the result is still false.
                _connectingDevices.Add(pribevioDeviceInfo.DeviceSerial);

                switch (pribevioDeviceInfo.PRIBEVIODeviceType)
                {
                    case SDKDataModel.DeviceType.GC2:
                        {
                            // GC2 devices take the GC2 path, which returns only a bool, so the
                            // caller's info is kept as it was. Other types may return updated
                            // device info.
                            var success = await Task.Run(connectAction);
                            wasConnectSuccessful = (success, pribevioDeviceInfo);
                            break;
                        }
                    case SDKDataModel.DeviceType.GCQuad:
                    case SDKDataModel.DeviceType.GCHawk:
                    case SDKDataModel.DeviceType.GC3:
                    case SDKDataModel.DeviceType.LaunchPro:
                    case SDKDataModel.DeviceType.Falcon:
                    case SDKDataModel.DeviceType.QuadMax:
                    case SDKDataModel.DeviceType.GC3S:
                    case SDKDataModel.DeviceType.LPi:
                    case SDKDataModel.DeviceType.UnknownPRIBEVIOHardware:
                        {
                            // Non-GC2 connects return device info that may differ from the
                            // caller's. On success, finally stores this returned info and the
                            // method returns it.
                            var result = await Task.Run(connectFunc);
                            wasConnectSuccessful = (result.success, result.status);
                            break;
                        }
                    default:
                        // An unsupported type leaves the result false, so finally stores nothing.
                        Logger($"Unsupported device type: {pribevioDeviceInfo.PRIBEVIODeviceType}");
                        break;
                }

                Logger(GetType().Name + " - AttemptDeviceConnection - 6 ");
            }
            catch (Exception e)
            {
                Debug.LogError($"DeviceConnectionHander - attempting to connect error - {e} ");
            }
            finally
            {
                _connectingDevices.Remove(pribevioDeviceInfo.DeviceSerial);

                // Only a success writes the slot or slots and the reconnect job. Replacing
                // pribevioDeviceInfo here is what makes the return below carry the connect
                // result's info.
                if (wasConnectSuccessful.Item1)
                {
                    pribevioDeviceInfo = wasConnectSuccessful.Item2.Value;
                    AfterDeviceConnect(ConnectionType, pribevioDeviceInfo);
                    MarkConnectedDevice(pribevioDeviceInfo.DeviceSerial, ConnectionType);
                }
            }

            return (wasConnectSuccessful.Item1, pribevioDeviceInfo);
        }

        /// <summary>
        /// Dual returns LeftDevice because a dual device fills both slots with the same info. Any
        /// other value throws.
        /// </summary>
        public SDKDataModel.PRIBEVIODeviceInfo GetConnectedDevice(SDKDataModel.ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case SDKDataModel.ConnectionType.Left:
                    return _sdkDataSource.LeftDevice;
                case SDKDataModel.ConnectionType.Right:
                    return _sdkDataSource.RightDevice;
                case SDKDataModel.ConnectionType.Dual:
                    return _sdkDataSource.LeftDevice;
                default:
                    throw new ArgumentOutOfRangeException(
                        "ConnectionType passed in " + ConnectionType.ToString() + " was not recognized!");
            }
        }

        /// <summary>
        /// Prefers the left slot, then the right. When neither reports a connected device it still
        /// returns LeftDevice, so the result may hold no device.
        /// </summary>
        public SDKDataModel.PRIBEVIODeviceInfo GetConnectedDevice()
        {
            if (_sdkDataSource.HasLeftConnectedDevice()) return _sdkDataSource.LeftDevice;
            if (_sdkDataSource.HasRightConnectedDevice()) return _sdkDataSource.RightDevice;
            return _sdkDataSource.LeftDevice;
        }

        public ConnectionType GetDeviceHardwareConnectionType(SDKDataModel.PRIBEVIODeviceInfo deviceInfo)
        {
            Zenlanix.Tools.Logger.Log(
                $"GetDeviceHardwareConnectionType info {deviceInfo}");
            var deviceObject = deviceInfo.DeviceObject;
            return GetDeviceHardwareConnectionType(deviceObject);
        }

        /// <summary>
        /// Device objects report their own connection type, and GC2Device types are translated. Any
        /// other object, including null, throws ArgumentException, because neither type pattern
        /// matches null.
        /// </summary>
        public ConnectionType GetDeviceHardwareConnectionType(object deviceObject)
        {
            Zenlanix.Tools.Logger.Log(
                $"GetDeviceHardwareConnectionType obj {deviceObject}");
            if (deviceObject is Device asDevice)
            {
                return asDevice.ConnectionType;
            }

            if (deviceObject is Zenlanix.SDK.GC2.GC2Device gc2)
            {
                switch (gc2.mConnectionType)
                {
                    case Zenlanix.SDK.GC2.GC2Device.ConnectionType.GREENCOMM_WIRELESS_CONNECTION: // Wireless dongles
                        return ConnectionType.USB;
                    case Zenlanix.SDK.GC2.GC2Device.ConnectionType.SERIAL_PORT: // Bluetooth
                        return ConnectionType.BLUETOOTH;
                    case Zenlanix.SDK.GC2.GC2Device.ConnectionType.WIFI_DIRECT: // Wifi Direct
                        return ConnectionType.Wifi;
                    case Zenlanix.SDK.GC2.GC2Device.ConnectionType.REDIRECT:
                        return ConnectionType.Remote;
                    default:
                        return ConnectionType.Unknown;
                }
            }

            throw new ArgumentException("deviceObject is not an object of types: Device, GC2Device");
        }

        /// <summary>
        /// Same type dispatch as GetDeviceHardwareConnectionType, so null and other types throw as
        /// well.
        /// </summary>
        public string GetDeviceHardwareFirmware(object deviceObject)
        {
            if (deviceObject is Device asDevice)
            {
                return asDevice.Firmware;
            }

            if (deviceObject is Zenlanix.SDK.GC2.GC2Device gc2)
            {
                return gc2.Firmware;
            }

            throw new ArgumentException("deviceObject is not an object of types: Device, GC2Device");
        }

        /// <summary>
        /// Changes the id of every recorded job but keeps the jobs, so a later MarkConnectedDevice
        /// still finds them and advances their ids again.
        /// </summary>
        public void CancelDevicesAutoReconnection()
        {
            foreach (DeviceConectJob job in _lastDeviceConnectionType.Values)
            {
                job.reconnectJobId++;
            }

            _cancelledReconnectionJob = true;
        }

        /// <summary>
        /// Finished tasks are cleared first, so a call after a completed search starts a new one,
        /// while a call during a running search awaits the same task. Example: two callers at once
        /// share one SDK search, and a third call after it completes starts a fresh one.
        /// </summary>
        public async Task<List<SDKDataModel.PRIBEVIODeviceInfo>> SearchForDevices()
        {
            lock (_lock)
            {
                if (_runningTaskDevices?.IsCompleted == true)
                {
                    _runningTaskDevices = null;
                }

                if (_runningTaskGC2Devices?.IsCompleted == true)
                {
                    _runningTaskGC2Devices = null;
                }
            }

            lock (_lock)
            {
                if(_runningTaskDevices==null)
                    _runningTaskDevices = Task.Run(() => _sdkController.SearchForDevices());
                if(_runningTaskGC2Devices==null)
                    _runningTaskGC2Devices = Task.Run(() => _sdkController.SearchForDevicesGC2());
            }

            // The empty defaults keep CondenseSearchLists working when an await throws. If the
            // first search fails, the GC2 search is not awaited and both lists stay empty.
            var devices = new List<Device>();
            var gc2Device = new List<Zenlanix.SDK.GC2.GC2Device>();
            List<SDKDataModel.PRIBEVIODeviceInfo> condensedContainers = null;
            try
            {
                devices = await _runningTaskDevices;
                gc2Device = await _runningTaskGC2Devices;
            }
            catch (Exception e)
            {
                Zenlanix.Tools.Logger.Log(e.ToString());
            }
            finally
            {
                // Runs in finally, so a failed search still returns a filtered list, which may be
                // empty.
                condensedContainers = CondenseSearchLists(devices, gc2Device);
            }
            Zenlanix.Tools.Logger.Log("SDK - DeviceConnectionHandler.SearchForDevices 3");
            return condensedContainers;
        }

        /// <summary>
        /// Left or Right may connect only when that slot and the dual slot are free. Dual needs all
        /// three to be free.
        /// </summary>
        public bool CanConnectDevice(SDKDataModel.ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case SDKDataModel.ConnectionType.Left:
                    return !_sdkDataSource.HasLeftConnectedDevice() && !_sdkDataSource.HasDualConnectedDevice();
                case SDKDataModel.ConnectionType.Right:
                    return !_sdkDataSource.HasRightConnectedDevice() && !_sdkDataSource.HasDualConnectedDevice();
                case SDKDataModel.ConnectionType.Dual:
                    return !_sdkDataSource.HasLeftConnectedDevice() && !_sdkDataSource.HasRightConnectedDevice() &&
                           !_sdkDataSource.HasDualConnectedDevice();
                default:
                    throw new System.ArgumentException("ConnectionType was set to an invalid enumeration");
            }
        }

        /// <summary>
        /// Entries are added in the order Dual, Left, Right. The data source decides which checks
        /// hold, so more than one entry can appear.
        /// </summary>
        public List<SDKDataModel.ConnectionType> GetLiveConnectionTypes()
        {
            List<SDKDataModel.ConnectionType> l = new List<SDKDataModel.ConnectionType>();
            if (HasConnectedDevice(SDKDataModel.ConnectionType.Dual))
                l.Add(SDKDataModel.ConnectionType.Dual);
            if (HasConnectedDevice(SDKDataModel.ConnectionType.Left))
                l.Add(SDKDataModel.ConnectionType.Left);
            if (HasConnectedDevice(SDKDataModel.ConnectionType.Right))
                l.Add(SDKDataModel.ConnectionType.Right);
            return l;
        }

        public bool HasConnectedDevice(SDKDataModel.ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case SDKDataModel.ConnectionType.Left:
                    return _sdkDataSource.HasLeftConnectedDevice();
                case SDKDataModel.ConnectionType.Right:
                    return _sdkDataSource.HasRightConnectedDevice();
                case SDKDataModel.ConnectionType.Dual:
                    return _sdkDataSource.HasDualConnectedDevice();
                default:
                    throw new System.ArgumentException("ConnectionType was set to an invalid enumeration");
            }
        }

        /// <summary>
        /// Returns false if the SDK disconnect throws, but finally still clears the matching slots
        /// and resets tracking in both cases.
        /// </summary>
        public async Task<bool> AttemptDeviceDisconnection(SDKDataModel.PRIBEVIODeviceInfo connectedDevice)
        {
            SDKDataModel.DeviceType connectedDeviceType = connectedDevice.PRIBEVIODeviceType;
            Logger("DeviceConnectionHandler - AttemptDeviceDisconnection - Start - " + connectedDevice.DeviceSerial);
            try
            {
                Logger("DeviceConnectionHandler - AttemptDeviceDisconnection - devicesDisconnectedByUser -  " +
                       string.Join(",", _devicesDisconnectedByUser.ToArray()));
                // The serial is recorded before disconnecting so that the disconnect event that
                // follows counts as requested. HandleOnDeviceDisconnected then skips
                // IndicateDisconnected and the interruption callback, and removes the entry. The
                // substring check keeps a second entry from being added for the same device.
                if (manualDisconnectedDevicesContains(connectedDevice.DeviceSerial) == null)
                {
                    Logger("DeviceConnectionHandler - AttemptDeviceDisconnection - adding " +
                           connectedDevice.DeviceSerial + " to autoconnect");
                    _devicesDisconnectedByUser.Add(connectedDevice.DeviceSerial);
                }

                switch (connectedDeviceType)
                {
                    // Every device type takes the default branch. GC2 devices go through the GC2
                    // path and every other type through the general one.
                    default:
                        if (connectedDeviceType == SDKDataModel.DeviceType.GC2)
                        {
                            await Task.Run(() => { _sdkController.DisconnectDeviceGC2(connectedDevice); });
                        }
                        else
                        {
                            await Task.Run(() => { _sdkController.DisconnectDevice(connectedDevice); });
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            finally
            {
                // The serial is saved before it is nulled, and any slot still holding that serial
                // is overwritten with the emptied info. A serial that matches neither slot changes
                // no slot.
                var serial = connectedDevice.DeviceSerial;
                connectedDevice.DeviceObject = null;
                connectedDevice.DeviceSerial = null;

                if (_sdkDataSource.LeftDevice.DeviceSerial == serial) _sdkDataSource.SetLeftDevice(connectedDevice);
                if (_sdkDataSource.RightDevice.DeviceSerial == serial) _sdkDataSource.SetRightDevice(connectedDevice);
                // Every type except GCHawk and UnknownPRIBEVIOHardware restores markerless golf tracking
                // after a disconnect.
                if (connectedDeviceType != SDKDataModel.DeviceType.GCHawk &&
                    connectedDeviceType != SDKDataModel.DeviceType.UnknownPRIBEVIOHardware)
                    RevertBackToGolf();
            }

            return true;
        }

        public bool IsValidConnectionType(SDKDataModel.DeviceType deviceType,
            SDKDataModel.ConnectionType ConnectionType)
        {
            // Only GCHawk and UnknownPRIBEVIOHardware may use Dual, and they may use only Dual. Every
            // other type must use Left or Right.
            bool isGC2Device = deviceType == SDKDataModel.DeviceType.GCHawk ||
                               deviceType == SDKDataModel.DeviceType.UnknownPRIBEVIOHardware;
            if (isGC2Device)
            {
                if (ConnectionType == SDKDataModel.ConnectionType.Left ||
                    ConnectionType == SDKDataModel.ConnectionType.Right)
                {
                    return false;
                }
            }

            if (!isGC2Device && ConnectionType == SDKDataModel.ConnectionType.Dual)
                return false;

            return true;
        }


        /// <summary>
        /// Checks device objects directly instead of the data source's Has...ConnectedDevice
        /// methods. A dual device counts because it fills both slots.
        /// </summary>
        public bool HasConnectedDevice()
        {
            var left = _sdkDataSource.LeftDevice.DeviceObject != null;
            var right = _sdkDataSource.RightDevice.DeviceObject != null;
            return left || right;
        }

        /// <summary>
        /// Returns the stored entry, not the input, so callers can remove the exact list item.
        /// Example: with list ["123"], input "GC-123" returns "123", while input "12" returns null
        /// because "12" does not contain "123".
        /// </summary>
        private string manualDisconnectedDevicesContains(string originalSerial)
        {
            foreach (var serial in _devicesDisconnectedByUser.AsEnumerable())
            {
                if (originalSerial.Contains(serial))
                {
                    return serial;
                }
            }

            return null;
        }

        /// <summary>
        /// A new connection consumes any pending requested-disconnect entry, so a later unrequested
        /// drop of this device raises OnDeviceConnectionInterrupted.
        /// </summary>
        private void HandleOnDeviceConnected(SDKDataModel.PRIBEVIODeviceInfo deviceInfo)
        {
            var originalSerial = deviceInfo.DeviceSerial;
            var manualDisconnectedSerial = manualDisconnectedDevicesContains(originalSerial);
            if (manualDisconnectedSerial != null)
            {
                _devicesDisconnectedByUser.Remove(manualDisconnectedSerial);
            }
        }

        /// <summary>
        /// Handles SDK disconnect events whose sender is a Device or a GC2Device. It finds the slot
        /// before clearing it, then either consumes a requested-disconnect entry or reports the
        /// loss. It clears matching slots, raises OnDeviceDisconnected and, for unrequested drops,
        /// OnDeviceConnectionInterrupted. A sender of any other type fails when Serial is read, and
        /// the outer catch logs it.
        /// </summary>
        private void HandleOnDeviceDisconnected(object sender, EventArgs args)
        {
            Logger("DeviceConnectionHandler - HandleOnDeviceDisconnected");

            try
            {
                var deviceSerial = sender is Device ? (sender as Device).Serial : (sender as Zenlanix.SDK.GC2.GC2Device).Serial;
                // Read while the slots still hold the serial. A serial in neither slot is reported
                // as Right by GetDeviceConnectionType.
                var connectionType = GetDeviceConnectionType(deviceSerial);

                SDKDataModel.PRIBEVIODeviceInfo deviceInfo = new SDKDataModel.PRIBEVIODeviceInfo
                {
                    DeviceObject = sender,
                };

                bool shouldCheckForAutoReconnection = true;
                var manualDisconnectedSerial = manualDisconnectedDevicesContains(deviceSerial);
                if (manualDisconnectedSerial != null)
                {
                    shouldCheckForAutoReconnection = false;
                    _devicesDisconnectedByUser.Remove(manualDisconnectedSerial);
                }
                else
                {
                    // Only unrequested disconnects are passed to the device component's
                    // IndicateDisconnected.
                    global::ServiceLocator.Instance.DeviceMainComponent.IndicateDisconnected(deviceSerial);
                }

                try
                {
                    if (sender is Device device)
                    {
                        deviceInfo.DeviceSerial = device.Serial;
                        // The type is kept while object and serial are nulled, so listeners learn
                        // which kind of device left while the stored slot becomes empty.
                        deviceInfo.PRIBEVIODeviceType = SDKFacade.DetermineDeviceType(device.DeviceType);

                        deviceInfo.DeviceObject = null;
                        deviceInfo.DeviceSerial = null;

                        if (_sdkDataSource.LeftDevice.DeviceSerial == deviceSerial)
                            _sdkDataSource.SetLeftDevice(deviceInfo);

                        if (_sdkDataSource.RightDevice.DeviceSerial == deviceSerial)
                            _sdkDataSource.SetRightDevice(deviceInfo);

                        // connectionType was read before the slots were cleared, so listeners
                        // receive the slot the device held.
                        OnDeviceDisconnected?.Invoke(deviceInfo, connectionType);
                    }
                    else if (sender is Zenlanix.SDK.GC2.GC2Device gc2Device)
                    {
                        deviceInfo.DeviceSerial = gc2Device.Serial;
                        deviceInfo.PRIBEVIODeviceType = SDKDataModel.DeviceType.GC2;

                        // Takes the GC2Device serial for the slot comparisons below; it is the
                        // same value read at the top of the handler.
                        deviceSerial = gc2Device.Serial;

                        deviceInfo.DeviceObject = null;
                        deviceInfo.DeviceSerial = null;

                        if (_sdkDataSource.LeftDevice.DeviceSerial == deviceSerial)
                            _sdkDataSource.SetLeftDevice(deviceInfo);

                        if (_sdkDataSource.RightDevice.DeviceSerial == deviceSerial)
                            _sdkDataSource.SetRightDevice(deviceInfo);

                        OnDeviceDisconnected?.Invoke(deviceInfo, connectionType);
                    }
                }
                catch (Exception e)
                {
                    // Caught here so that a failing slot update or listener does not stop the
                    // interruption step below.
                    Debug.LogError(e);
                }


                if (shouldCheckForAutoReconnection)
                {
                    // Built separately from deviceInfo, because that one has had its object and
                    // serial cleared.
                    SDKDataModel.PRIBEVIODeviceInfo deviceInfoForInterruptionObject = new SDKDataModel.PRIBEVIODeviceInfo
                    {
                        DeviceObject = sender
                    };
                    if (sender is Device asDevice)
                    {
                        deviceInfoForInterruptionObject.DeviceSerial = asDevice.Serial;
                        deviceInfoForInterruptionObject.PRIBEVIODeviceType =
                            SDKFacade.DetermineDeviceType(asDevice.DeviceType);
                    }
                    else if (sender is Zenlanix.SDK.GC2.GC2Device gc2Device)
                    {
                        deviceInfoForInterruptionObject.DeviceSerial = gc2Device.Serial;
                        deviceInfoForInterruptionObject.PRIBEVIODeviceType = SDKDataModel.DeviceType.GC2;
                    }

                    try
                    {
                        Logger(
                            "DeviceConnectionHandler - ==========CALLING DEVICE CONNECTION INTERRUPTED========== " +
                            deviceInfoForInterruptionObject.DeviceSerial);
                        OnDeviceConnectionInterrupted?.Invoke(deviceInfoForInterruptionObject, connectionType);
                    }
                    catch (Exception e)
                    {
                        Zenlanix.Tools.Logger.LogError($"{e}", Zenlanix.Tools.Logger.LogPrefixEnum.FDP);
                    }
                }
            }
            catch (Exception e)
            {
                Zenlanix.Tools.Logger.LogError(e, Zenlanix.Tools.Logger.LogPrefixEnum.FDP);
            }
        }

        /// <summary>
        /// Sends log lines to the SDK log of the facade registered in CoreServiceLocator instead of
        /// Unity's console.
        /// </summary>
        private void Logger(string log)
        {
            (Zenlanix.Tools.CoreServiceLocator.Instance.SDKDataSource as SDKFacade).sdk.AddLog(log);
        }


        private SDKDataModel.ConnectionType GetDeviceConnectionType(
            SDKDataModel.PRIBEVIODeviceInfo pribevioDeviceInfo)
        {
            return GetDeviceConnectionType(pribevioDeviceInfo.DeviceSerial);
        }

        /// <summary>
        /// Dual writes the same info to both slots, which is why the Dual lookups read one slot or
        /// compare both. Values other than Left, Right and Dual store nothing.
        /// </summary>
        private void AfterDeviceConnect(SDKDataModel.ConnectionType ConnectionType, SDKDataModel.PRIBEVIODeviceInfo pribevioDeviceInfo)
        {
            switch (ConnectionType)
            {
                case SDKDataModel.ConnectionType.Left:
                    _sdkDataSource.SetLeftDevice(pribevioDeviceInfo);
                    break;
                case SDKDataModel.ConnectionType.Right:
                    _sdkDataSource.SetRightDevice(pribevioDeviceInfo);
                    break;
                case SDKDataModel.ConnectionType.Dual:
                    _sdkDataSource.SetLeftDevice(pribevioDeviceInfo);
                    _sdkDataSource.SetRightDevice(pribevioDeviceInfo);
                    break;
            }
        }

        /// <summary>
        /// Resets the data source's tracking mode and ball type to these values after most
        /// disconnects.
        /// </summary>
        private void RevertBackToGolf()
        {
            _sdkDataSource.SetTrackingMode(PRIBEVIO.TrackingMode.Markerless);
            _sdkDataSource.SetBallType(PRIBEVIO.BallType.ConsumerGradeGolfball);
        }

        /// <summary>
        /// Uses exact string equality, unlike the substring checks elsewhere. Example: Left "A" and
        /// Right "A" give Dual. Left "A", Right "B" and serial "A" give Left. Serial "C" gives
        /// Right as the fallback.
        /// </summary>
        private SDKDataModel.ConnectionType GetDeviceConnectionType(string serial)
        {
            bool isLeftDevice = false;
            bool isRightDevice = false;
            if (_sdkDataSource.LeftDevice.DeviceSerial == serial)
            {
                isLeftDevice = true;
            }

            if (_sdkDataSource.RightDevice.DeviceSerial == serial)
            {
                isRightDevice = true;
            }

            if (isLeftDevice && isRightDevice)
            {
                return SDKDataModel.ConnectionType.Dual;
            }

            if (isLeftDevice)
            {
                return SDKDataModel.ConnectionType.Left;
            }

            return SDKDataModel.ConnectionType.Right;
        }

        /// <summary>
        /// Matches in both directions, so "X-42" and "42" count as the same device whichever of the
        /// two is in the set.
        /// </summary>
        private bool connectingContains(string originalSerial)
        {
            foreach (var serial in _connectingDevices.AsEnumerable())
            {
                if (serial.Contains(originalSerial))
                {
                    return true;
                }

                if (originalSerial.Contains(serial))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Merges both search results into device infos, with GC2 entries after the others. It then
        /// drops any entry that is being connected or already fills a slot.
        /// </summary>
        private List<SDKDataModel.PRIBEVIODeviceInfo> CondenseSearchLists(List<Device> devices,
            List<Zenlanix.SDK.GC2.GC2Device> gc2Devices)
        {
            List<SDKDataModel.PRIBEVIODeviceInfo> condensedContainers = new List<SDKDataModel.PRIBEVIODeviceInfo>();

            // PRIBEVIODeviceInfo is reused across both loops; each Add stores the current field values,
            // so reusing one variable does not make the list entries share state when the type is
            // a struct, which the default(...) initialiser and the nullable in
            // AttemptDeviceConnection indicate.
            SDKDataModel.PRIBEVIODeviceInfo pribevioDeviceInfo = default(SDKDataModel.PRIBEVIODeviceInfo);
            for (int i = 0; i < devices.Count; i++)
            {
                pribevioDeviceInfo.DeviceObject = devices[i];
                pribevioDeviceInfo.DeviceSerial = devices[i].Serial;
                pribevioDeviceInfo.PRIBEVIODeviceType = SDKFacade.DetermineDeviceType(devices[i].DeviceType);
                condensedContainers.Add(pribevioDeviceInfo);
            }

            for (int i = 0; i < gc2Devices.Count; i++)
            {
                pribevioDeviceInfo.DeviceObject = gc2Devices[i];
                pribevioDeviceInfo.DeviceSerial = gc2Devices[i].Serial;
                pribevioDeviceInfo.PRIBEVIODeviceType = SDKDataModel.DeviceType.GC2;
                condensedContainers.Add(pribevioDeviceInfo);
            }

            List<SDKDataModel.PRIBEVIODeviceInfo> destroy = new List<SDKDataModel.PRIBEVIODeviceInfo>();

            //undo what we are connecting to right now, it could be temporarily out of sync
            foreach (var candidate in condensedContainers)
            {
                if (connectingContains(candidate.DeviceSerial))
                {
                    destroy.Add(candidate);
                }
            }

            //undo what is already connected as it could be out of sync, this mean until the device disconnects, you can not get anything in the list that is already connected
            if (_sdkDataSource.HasLeftConnectedDevice())
            {
                foreach (var candidate in condensedContainers)
                {
                    // Substring match in both directions, as in connectingContains. The Dual pass
                    // can add entries the Left and Right passes already added.
                    var connected = GetConnectedDevice(SDKDataModel.ConnectionType.Left);

                    if (connected.DeviceSerial.Contains(candidate.DeviceSerial) || candidate.DeviceSerial.Contains(connected.DeviceSerial))
                    {
                        destroy.Add(candidate);
                    }
                }
            }

            if (_sdkDataSource.HasRightConnectedDevice())
            {
                foreach (var candidate in condensedContainers)
                {
                    var connected = GetConnectedDevice(SDKDataModel.ConnectionType.Right);

                    if (connected.DeviceSerial.Contains(candidate.DeviceSerial) || candidate.DeviceSerial.Contains(connected.DeviceSerial))
                    {
                        destroy.Add(candidate);
                    }
                }
            }

            if (_sdkDataSource.HasDualConnectedDevice())
            {
                foreach (var candidate in condensedContainers)
                {
                    var connected = GetConnectedDevice(SDKDataModel.ConnectionType.Dual);

                    if (connected.DeviceSerial.Contains(candidate.DeviceSerial) || candidate.DeviceSerial.Contains(connected.DeviceSerial))
                    {
                        destroy.Add(candidate);
                    }
                }
            }

            // Except removes every entry equal to one in destroy, so entries added to destroy more
            // than once cause no harm. It also returns distinct elements, so identical entries in
            // the merged list collapse to one.
            condensedContainers = condensedContainers.Except(destroy).ToList();

            return condensedContainers;
        }

        /// <summary>
        /// The first connect of a serial creates its job with starting id 777 and the given slot.
        /// Each later connect only advances the id and leaves the stored ConnectionType unchanged.
        /// </summary>
        private void MarkConnectedDevice(string deviceSerial, SDKDataModel.ConnectionType ConnectionType)
        {
            DeviceConectJob job;
            if (!_lastDeviceConnectionType.TryGetValue(deviceSerial, out job))
            {
                job = new DeviceConectJob
                {
                    deviceSerial = deviceSerial,
                    ConnectionType = ConnectionType,
                    reconnectJobId = 777,
                };
                _lastDeviceConnectionType.Add(deviceSerial, job);
            }
            else
            {
                job.reconnectJobId++;
            }
        }
    }
}
