using System;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    ///    
    /// Response to a Device Time Request.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     UInt64  UtcTime         8 bytes
    ///     UInt32  UtcOffsetInt    4 bytes
    /// </summary>
    class GetDeviceTimeResponse2 : Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetDeviceTimeResponse;
        
		/// <summary>
        /// Create an empty message.
        /// </summary>
        public GetDeviceTimeResponse2()
            : this(null)
        {
            // 12 bytes = 8-byte UTC time + 4-byte offset.
            Initialize(PRIBEVIO.Messaging.Messages.GetDeviceTimeResponse, 12);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
		public GetDeviceTimeResponse2(byte[] byteData)
			: base(byteData)
		{
        }

        public PRIBEVIO.DeviceTimeData GetDeviceTime()
        {
            // UTC time occupies bytes 6 to 13 and the offset bytes 14 to 17. The offset is read as
            // signed, so negative offsets come through intact.
            return new PRIBEVIO.DeviceTimeData()
            {
                DeviceTimeUTC = this.ToUInt64(6),
                DeviceLocalTimeOffsetSeconds = this.ToInt32(14)
            };
        }
    }
}
