using System;

namespace DeviceMessages2
{
   /// <summary>
    /// Description:
    ///    
    /// Sends a Public Key to the Device.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     KeyData - Public Key.
    ///     
    /// </summary>
    class HostPublicKeyRequest2 : PRIBEVIO.Messaging.Message
    {
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
		public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.HostPublicKeyRequest;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public HostPublicKeyRequest2()
            : this(null)
        {
            // 128-byte payload, so keys of up to 128 bytes fit.
            Initialize(PRIBEVIO.Messaging.Messages.HostPublicKeyRequest, 128);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public HostPublicKeyRequest2(byte[] byteData)
            : base(byteData)
        {
        }

        /// <summary>
        /// Set Host Public Key.
        /// </summary>
        /// <returns></returns>
        internal void SetPublicKey(byte[] prime)
        {
            // A key longer than the space after offset 6 makes BlockCopy throw.
            int offset = 6;
            // Copy the key starting at offset
            System.Buffer.BlockCopy(prime, 0, this.buffer, offset, prime.Length);

            // Zeroing the rest keeps bytes from an earlier, longer key out of the message. A
            // 64-byte key leaves 64 trailing zero bytes.
            offset += prime.Length;

            // And then zero out the rest
            for (int i=offset; i < this.buffer.Length; i++) System.Buffer.SetByte(this.buffer, i, 0x00);
        }
    }
}
