using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Response to a Host Public Key Request
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     Public Key (64 bytes)
    /// </summary>
    class HostPublicKeyResponse2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.HostPublicKeyResponse;

        /// <summary>
        /// Null when built with no bytes; otherwise a 64-byte copy taken from offset 6.
        /// </summary>
        private byte[] publicKey;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public HostPublicKeyResponse2()
            : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.HostPublicKeyResponse, 64);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public HostPublicKeyResponse2(byte[] byteData)
            : base(byteData)
        {
            if (byteData == null)
            {
                return;
            }
            // The key is always 64 bytes. byteData shorter than 70 bytes makes BlockCopy throw.
            int len = 64;

            SetPublicKey(new byte[len]);
            System.Buffer.BlockCopy(byteData, 6, this.GetPublicKey(), 0, len);

            // One non-zero byte is enough to accept the key.
            for (int i = 0; i < 64; i++)
            {
                if (this.GetPublicKey()[i] != 0x00)
                {
                    return;
                }
            }
            // All the bytes in the key are 0 which is not something valid.
            string desktopMessage = "Received an Public key of all zeros which is not valid";
            PRIBEVIO.DeviceAPI.WriteLog(desktopMessage, false, false, false, false, false);
            // Breaks into an attached debugger before throwing, so the received bytes can be
            // inspected.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
            // The constructor itself throws, so no message object exists for an all-zero key.
            throw new Exception(desktopMessage);
        }

        private void SetPublicKey(byte[] value)
        {
            publicKey = value;
        }

        /// <summary>
        /// Get the device's public key.
        /// </summary> 
        /// <returns></returns>
        public byte[] GetPublicKey()
        {
            return publicKey;
        }
    }
}
