/*
 * Defines a read-only view of a slot: its connection type, auto-connect and connection status,
 * device model and side.
 */
using Zenlanix.SDK.SDKDataModel;

namespace DeviceConnections
{
    public interface ISlot
    {
        ConnectionType SlotType { get; }

        bool IsAutoConnecting();
        bool IsConnectingOrConnected();
        bool IsHawk();
        bool IsFalcon();
        bool IsRight();
        bool IsLeft();
    }
}
