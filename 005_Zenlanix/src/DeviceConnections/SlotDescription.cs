/*
 * Holds the data shown on a device slot card, and raises INotifyPropertyChanged only for
 * HMTConnected, so watchers such as SlotViewModel learn when the HMT link changes. The full
 * constructor takes each value directly. The device-info constructor reads the type and serial
 * from the info object and asks the connection handler for the connection type and firmware.
 */
using Zenlanix.SDK.SDKDataModel;
using PRIBEVIO;
using System.ComponentModel;
using System;
using Assets.Scripts.Zenlanix.Extensions;
using FSXConnectionType = Zenlanix.SDK.SDKDataModel.ConnectionType;

namespace DeviceConnections
{
    [Serializable]
    public class SlotDescription : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public bool ThisIsMyDevice;
        public FSXConnectionType SlotType;
        public Zenlanix.SDK.SDKDataModel.DeviceType DeviceModel;
        public string SerialNumber;
        public PRIBEVIO.ConnectionType ConnectionType;
        public string Firmware;
        public string ModelVariant;


        private bool _hmtConnected = false;

        private const string PropertyName = "HMTConnected";
        /// <summary>
        /// Raises PropertyChanged, named HMTConnected, only when the value actually flips; setting
        /// true twice notifies once.
        /// </summary>
        public bool HMTConnected
        {
            get => _hmtConnected;
            set 
            {
                bool wasConnected = _hmtConnected;
                _hmtConnected = value;
                if (wasConnected != _hmtConnected)
                {
                    OnPropertyChanged(PropertyName);
                }
            }
        }
        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Leaves all fields at their defaults, so ModelVariant is null here, unlike in the
        /// device-info constructor.
        /// </summary>
        public SlotDescription()
        {
        }

        public SlotDescription(bool thisIsMyDevice, FSXConnectionType slotType, Zenlanix.SDK.SDKDataModel.DeviceType deviceModel, string serialNumber, PRIBEVIO.ConnectionType connectionType, string firmware, bool hmtConnected)
        {
            ThisIsMyDevice = thisIsMyDevice;
            SlotType = slotType;
            DeviceModel = deviceModel;
            SerialNumber = serialNumber;
            ConnectionType = connectionType;
            Firmware = firmware;
            // Assigning through the property raises PropertyChanged when the value is true, but no
            // handler can be attached yet during construction.
            HMTConnected = hmtConnected;
        }

        public SlotDescription(bool thisIsMyDevice, FSXConnectionType slotType, PRIBEVIODeviceInfo pribevioDeviceInfo)
        {
            ThisIsMyDevice = thisIsMyDevice;
            SlotType = slotType;
            DeviceModel = pribevioDeviceInfo.PRIBEVIODeviceType;
            SerialNumber = pribevioDeviceInfo.DeviceSerial;
            // The connection type and firmware come from the global ServiceLocator handler, so it
            // must be available when this constructor runs.
            ConnectionType = ServiceLocator.Instance.DeviceConnectionHandler.GetDeviceHardwareConnectionType(pribevioDeviceInfo.DeviceObject);
            Firmware = ServiceLocator.Instance.DeviceConnectionHandler.GetDeviceHardwareFirmware(pribevioDeviceInfo.DeviceObject);
            HMTConnected = pribevioDeviceInfo.IsHMTConnected();
            // The model variant is only known for PRIBEVIO.Device objects. Any other device object gets
            // an empty variant, never null.
            if (pribevioDeviceInfo.DeviceObject is PRIBEVIO.Device device)
            {
                ModelVariant = device.Info.ModelVariant;
            }
            else
            {
                ModelVariant = "";
            }
        }
    }
}
