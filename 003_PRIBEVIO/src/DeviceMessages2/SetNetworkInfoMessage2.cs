using System;
using System.Linq;

namespace DeviceMessages2
{
       /// <summary>
    /// Description:
    /// 
    /// This message is sent to set the Network Information on a device
    /// 
    /// </summary>
    class SetNetworkInfoMessage2 : PRIBEVIO.Messaging.Message
    {
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
		public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.SetNetworkInfoMessage;
 
        /// <summary>
        /// Create an empty message.
        /// </summary>
        public SetNetworkInfoMessage2()
            : this(null)
        {
            // 101 bytes = interface 1 + enabled 1 + SSID 33 + passphrase 65 + extra flag 1.
            Initialize(PRIBEVIO.Messaging.Messages.SetNetworkInfoMessage, 101);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public SetNetworkInfoMessage2(byte[] byteData) 
            : base(byteData)
        {
        }

        /// <summary>
        /// Get Network Interface.
        /// </summary>
        /// <returns></returns>
        public PRIBEVIO.Device.NetworkInterface GetInterface()
        {
            return (PRIBEVIO.Device.NetworkInterface)buffer[6];
        }

        /// <summary>
        /// Set Network Interface.
        /// </summary>
        public void SetInterface(PRIBEVIO.Device.NetworkInterface value)
        {
            // Convert.ToByte throws OverflowException for an enum value outside 0 to 255.
            buffer[6] = (byte)Convert.ToByte(value);
        }

        /// <summary>
        /// 0 = disabled, 1 = enabled
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled()
        {
            // Any non-zero byte reads as enabled.
            return buffer[7] != 0;
        }

        public void SetEnabled(bool value)
        {
            buffer[7] = (byte)(value ? 1 : 0);
        }

        public string GetSsid()
        {
            // Reads 33 bytes, 8 to 40, so the terminator slot is included.
            return PRIBEVIO.Messaging.Message.ByteArrayToString(buffer, 8, 33, true, false);
        }

        public void SetSsid(string value)
        {
            SetString(value, buffer, 8, 32);
            // The text field is 32 bytes. Byte 40 is forced to zero so a full 32-character SSID
            // still ends with a terminator.
            buffer[40] = 0;
        }

        public string GetPassphrase()
        {
            return PRIBEVIO.Messaging.Message.ByteArrayToString(buffer, 41, 65, true, false);
        }

        public void SetPassphrase(string value)
        {
            SetString(value, buffer, 41, 64);
            // Same rule for the passphrase: 64 bytes at 41 to 104, with the terminator at 105.
            buffer[105] = 0;
        }

        public bool GetExtraFlag()
        {
            // Last payload byte: 106 = 6 + 101 - 1.
            return buffer[106] != 0;
        }

        public void SetExtraFlag(bool value)
        {
            buffer[106] = (byte)(value ? 1 : 0);
        }
    }
}
