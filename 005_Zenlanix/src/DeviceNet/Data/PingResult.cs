/*
 * Result code in a ping reply, stored as uint: 0 means the ping type was invalid and 1 means
 * success.
 */
namespace DeviceNet.Data
{
    internal enum PingResult : uint
    {
        InvalidType = 0,
        Success = 1
    }
}
