/*
 * Read-only ISlot adapter over an IDeviceSlot. Every member reads the wrapped slot at call time,
 * so state changes show through without any refresh.
 */
using System;
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;

namespace DeviceConnections
{
    public class ViewSlot : ISlot
    {
        public ViewSlot(IDeviceSlot slot)
        {
            // A null slot is rejected at construction, so the members below can dereference _slot
            // freely.
            _slot = slot ?? throw new NullReferenceException();
        }

        private IDeviceSlot _slot { get; set; }

        private DeviceConnectionState _connectionState => _slot.ConnectionState;

        public ConnectionType SlotType => _slot.SlotType;

        public bool IsConnectingOrConnected()
        {
            // Disconnecting does not count here, unlike the slot's own
            // IsConnectingOrConnectedOrDisconnecting.
            return _connectionState == DeviceConnectionState.CONNECTING
                   || _connectionState == DeviceConnectionState.CONNECTED;
        }

        public bool IsHawk() => _slot.IsHawk();

        public bool IsFalcon() => _slot.IsFalcon();

        public bool IsAutoConnecting()
        {
            return _slot.IsAutoConnecting;
        }

        public bool IsRight() => _slot.IsRight();

        public bool IsLeft() => _slot.IsLeft();
    }
}
