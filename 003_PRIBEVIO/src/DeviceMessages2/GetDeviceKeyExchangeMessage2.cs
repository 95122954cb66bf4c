using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetDeviceKeyExchangeMessage2 : PRIBEVIO.Messaging.Message
    {
#region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceKeyExchangeMessage;
#endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetDeviceKeyExchangeMessage2()
            : this(null)
        {
            // Zero-length payload: the message is only its header, so the message id alone carries
            // the request.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceKeyExchangeMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetDeviceKeyExchangeMessage2(byte[] byteData)
            : base(byteData)
        {
        }
    }
}
