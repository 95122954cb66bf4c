/*
 * Defines one device slot. It tracks a connection state and a description, and raises events when
 * the connection state or the auto-connecting flag changes. Its methods move the slot through
 * connecting, connected, failed, disconnecting and disconnected. It also holds a left or right
 * slot type, reports the device model, and subscribes to or unsubscribes from a device object.
 */
using Zenlanix.SDK.SDKDataModel;
using System;
using System.Threading.Tasks;

namespace DeviceConnections
{
    public interface IDeviceSlot
    {
        DeviceConnectionState ConnectionState { get; }

        SlotDescription Description { get; }

        event EventHandler<DeviceConnectionState> ConnectionStateChange;
        event EventHandler<bool> AutoConnectionChange;

        bool GetThisIsMyDevice();
        void SetThisIsMyDevice(bool isEnabled);
        void SetConnecting(SlotDescription description);

        void StartAutoConnecting(SlotDescription slotDescription);

        void SetFailed();
        void SetDisconnecting();
        void SetDisconnected();
        /// <summary>
        /// There are two overloads: one takes device info, slot type and the my-device flag; the
        /// other takes only a description.
        /// </summary>
        void SetConnected(PRIBEVIODeviceInfo pribevioDeviceInfo, ConnectionType SlotType, bool isMyDeviceEnable);

        void SetConnected(SlotDescription description);
        bool IsConnectingOrConnectedOrDisconnecting();
        bool IsConnectedOrDisconnecting();
        /// <summary>
        /// Here the slot type is settable, unlike the read-only SlotType on ISlot.
        /// </summary>
        Zenlanix.SDK.SDKDataModel.ConnectionType SlotType { get; set; }

        void SetRight();
        void SetLeft();

        bool IsLeft();

        bool IsRight();

        bool IsHawk();
        bool IsFalcon();

        void SubscribeToDevice(object deviceObject);
        void UnsubscribeFromDevice();
        Task<bool> DisconnectDeviceAsync();

        bool IsAutoConnecting { get; }

        void EndAutoConnecting();
    }
}
