using System;
using System.Text;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Response to a Subscription Information Request.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     JSON Data
    /// </summary>
    class GetSubscriptionInfoResponse2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetSubscriptionInfoResponse;

        /// <summary>
        /// A json string of the SubscriptionInfo information from FORCE.
        /// </summary>
        private string jsonString;

        private void SetResponseText(string value)
        {
            jsonString = value;
        }

        public string GetResponseText()
        {
            return jsonString;
        }

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetSubscriptionInfoResponse2()
            : this(null)
        {
            // Reserves 1024 payload bytes. The text is parsed only in the byte[] constructor, so
            // GetResponseText stays null for a message made this way.
            Initialize(PRIBEVIO.Messaging.Messages.GetSubscriptionInfoResponse, 1024);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public GetSubscriptionInfoResponse2(byte[] byteData)
			: base(byteData)
		{
            if (byteData == null)
            {
                return;
            }
            // Everything after the 6-byte header is the JSON text. byteData must be at least 6
            // bytes long, or the array size goes negative.
            int size = byteData.Length - 6;
            byte[] tmp = new byte[size];
            System.Buffer.BlockCopy(byteData, 6, tmp, 0, size);
            SetResponseText(Encoding.UTF8.GetString(tmp));
            // NUL padding is removed wherever it occurs in the text, not only at the end.
            SetResponseText(GetResponseText().Replace("\x00".ToString(), string.Empty));
        }
    }
}
