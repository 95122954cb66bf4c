using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
   /// <summary>
    /// Description:
    ///    
    /// Request a device UTC time & local time offset.
    ///
    /// Packet transfer direction:
    /// 
    ///     Host --> Promote      (OUT)
    ///
    /// Input Format:
    ///     Null
    /// </summary>
    class GetDeviceTimeMessage2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceTimeMessage;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetDeviceTimeMessage2()
            : this(null)
        {
            // No payload: the message id alone asks for the time.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceTimeMessage, 0);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetDeviceTimeMessage2(byte[] byteData)
            : base(byteData)
        {
        }
    }
}
