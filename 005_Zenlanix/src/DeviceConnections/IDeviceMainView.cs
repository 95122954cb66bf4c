/*
 * Defines the view for the main device screen. It adds and removes the left and right slot panels,
 * shows or hides titles and handedness, and opens search for a given slot. It also shows the
 * dual-devices option in one of four combinations.
 */
namespace DeviceConnections
{
    public interface IDeviceMainView
    {
        void EnableDualDeviesOption(bool isDualDevicesOptionEnabled);
        void SetAutoConnectionWithOnlyDeviceOn(bool isOn);
        void SetDualDeviesOn(bool isOn);
        void AddLeftDeviceSlot();
        void AddRightDeviceSlot();
        void RemoveRightDeviceSlot();
        void RemoveLeftDeviceSlot();
        void HideRightDeviceTitle();
        void HideLeftDeviceHandedness();
        void ShowRightDeviceHandedness();
        void ShowLeftDeviceHandedness();
        void ShowSearch(IDeviceSlot slot);

        /// <summary>
        /// These four methods cover each pairing of on or off with enabled or disabled.
        /// </summary>
        void ShowDualDevicesOnAndEnabled();
        void ShowDualDevicesOnAndShowDisabled();
        void ShowDualDevicesOffAndEnabled();
        void ShowDualDevicesOffAndDiabled();
    }
}
