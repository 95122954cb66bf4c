// The device slot a connection fills. Left and Right hold one device each, Dual one device in both, Any asks for
// whichever is free. Callers that named the same slots otherwise (LeftSlot/SINGLELEFT/Hawk, RightSlot/SINGLERIGHT/Falcon,
// DualGo/DUAL/BOTH/Single/Plm, and BLUETOOTH/USB for the left/right slots of SearchConnector) are pointed here.
namespace Zenlanix.SDK.SDKDataModel
{
    public enum ConnectionType
    {
        Left,
        Right,
        Dual,
        Any
    }
}
