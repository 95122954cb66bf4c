/*
 * Simulates finding, connecting and disconnecting devices without hardware, with timings and
 * outcomes supplied by the caller. SearchForDevicesAsync waits the supplied search time, then
 * builds one device info per supplied result and records each result by serial. The connect and
 * disconnect methods look up that record for their delay and outcome, so a search must run first,
 * and a serial it did not return throws. A successful connection fills the left or right slot, or
 * both for Dual. HasConnectedDevice tells Dual apart from Left and Right by whether both slots
 * hold the same device object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenlanix.SDK.SDKDataModel;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;
using Zenlanix.Tools;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using Debug = UnityEngine.Debug;

namespace DeviceConnections
{
    partial class MockEditorConnector : IDeviceConnector
    {
        /// <summary>
        /// Maps each serial to the result it came from. It is cleared and refilled on every search,
        /// so info from an earlier search can no longer connect, and a repeated serial in one
        /// result list makes Add throw.
        /// </summary>
        private Dictionary<string, DeviceSearchResult> _referencesDict = new Dictionary<string, DeviceSearchResult>();

        /// <summary>
        /// Invoked on every search rather than read once, so the caller can change the results and
        /// the delay between searches.
        /// </summary>
        private Func<List<DeviceSearchResult>> _results;
        private Func<int> _searchTime;

        /// <summary>
        /// Connected-device slots; resetting one to default marks it empty, and a Dual connection
        /// puts the same info in both.
        /// </summary>
        private PRIBEVIODeviceInfo _left;
        private PRIBEVIODeviceInfo _right;

        /// <summary>
        /// Seconds-to-milliseconds factor for Task.Delay; a ConnectTime of 3 waits 3000 ms.
        /// </summary>
        const int ConvertToSeconds = 1000;


        #region IDeviceConnector

        public MockEditorConnector(Func<List<DeviceSearchResult>> results, Func<int> searchTime)
        {
            _results = results;
            _searchTime = searchTime;
        }

        public async Task<(bool, PRIBEVIODeviceInfo)> AttemptDeviceConnectionAsync(PRIBEVIODeviceInfo pribevioDeviceInfo,
            ConnectionType ConnectionType)
        {
            Logger.Log("Mock - AttemptDeviceConnection " + ConnectionType.ToString());
            

            // The indexer throws KeyNotFoundException if the serial was not returned by the latest
            // search.
            DeviceSearchResult result = _referencesDict[pribevioDeviceInfo.DeviceSerial];

            await Task.Delay(result.ConnectTime * ConvertToSeconds); 

            bool connectSuccess = result.ConnectSuccess;
            
            Logger.Log(1, $"Mock - AttemptDeviceConnection - connectSuccess {connectSuccess}");
            if (connectSuccess)
            {
                switch (ConnectionType)
                {
                    case ConnectionType.Left:
                        _left = pribevioDeviceInfo;
                        break;
                    case ConnectionType.Right:
                        _right = pribevioDeviceInfo;
                        break;
                    case ConnectionType.Dual:
                        // Both slots get the same info, and HasConnectedDevice(Dual) depends on
                        // their device objects being equal.
                        _left = _right = pribevioDeviceInfo;
                        break;
                }

                return (true, pribevioDeviceInfo);
            }

            // A failed attempt leaves both slots as they were.
            return (false, pribevioDeviceInfo);
        }

        public async Task<bool> AttemptDeviceDisconnectionAsync(PRIBEVIODeviceInfo connectedDevice)
        {
            Logger.Log("AttemptDeviceDisconnection - " + connectedDevice.DeviceSerial);
            await Task.Delay(_referencesDict[connectedDevice.DeviceSerial].DisconnectTime * ConvertToSeconds);

            switch (connectedDevice.PRIBEVIODeviceType)
            {
                // For these two types, both slots are cleared no matter which one holds the
                // device.
                case DeviceType.FSConnect:
                case DeviceType.ZenlanixVS:
                    _left = default;
                    _right = default;

                    break;
                default:
                {
                    // If the serial matches neither slot, this falls back to Right. If it matches
                    // both, Dual is chosen and both slots are cleared.
                    ConnectionType type = ConnectionType.Right;

                    if (_left.DeviceSerial == connectedDevice.DeviceSerial)
                    {
                        type = ConnectionType.Left;
                    }

                    if (_right.DeviceSerial == connectedDevice.DeviceSerial)
                    {
                        // For example, a device connected as Dual matches both slots: Left is set
                        // first, and this line turns it into Dual.
                        type = type == ConnectionType.Left ? ConnectionType.Dual : ConnectionType.Right;
                    }

                    switch (type)
                    {
                        case ConnectionType.Left:
                            _left = default;
                            break;
                        case ConnectionType.Right:
                            _right = default;
                            break;
                        case ConnectionType.Dual:
                            _left = default;
                            _right = default;
                            break;
                        default:
                            break;
                    }
                }
                    break;
            }
            
            // The result is always true; only a serial missing from the lookup fails, and it fails
            // by throwing.
            return true;
        }

        public PRIBEVIODeviceInfo GetConnectedDevice(ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case ConnectionType.Left:
                    return _left;
                case ConnectionType.Right:
                    return _right;
                case ConnectionType.Dual:
                    // A Dual device sits in both slots, so the left one is enough.
                    return _left;
                default:
                    throw new ArgumentOutOfRangeException("ConnectionType passed in " + ConnectionType.ToString() + " was not recognized!");
            }
        }

        public List<ConnectionType> GetLiveConnectionTypes()
        {
            List<ConnectionType> connectionTypes = new List<ConnectionType>();

            // Dual is checked first because Left and Right report false when both slots share one
            // object, so a dual device is listed once, as Dual only.
            if (HasConnectedDevice(ConnectionType.Dual))
            {
                connectionTypes.Add(ConnectionType.Dual);
            }
            else
            {
                if (HasConnectedDevice(ConnectionType.Left))
                {
                    Debug.LogError(_left.DeviceSerial +" ");
                    connectionTypes.Add(ConnectionType.Left);
                }

                if (HasConnectedDevice(ConnectionType.Right))
                {
                    connectionTypes.Add(ConnectionType.Right);
                }
            }

            return connectionTypes;
        }

        /// <summary>
        /// A slot counts as Left or Right only if its device object is set and differs from the
        /// other slot's. After a Dual connection, Left and Right are false and Dual is true.
        /// </summary>
        public bool HasConnectedDevice(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Left:
                    return
                        _left.DeviceObject != null &&
                        _left.DeviceObject != _right.DeviceObject;

                case ConnectionType.Right:
                    return
                        _right.DeviceObject != null &&
                        _right.DeviceObject != _left.DeviceObject;

                case ConnectionType.Dual:
                    return
                        _left.DeviceObject != null &&
                        _right.DeviceObject != null &&
                        _left.DeviceObject == _right.DeviceObject;
                default:
                    throw new ArgumentException($"{nameof(connectionType)} was set to an invalid enumeration");
            }
        }

        public async Task<List<PRIBEVIODeviceInfo>> SearchForDevicesAsync()
        {
            Logger.Log("TestSearch - SearchForDevices - Start");
            // The dictionary is cleared only after the delay, so connections started during the
            // wait still find the previous results.
            await Task.Delay(_searchTime() * ConvertToSeconds);
            _referencesDict.Clear();
            
            Logger.Log(1, "TestSearch - SearchForDevices - End");
            
            // Each result gets its own new TestDevice, so two results never share a device object,
            // even with equal serials.
            var list = _results().Select(result =>
            {
                PRIBEVIO.DeviceInfo deviceInfo = new PRIBEVIO.DeviceInfo();

                PRIBEVIODeviceInfo pribevioDeviceInfo = new PRIBEVIODeviceInfo
                {
                    DeviceObject = new TestDevice(deviceInfo),
                    PRIBEVIODeviceType = result.DeviceModel,
                    DeviceSerial = result.SerialNumber,
                };

                _referencesDict.Add(pribevioDeviceInfo.DeviceSerial, result);

                return pribevioDeviceInfo;
            }).ToList();

            return list;
        }

        #endregion
    }

    internal partial class TestDevice : PRIBEVIO.Device
    {
        /// <summary>
        /// Only the base constructor runs, with the given info and a fixed 5000.
        /// </summary>
        public TestDevice(PRIBEVIO.DeviceInfo deviceInfo) : base(deviceInfo, 5000)
        {
        }
    }
    
    
}
