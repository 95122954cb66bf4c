using System;

namespace PRIBEVIO.Messaging
{
   /// <summary>
    /// Description:
    /// 
    /// This is a response to a SetNetworkInfoMessage. 
    /// 
    /// </summary>
    public class SetNetworkInfoResponse : Message
    {
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        internal new const Messages MessageId = Messages.SetNetworkInfoResponse;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        internal SetNetworkInfoResponse()
            : this(null)
        {
            // 257 bytes = 1 result byte + 256-byte result string.
            Initialize(Messages.SetNetworkInfoResponse, 257);
        }
        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        internal SetNetworkInfoResponse(byte[] byteData)
            : base(byteData)
        { }

        /// <summary>
        /// Get Result.
        /// 0 = OK, 1 = Failed
        /// </summary>
        /// <returns></returns>
        public byte Result
        {
            get
            {
                // Values other than 0 and 1 are returned as they are; nothing here checks them.
                return buffer[6];
            }
            internal set
            {
                buffer[6] = (byte)Convert.ToByte(value);
            }
        }

        /// <summary>
        /// Get Result String
        /// </summary>
        /// <returns></returns>
        public string ResultString
        {
            get
            {
                // The string occupies bytes 7 to 262, right after the result byte.
                return ByteArrayToString(buffer, 7, 256, true, false);
            }
            internal set
            {
                SetString(value, buffer, 7, 256);
            }
        }
    }
}
