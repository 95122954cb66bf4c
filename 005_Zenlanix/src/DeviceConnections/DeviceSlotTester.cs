/*
 * Drives one device slot by hand from values set on the component, pushing connection states into
 * the slot taken from DeviceStateProvider. Start must run before any Set call, since it caches
 * that slot and copies SlotType onto it. SetConnected builds a SlotDescription from the serialized
 * fields and passes it on, while the two getters return defaults until the slot is cached.
 */
using System;
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;
// ReSharper disable ConvertSwitchStatementToSwitchExpression


namespace DeviceConnections
{
    public class DeviceSlotTester : MonoBehaviour
    {
        [SerializeField] public DeviceStateProvider DeviceStateProvider;
        [NonSerialized] public IDeviceSlot deviceStateManager;

        public ConnectionType SlotType;
        public Zenlanix.SDK.SDKDataModel.DeviceType DeviceType;
        public PRIBEVIO.ConnectionType ConnectionType;

        [SerializeField] private string SerialNumber;
        [SerializeField] private string Firmware;
        [SerializeField] private bool ThisIsMyDevice;

        [NonSerialized] public SlotDescription DeviceDescription;

        private void Awake()
        {
        }

        private void Start()
        {
            deviceStateManager = DeviceStateProvider.Slot;
            deviceStateManager.SlotType = SlotType;
        }

        public DeviceConnectionState GetConnectionState()
        {
            // Before Start has cached the slot, the state reads as DISCONNECTED instead of
            // throwing.
            if (deviceStateManager == null) return DeviceConnectionState.DISCONNECTED;
            return deviceStateManager.ConnectionState;
        }

        public string GetDeviceName()
        {
            // Returns an empty string when no slot is cached yet and the literal text null when
            // the slot has no description, so callers can tell the two cases apart.
            if (deviceStateManager == null) return "";
            if (deviceStateManager.Description == null) return "null";
            return deviceStateManager.Description.DeviceModel.ToString();
        }

        public void SetConnecting()
        {
            deviceStateManager.SetConnecting(DeviceDescription);
        }

        public void SetConnected()
        {
            deviceStateManager.SlotType = SlotType;

            DeviceDescription = new SlotDescription(ThisIsMyDevice, SlotType, DeviceType, SerialNumber, ConnectionType,
                Firmware, false);

            deviceStateManager.SetConnected(DeviceDescription);
        }

        public void SetFailed()
        {
            deviceStateManager.SetFailed();
        }

        public void SetDisconnected()
        {
            deviceStateManager.SetDisconnected();
        }
    }
}
