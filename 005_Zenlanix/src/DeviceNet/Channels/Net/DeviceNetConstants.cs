/*
 * Default timeouts in milliseconds for channel calls: 500 for ordinary requests and 5000 for the
 * connection-check ping.
 */
namespace DeviceNet.Channels.Net
{
    static class DeviceNetConstants
    {
        public const double DefaultTimeout = 500;
        public const double IsConnectedPingTimeout = 5000;
    }
}
