/*
 * Ping type code, stored as uint; Ping = 1 is the only defined value, so 0 is not a valid type.
 */
namespace DeviceNet.Data
{
    internal enum PingType : uint
    {
        Ping = 1
    }
}
