/*
 * 16-bit message IDs shared by all devices, used as the IDs that the send-and-receive calls wait
 * for.
 */
namespace DeviceNet.Data
{
    internal static class MessageID
    {
        /// <summary>
        /// The low-numbered IDs are not paired that way; PingHost 0x0030 is followed by
        /// PingHostResponse 0x0031.
        /// </summary>
        public const ushort DeviceAlive = 0x0020;
        public const ushort HostAlive = 0x0021;
        public const ushort DeviceAliveReceived = 0x0022;
        public const ushort MessageNotSupported = 0x0028;
        public const ushort PingHost = 0x0030;
        public const ushort PingHostResponse = 0x0031;
        public const ushort SetAutoShotSaveMode = 0x0032;
        public const ushort SavedBallShot = 0x0033;
        public const ushort SavedClubShot = 0x0034;
        public const ushort Error = 0x0035;
        public const ushort ErrorAck = 0x0036;

        /// <summary>
        /// Request and response pairs in this range differ by 0x1000: 0x010D is answered by 0x110D,
        /// and 0x0200 by 0x1200.
        /// </summary>
        public const ushort GetLastShotFile = 0x010D; //  269
        public const ushort GetLastShotFileResponse = 0x110D; // 4365

        public const ushort Ping = 0x0200; //  512
        public const ushort PingResponse = 0x1200; // 4608

        public const ushort GetDeviceInfo = 0x0202; //  514
        public const ushort GetDeviceInfoResp = 0x1202; // 4610
    }
}
