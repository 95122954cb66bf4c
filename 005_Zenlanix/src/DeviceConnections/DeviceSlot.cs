/*
 * Adds real disconnection to the base slot by passing the stored device info to a connector
 * injected at construction; the constructor also fixes the slot side and rejects a null connector.
 */
using System;
using System.Threading.Tasks;

namespace DeviceConnections
{
    public class DeviceSlot : BaseDeviceSlot
    {
        IDeviceConnector _deviceConnector;
        public DeviceSlot(IDeviceConnector deviceConnector, Zenlanix.SDK.SDKDataModel.ConnectionType connectionType)
        {
            SlotType = connectionType;
            _deviceConnector = deviceConnector??throw new ArgumentNullException();
        }
        /// <summary>
        /// Throws before contacting the connector when the stored info holds no device object;
        /// otherwise it returns whatever the connector reports.
        /// </summary>
        public override async Task<bool> DisconnectDeviceAsync() 
        {
            if (_deviceConnector == null)
            { 
                throw new NullReferenceException("Connector missing"); 
            }
            // _deviceInfo is set only by SetConnected(PRIBEVIODeviceInfo, ...), so calling this after
            // the description-only overload throws on _deviceInfo itself.
            if (_deviceInfo.DeviceObject == null)
            { 
                throw new NullReferenceException("Device info not in slot"); 
            }
            return await _deviceConnector.AttemptDeviceDisconnectionAsync(_deviceInfo);
        }

    }
}
