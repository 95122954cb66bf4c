using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Gets all subscription information, including trials available, current state of subscription/trials, and serial numbers.
    /// 
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetSubscriptionInfoMessage2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
		public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetSubscriptionInfoMessage;
        
		/// <summary>
        /// Create an empty message.
        /// </summary>
        public GetSubscriptionInfoMessage2()
            : this(null)
        {
            // Zero payload: the request carries no fields, only the header with this message id.
            Initialize(PRIBEVIO.Messaging.Messages.GetSubscriptionInfoMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetSubscriptionInfoMessage2(byte[] byteData)
            : base(byteData)
        {
        }
    }
}
