/*
 * Serializable record of one device connection outcome: device model, success flag, connect and
 * disconnect times, and serial number. Each value lives in a private backing field, which is what
 * field-based serializers store. The public properties have private setters, so code outside the
 * class can read the values but not change them.
 */
using PRIBEVIO;
using System;
using Zenlanix.SDK.SDKDataModel;

// ReSharper disable once CheckNamespace
namespace DeviceConnections
{
    [Serializable]
    public class DeviceSearchResult
    {
        private DeviceType _deviceModel;

        private bool _connectSuccess;

        private int _connectTime;

        private int _disconnectTime;

        private string _serialNumber;

        public DeviceType DeviceModel
        {
            get => _deviceModel;
            private set => _deviceModel = value;
        }

        public bool ConnectSuccess
        {
            get => _connectSuccess;
            private set => _connectSuccess = value;
        }

        public int ConnectTime
        {
            get => _connectTime;
            private set => _connectTime = value;
        }

        public int DisconnectTime
        {
            get => _disconnectTime;
            private set => _disconnectTime = value;
        }

        public string SerialNumber
        {
            get => _serialNumber;
            private set => _serialNumber = value;
        }
    }
}
