using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Gets the tracking mode, password, subscription details, unlocking status, 
    /// and BLE settings.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetStatusMessage2 : PRIBEVIO.Messaging.Message
    {
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetStatusMessage;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetStatusMessage2()
            : this(null)
        {
            // Zero payload: the header and message id alone make up the request.
            Initialize(PRIBEVIO.Messaging.Messages.GetStatusMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public GetStatusMessage2(byte[] byteData)
			: base(byteData)
		{
        }
    }
}
