using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Issues a command to unlock a subscribed tracking mode.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     UInt8[16] Key data
    /// </summary>
    class UnlockDeviceDHMessage2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.UnlockDeviceDHMessage;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public UnlockDeviceDHMessage2()
            : this(null)
        {
            // 16-byte payload for the key data.
            Initialize(PRIBEVIO.Messaging.Messages.UnlockDeviceDHMessage, 16);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public UnlockDeviceDHMessage2(byte[] byteData)
            : base(byteData)
        {
        }

        public void SetDhKey(byte[] challenge)
        {
            // Exactly 16 bytes are copied to offset 6. A shorter array throws, and a longer one is
            // cut to 16.
            System.Buffer.BlockCopy(challenge, 0, buffer, 6, 16);
        }
    }
}
