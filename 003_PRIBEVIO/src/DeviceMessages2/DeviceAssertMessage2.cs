using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Notifies a host device that an internal assert triggered in the device firmware.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> HOST      (OUT)
    ///
    /// Input Format:
    ///     UInt8[8]   Assert string
    ///     UInt8[256] End user assert string
    /// </summary>
    class DeviceAssertMessage2 : PRIBEVIO.Messaging.Message
    {
        #region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.DeviceAssertMessage;
        /// <summary>
        /// Message Size. Never Modify Me.
        /// </summary>
        public const ushort DeviceAssertSize = 264;

        #endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public DeviceAssertMessage2()
            : this(null)
        {
            // 264 bytes = 8-byte assert string + 256-byte end-user string.
            Initialize(PRIBEVIO.Messaging.Messages.DeviceAssertMessage, DeviceAssertMessage2.DeviceAssertSize);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public DeviceAssertMessage2(byte[] byteData)
            : base(byteData)
        {
        }

        public PRIBEVIO.DeviceAssertData GetAssertData()
        {
            uint MessageHeaderSize = this.SizeFromHeader();
            PRIBEVIO.DeviceAssertData deviceAssertData = new PRIBEVIO.DeviceAssertData()
            {
                DeviceAssertString = "Empty Assert String",
                DeviceAssertEndUserString = String.Format("Assert String Size: {0}\t(no bytes received)", MessageHeaderSize)
            };
            // Strings are decoded only when the header size is exactly 264. Any other size,
            // including 0, returns the placeholder text showing the size that arrived.
            if (MessageHeaderSize == DeviceAssertSize)
            {
                deviceAssertData.DeviceAssertString = GetString(6, 8);
                // The end-user string starts at 14 = 6 + 8, right after the short assert string.
                deviceAssertData.DeviceAssertEndUserString = GetString(14, 256);
            }
            return deviceAssertData;
        }

        public void SetAssertData(PRIBEVIO.DeviceAssertData deviceAssertData)
        {
            // Offsets and lengths must match the ones GetAssertData reads.
            SetString(deviceAssertData.DeviceAssertString, buffer, 6, 8);
            SetString(deviceAssertData.DeviceAssertEndUserString, buffer, 14, 256);
        }

        /// <summary>
        /// Return a pretty formatted string of this object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetAssertData().ToString();
        }
    }
}
