using System;
using System.Security.Cryptography;
using PRIBEVIO.Messaging;

namespace ResponseMessages
{
    /// <summary>
    /// Description:
    ///    
    /// Response to a Status request.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    /// </summary>
    class GetStatusResponse2 : DeviceMessages.StatusChangedNotice
    {
#region Constants
        /// <summary>
        /// Message Type. Never Modify Me.
        /// </summary>
        public const PRIBEVIO.Messaging.Messages MessageId2 = PRIBEVIO.Messaging.Messages.GetStatusResponse;
#endregion Constants

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetStatusResponse2()
            : this(null)
        {
            // The id this message carries is set by Initialize here, with a 45-byte payload.
            // MessageId2 is only a named constant for that id.
            Initialize(PRIBEVIO.Messaging.Messages.GetStatusResponse, 45);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public GetStatusResponse2(byte[] byteData)
			: base(byteData)
		{
        }
    }
}
