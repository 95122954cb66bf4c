// The IDeviceConnector members of the editor's mock connector. Its devices never drop by themselves, so it raises no disconnect of its own
// and needs no set-up; the connect checks follow DeviceConnectionHandler's rules: a shared (Single) connection blocks
// both slots and needs both free, and only the dual-only models may take it.
using System;
using Zenlanix.SDK.SDKDataModel;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;

namespace DeviceConnections
{
    partial class MockEditorConnector
    {
        public Action<PRIBEVIODeviceInfo, ConnectionType> OnDeviceDisconnected { get; set; }

        public void Initialize()
        {
        }

        public Action<PRIBEVIODeviceInfo, ConnectionType> GetOnDeviceDisconnectedAction()
        {
            return OnDeviceDisconnected;
        }

        public bool CanConnectDevice(ConnectionType ConnectionType)
        {
            switch (ConnectionType)
            {
                case ConnectionType.Left:
                    return !HasConnectedDevice(ConnectionType.Left) && !HasConnectedDevice(ConnectionType.Dual);
                case ConnectionType.Right:
                    return !HasConnectedDevice(ConnectionType.Right) && !HasConnectedDevice(ConnectionType.Dual);
                case ConnectionType.Dual:
                    return !HasConnectedDevice(ConnectionType.Left) && !HasConnectedDevice(ConnectionType.Right) &&
                           !HasConnectedDevice(ConnectionType.Dual);
                default:
                    throw new ArgumentException($"{nameof(ConnectionType)} was set to an invalid enumeration");
            }
        }

        public bool IsValidConnectionType(DeviceType deviceType, ConnectionType ConnectionType)
        {
            bool dualOnly = deviceType == DeviceType.GCHawk || deviceType == DeviceType.UnknownPRIBEVIOHardware;
            return dualOnly ? ConnectionType == ConnectionType.Dual : ConnectionType != ConnectionType.Dual;
        }
    }
}
