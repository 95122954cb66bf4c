/*
 * Defines management of the left and right device slots. It holds both slots, raises
 * SlotsArgsChange with slot arguments, controls dual-device mode, and says whether a connection
 * type may connect. It also finds the slot for a connected device and needs an Initialize call.
 */
using System;
using Zenlanix.SDK.SDKDataModel;

namespace DeviceConnections
{
    public interface ISlotManager
    {
        void OnStateChanges(IDeviceSlot Left, IDeviceSlot Right);
        event Action<SlotsArgs> SlotsArgsChange;

        IDeviceSlot Left { get; set; }

        IDeviceSlot Right { get; set; }

        bool IsDualDevicesOn { get; }
        bool IsDualDevicesOptionEnabled { get; }

        /// <summary>
        /// This sets dual-device mode, which is read back through IsDualDevicesOn.
        /// </summary>
        void SetDualDevicesOn(bool isOn);

        bool CanConnect(ConnectionType ConnectionType);

        IDeviceSlot GetSlot(PRIBEVIODeviceInfo connectedDevice);

        void Initialize();
    }
}
