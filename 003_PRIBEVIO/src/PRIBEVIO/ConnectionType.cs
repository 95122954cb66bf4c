// How a device is reached. The default value is "undefined", which TcpDevice.Refresh treats as Wi-Fi. Callers in
// 005 also name BLUETOOTH.
namespace PRIBEVIO
{
    public enum ConnectionType
    {
        ConnectionUndefined = 0,
        USB,
        Local,
        Remote,
        Wifi,
        WifiDirect,
        // named by 005's device connection code
        BLUETOOTH,
        Ethernet,
        BLE,
        Hotspot,
        Unknown
    }
}
