using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Request a device signature for a recieved challenge string. The device signs the challenge with the devices 
    /// signing private key. The signature can be verified using the devices public key.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     UInt8[16] Challenge
    /// </summary>
    class GetDeviceSignatureDHMessage2 : PRIBEVIO.Messaging.Message
    {
        #region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceSignatureDHMessage;
        #endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetDeviceSignatureDHMessage2()
            : this(null)
        {
            // The 16-byte payload holds the challenge.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceSignatureDHMessage, 16);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetDeviceSignatureDHMessage2(byte[] byteData)
            : base(byteData)
        {
        }

        public void SetSignatureKey(byte[] challenge)
        {
            // Copies exactly 16 bytes. A shorter challenge array throws ArgumentException, and
            // bytes past 16 are ignored.
            System.Buffer.BlockCopy(challenge, 0, buffer, 6, 16);
        }

        public byte[] GetSignatureKey()
        {
            // Returns a fresh copy, so changing the result does not alter the message buffer.
            byte[] challenge = new byte[16];
            System.Buffer.BlockCopy(buffer, 6, challenge, 0, 16);
            return challenge;
        }
    }
}
