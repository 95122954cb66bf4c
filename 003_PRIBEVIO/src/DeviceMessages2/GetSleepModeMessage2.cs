using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Gets the current device sleep mode status.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetSleepModeMessage2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
		public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetSleepModeMessage;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetSleepModeMessage2()
            : this(null)
        {
            // Zero payload: the request is just the header with this message id.
            Initialize(PRIBEVIO.Messaging.Messages.GetSleepModeMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetSleepModeMessage2(byte[] byteData)
            : base(byteData)
        {
        }
    }
}
