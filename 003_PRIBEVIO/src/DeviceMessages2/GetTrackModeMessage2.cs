using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Gets the tracking mode statuses.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetTrackModeMessage2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
		public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetTrackModeMessage;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetTrackModeMessage2()
            : this(null)
        {
            // Zero payload: the header with this message id is the whole request.
            Initialize(PRIBEVIO.Messaging.Messages.GetTrackModeMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetTrackModeMessage2(byte[] byteData)
            : base(byteData)
        {
        }
    }
}
