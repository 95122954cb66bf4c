/*
 * Defines the main device model: it exposes the left and right slots and a settings state with a
 * change event, and takes toggles for only-device auto-connect and dual devices.
 */
using Zenlanix.SDK.SDKDataModel;
using System;

namespace DeviceConnections
{
    public interface IDeviceMainModel
    {
        event EventHandler<DeviceSettingsState> SettingsStateChange;
        DeviceSettingsState SettingsState { get; }
        IDeviceSlot GetRightSlot();
        IDeviceSlot GetLeftSlot();

        void TurnAutoConnectForOnlyDevice(bool isOn);
        void EnableDualDevices(bool isOn);
    }
}
