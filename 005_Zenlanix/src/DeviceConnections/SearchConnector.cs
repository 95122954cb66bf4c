/*
 * Tracks a left and a right device slot around a wrapped device connector. Connect and disconnect
 * requests pass through this class, which updates slot states and the saved auto-connect entries
 * around calls to the wrapped connector. The constructor builds both slots and an auto-connector,
 * each holding a reference back to this instance. The slot manager decides whether a connection
 * type may be attempted. Searching, connected-device lookups and type checks go straight to the
 * wrapped connector.
 */
using Zenlanix.SDK.SDKDataModel;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;
using Zenlanix.Tools;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

namespace DeviceConnections
{
    class SearchConnector : IDeviceConnector
    {
        public ISlotManager SlotManager { get; private set; }

        /// <summary>
        /// Wrapped connector that does the actual connect, disconnect and search work; the query
        /// methods below forward to it unchanged.
        /// </summary>
        IDeviceConnector _deviceConnector;
        IDeviceAutoConnectSaverDeviceInfo _autoConnectSaver;
        IDeviceTypeSaver _lastConnectedTypeSaver;
        /// <summary>
        /// Built in the constructor; used here only to cancel auto-connect attempts before a dual
        /// connection.
        /// </summary>
        public IAutoConnector AutoConnector;

        public SearchConnector(IDeviceConnector connector, IDeviceAutoConnectSaverDeviceInfo autoConnectSaver
            , IDeviceTypeSaver lastConnectedTypeSaver, Zenlanix.SDK.IDeviceConnectionHandler connectionHandler) : base()
        {
            // Only the connection handler is checked; the other arguments are stored as given.
            if (connectionHandler == null)
                throw new ArgumentNullException();
            _deviceConnector = connector;
            _autoConnectSaver = autoConnectSaver;
            _lastConnectedTypeSaver = lastConnectedTypeSaver;

            // Each slot gets this instance, so slot and auto-connector calls come back through
            // this class's own methods.
            IDeviceSlot left = new DeviceSlot(this, ConnectionType.Left);
            IDeviceSlot right = new DeviceSlot(this, ConnectionType.Right);
            SlotManager = new SlotManager(left, right);
            AutoConnector = new AutoConnector(this, autoConnectSaver, SlotManager, connectionHandler);

        }

        public async Task<(bool, PRIBEVIODeviceInfo)> AttemptDeviceConnectionAsync(PRIBEVIODeviceInfo pribevioDeviceInfo, ConnectionType ConnectionType)
        {
            Logger.Log($"AttemptDeviceConnection {ConnectionType.ToString()} - >>{pribevioDeviceInfo.DeviceSerial}<<");
            IDeviceSlot deviceSlot = null;
            // Left picks the left slot; Right, Dual and any other value pick the right slot, so a
            // dual connection records its state on the right slot.
            switch (ConnectionType)
            {
                case ConnectionType.Left:
                    deviceSlot = SlotManager.Left;
                    break;
                case ConnectionType.Right:
                default:
                    deviceSlot = SlotManager.Right;
                    break;
            }
            List<ConnectionType> liveConnections = GetLiveConnectionTypes();
            // A dual connection needs both sides free. Any slot auto-connecting to a device with a
            // different serial, or with no description, is cancelled. Every live connection is
            // then disconnected, and all of this is awaited before the CanConnect check.
            if (ConnectionType == ConnectionType.Dual)
            {
                List<Task> disconnects = new List<Task>();
                if (SlotManager.Left.IsAutoConnecting && !AreTheSame(pribevioDeviceInfo, SlotManager.Left))
                {
                    disconnects.Add(AutoConnector.CancelAutoConnectAsync(ConnectionType.Left));
                }
                if (SlotManager.Right.IsAutoConnecting && !AreTheSame(pribevioDeviceInfo, SlotManager.Right))
                {
                    disconnects.Add(AutoConnector.CancelAutoConnectAsync(ConnectionType.Right));
                }

                // Each live type (Dual alone, or Left and/or Right) is disconnected through this
                // class's own method, so slot states change along with the real connection.
                GetLiveConnectionTypes().ForEach((ConnectionType type) =>
                {
                    Debug.LogError("      " + type.ToString());
                    disconnects.Add(AttemptDeviceDisconnectionAsync(GetConnectedDevice(type)));
                });

                await Task.WhenAll(disconnects);
            }
            if (SlotManager.CanConnect(ConnectionType))
            {

                deviceSlot.SubscribeToDevice(pribevioDeviceInfo.DeviceObject);

                SlotDescription savedDevice = _autoConnectSaver.GetSavedDevice(ConnectionType);

                // Null when nothing is saved for this type. It is true when the saved serial text
                // contains the new serial, e.g. saved "XY-42" and device "42" gives true.
                bool? thisIsMyDevice = savedDevice?.SerialNumber.Contains(pribevioDeviceInfo.DeviceSerial);

                deviceSlot.SetConnecting(new SlotDescription(thisIsMyDevice == true, ConnectionType, pribevioDeviceInfo));
                (bool connectSuccess, PRIBEVIODeviceInfo serialNumber) = await _deviceConnector.AttemptDeviceConnectionAsync(pribevioDeviceInfo, ConnectionType);
                Logger.Log(1, $"SearchConnector - AttemptDeviceConnection - connectSuccess {connectSuccess} thisIsMyDevice{thisIsMyDevice}");
                if (connectSuccess) // Connected
                {
                    // Only an explicit false clears entries: a different device was saved for this
                    // type. Null, meaning nothing was saved, leaves the saved entries alone.
                    if (thisIsMyDevice == false)
                    {
                        if (ConnectionType == ConnectionType.Dual) // Devices must be in agreement 
                        {
                            Logger.Log(2, "AttemptDeviceConnection - 1");

                            // Each entry is removed only if present.
                            if (_autoConnectSaver.HasSavedDevice(ConnectionType.Left))
                                _autoConnectSaver.RemoveDevice(ConnectionType.Left);

                            if (_autoConnectSaver.HasSavedDevice(ConnectionType.Right))
                                _autoConnectSaver.RemoveDevice(ConnectionType.Right);
                        }
                        else
                        {
                            // A single side replaces both that side's saved entry and any saved
                            // dual entry.
                            _autoConnectSaver.RemoveDevice(ConnectionType);
                            _autoConnectSaver.RemoveDevice(ConnectionType.Dual);
                        }
                    }
                    // The connector's returned info replaces the caller's, so the saved device
                    // type and the slot use what the connector reports.
                    pribevioDeviceInfo = serialNumber;
                    _lastConnectedTypeSaver.SaveDeviceType(pribevioDeviceInfo.PRIBEVIODeviceType);
                    deviceSlot.SetConnected(pribevioDeviceInfo, ConnectionType, thisIsMyDevice == true);

                    return (true, pribevioDeviceInfo);
                }
                else
                {
                    // Unsubscribing stops the slot listening to this device before it is marked
                    // failed. The caller's original info is returned.
                    deviceSlot.UnsubscribeFromDevice();
                    deviceSlot.SetFailed();
                    return (false, pribevioDeviceInfo);
                }
            }
            else
            {
                Logger.LogError("AttemptDeviceConnection SlotManager.CantConnect");
            }
            // Reached only when the slot manager refuses the type; the slot is not subscribed or
            // marked.
            return (false, pribevioDeviceInfo);
        }

        /// <summary>
        /// Marks the slot disconnecting, awaits the wrapped connector and then marks it
        /// disconnected. The result is always true, since the wrapped call's outcome is not
        /// checked.
        /// </summary>
        public async Task<bool> AttemptDeviceDisconnectionAsync(PRIBEVIODeviceInfo connectedDevice)
        {
            Logger.Log("AttemptDeviceDisconnection - " + connectedDevice.DeviceSerial);
            IDeviceSlot targetSlot = SlotManager.GetSlot(connectedDevice);
            Logger.Log(1, "AttemptDeviceDisconnection - " + targetSlot.SlotType.ToString());
            targetSlot.SetDisconnecting();
            await _deviceConnector.AttemptDeviceDisconnectionAsync(connectedDevice);
            targetSlot.SetDisconnected();
            return true;
        }
        public bool CanConnectDevice(ConnectionType ConnectionType)
        {
            return SlotManager.CanConnect(ConnectionType);
        }

        public PRIBEVIODeviceInfo GetConnectedDevice(ConnectionType ConnectionType)
        {
            return _deviceConnector.GetConnectedDevice(ConnectionType);
        }

        public List<ConnectionType> GetLiveConnectionTypes()
        {
            List<ConnectionType> liveConnections = new List<ConnectionType>();
            // Dual excludes the sides: a dual device gives [Dual], and separate left and right
            // devices give [Left, Right].
            if (HasConnectedDevice(ConnectionType.Dual))
                liveConnections.Add(ConnectionType.Dual);
            else
            {
                if (HasConnectedDevice(ConnectionType.Left))
                    liveConnections.Add(ConnectionType.Left);
                if (HasConnectedDevice(ConnectionType.Right))
                    liveConnections.Add(ConnectionType.Right);
            }

            return liveConnections;
        }

        public Action<PRIBEVIODeviceInfo, ConnectionType> GetOnDeviceDisconnectedAction()
        {
            return _deviceConnector.GetOnDeviceDisconnectedAction();
        }

        public bool HasConnectedDevice(ConnectionType ConnectionType)
        {
            return _deviceConnector.HasConnectedDevice(ConnectionType);
        }

        /// <summary>
        /// Nothing to do; the slots and auto-connector are set up in the constructor.
        /// </summary>
        public void Initialize()
        {
        }

        public bool IsValidConnectionType(DeviceType deviceType, ConnectionType ConnectionType)
        {
            return _deviceConnector.IsValidConnectionType(deviceType, ConnectionType);
        }

        public async Task<List<PRIBEVIODeviceInfo>> SearchForDevicesAsync()
        {
            // ConfigureAwait(false) lets the rest run without returning to the caller's context,
            // such as Unity's main thread.
            return await _deviceConnector.SearchForDevicesAsync().ConfigureAwait(false);
        }

        private bool AreTheSame(PRIBEVIODeviceInfo info, IDeviceSlot slot)
        {
            // A slot with no description never matches, so its auto-connect is cancelled for a
            // dual request.
            return slot.Description != null && info.DeviceSerial == slot.Description.SerialNumber;
        }
    }
}
