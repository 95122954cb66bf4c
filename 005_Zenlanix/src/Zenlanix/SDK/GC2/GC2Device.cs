// A GC2 unit as the device layer keeps it: its serial, firmware, the link it was found on, whether a club head unit
// (HMT) is attached, and the disconnect it reports. No GC2 transport is part of the SDK here, so none is ever found.
using System;
using System.ComponentModel;

namespace Zenlanix.SDK.GC2
{
    public class GC2Device : INotifyPropertyChanged
    {
        public enum ConnectionType
        {
            GREENCOMM_WIRELESS_CONNECTION,
            SERIAL_PORT,
            WIFI_DIRECT,
            REDIRECT
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<EventArgs> OnDisconnect;

        public ConnectionType mConnectionType;

        private bool _hmtConnected;

        public GC2Device(string serial, string firmware, ConnectionType connectionType)
        {
            Serial = serial;
            Firmware = firmware;
            mConnectionType = connectionType;
        }

        public string Serial { get; }

        public string Firmware { get; }

        public bool IsConnected { get; private set; }

        public bool HMTConnected
        {
            get => _hmtConnected;
            set
            {
                if (_hmtConnected == value) return;
                _hmtConnected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HMTConnected)));
            }
        }

        public bool Connect()
        {
            IsConnected = true;
            return true;
        }

        public void Disconnect()
        {
            if (!IsConnected) return;
            IsConnected = false;
            OnDisconnect?.Invoke(this, EventArgs.Empty);
        }
    }
}
