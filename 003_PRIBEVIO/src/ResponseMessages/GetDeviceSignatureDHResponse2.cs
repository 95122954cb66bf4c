using System;
using PRIBEVIO.Messaging;

namespace ResponseMessages
{
    /// <summary>
    /// Description:
    ///    
    /// Response to a device signature request. The device signs the challenge with the devices signing
    /// private key. The signature can be verified using the devices public key.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     UInt16         SigSize     2Bytes         
    ///     UInt16         KeySize     2Bytes
    ///     UInt8[KeySize] Sig         (Variable length)
    ///     UInt8[KeySize] Public Key  (Variable length)
    /// </summary>
    class GetDeviceSignatureDHResponse2 : DeviceMessages2.GetDeviceSignatureResponse2
    {
#region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceSignatureDHResponse;
#endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetDeviceSignatureDHResponse2()
            : this(null)
        {
            // The 1024-byte payload leaves room for the variable-length signature and key. Parsing
            // comes from the base class; only the message id differs.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceSignatureDHResponse, 1024);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public GetDeviceSignatureDHResponse2(byte[] byteData)
			: base(byteData)
		{
        }
    }
}
