using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.Extensions;
using DeviceConnections;
using Zenlanix.Extensions;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;

// ReSharper disable once CheckNamespace
namespace DeviceConnections
{
    /// <summary>
    /// Backs the device search screen. FetchDevicesAsync asks the connector for devices, drops any
    /// device whose serial a slot is currently auto-connecting to, and maps the rest to DeviceItem
    /// with a transport label. ConnectToDeviceAsync sends a device to the connector under this
    /// model's slot type, except for Hmt and PhoneManager devices, which always go to Left.
    /// SlotAvailableToConnect reports whether the single slot given at construction is idle.
    /// </summary>
    internal class DeviceSearchModel : IDeviceSearchModel
    {
        private ConnectionType _connectionType;
        private IDeviceConnector _deviceConnector;
        private IDeviceSlot _deviceSlot;
        private ISlotManager _slotManager;

        public DeviceSearchModel(IDeviceConnector deviceConnector, ISlotManager slotManager, IDeviceSlot deviceSlot)
        {
            _deviceConnector = deviceConnector;
            _deviceSlot = deviceSlot;
            _slotManager = slotManager;
            // Captured once; the default connection type does not follow later changes to the
            // slot.
            _connectionType = deviceSlot.SlotType;
        }

        public async Task<bool> ConnectToDeviceAsync(DeviceItem device)
        {
            // Example: a model built with the right slot connects most devices as Right, but an
            // Hmt device is sent as Left.
            var connectionType = _connectionType;
            if (device.DeviceType == DeviceType.Hmt || device.DeviceType == DeviceType.PhoneManager)
            {
                connectionType = ConnectionType.Left;
            }

            var connectResult = await _deviceConnector.AttemptDeviceConnectionAsync(device.DeviceInfo, connectionType);
            // Only the success flag (Item1) of the connector's result is used.
            return connectResult.Item1;
        }

        public async Task<List<DeviceItem>> FetchDevicesAsync()
        {
            Logger.Log("SDK - DeviceSearchModelFetchDevices 1");
            var result = (await _deviceConnector.SearchForDevicesAsync()).Where(
                device => {
                    // The && short-circuits, so Description is only read while a slot is
                    // auto-connecting. Contains is a substring test: a slot serial "AB123" also
                    // hides a device whose serial is "123".
                    bool leftBeingConnectedTo = _slotManager.Left.IsAutoConnecting && _slotManager.Left.Description.SerialNumber.Contains(device.DeviceSerial);
                    bool rightBeingConnectedTo = _slotManager.Right.IsAutoConnecting && _slotManager.Right.Description.SerialNumber.Contains(device.DeviceSerial);
                    return !(leftBeingConnectedTo || rightBeingConnectedTo);
                }).ToList();

            Logger.Log(1, "SDK - DeviceSearchModelFetchDevices 2");
            return result
                    .Select(info =>
                    {

                        // Every case below either assigns this or throws, so the empty initial
                        // value is never returned.
                        string connectionType = "";
                        var devConnType = ServiceLocator.Instance.DeviceConnectionHandler.GetDeviceHardwareConnectionType(info.DeviceObject);
                        switch (devConnType)
                        {
                            case PRIBEVIO.ConnectionType.Wifi:
                                connectionType = PRIBEVIO.ConnectionType.Wifi.ToString();// WIFI
                                break;
                            case PRIBEVIO.ConnectionType.USB:
                                connectionType = PRIBEVIO.ConnectionType.USB.ToString();
                                break;
                            case PRIBEVIO.ConnectionType.BLUETOOTH:
                                connectionType = PRIBEVIO.ConnectionType.BLUETOOTH.ToString();
                                break;
                            // BLE is reported with the BLUETOOTH label, so both transports show
                            // the same Type text.
                            case PRIBEVIO.ConnectionType.BLE:
                                connectionType = PRIBEVIO.ConnectionType.BLUETOOTH.ToString();
                                break;
                            case PRIBEVIO.ConnectionType.Ethernet:
                                connectionType = PRIBEVIO.ConnectionType.Ethernet.ToString();
                                break;
                            default:
                                // Thrown inside Select, so one unsupported device fails the whole
                                // fetch and no partial list is returned. The presenter's
                                // RefreshAsync catches it.
                                throw new System.Exception($"Unsupported connection type: {devConnType} for device: {info.PRIBEVIODeviceType} with serial: {info.DeviceSerial} and name: {info.GetName()}");
                        }

                        return new DeviceItem
                        {
                            Name = info.GetName(),
                            Serial = info.DeviceSerial,
                            DeviceInfo = info,
                            ConnectionType = info.GetConnectionType(),
                            DeviceType = info.PRIBEVIODeviceType,
                            HmtConnected = info.IsHMTConnected(),
                            Type = connectionType
                        };
                    }).ToList();
        }

        public bool SlotAvailableToConnect()
        {
            Logger.Log("SlotAvailableToConnect - " + _deviceSlot.SlotType);
            // Free means not connecting, connected or disconnecting.
            return !_deviceSlot.IsConnectingOrConnectedOrDisconnecting();
        }
    }
}
