/*
 * Checks or builds an 8-byte ping reply made of two 32-bit fields at offsets 6 and 10.
 */
using PRIBEVIO;

namespace DeviceMessages
{
    class PingResponse2 : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.PingResponse;
        private const uint DeviceVerification = 0xFFFFAA50;

        public PingResponse2() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.PingResponse, 8);
        }

        public PingResponse2(byte[] b)
            : base(b)
        { }
        
        public bool IsPingValid()
        {
            int offset = 6;
            // The reply is valid only when the first field is exactly 1 and the second equals
            // DeviceVerification; any other value in either field fails.
            bool echo = ToUInt32(offset) == 1;
            offset += 4;
            bool verification = ToUInt32(offset) == DeviceVerification;
            offset += 4;
            return echo && verification;
        }

        /// <summary>
        /// A reply built here passes IsPingValid only if number equals DeviceVerification.
        /// </summary>
        public void SetPingToken(uint number)
        {
            int offset = 6;
            this.SetField(1, offset);
            offset += 4;
            this.SetField(number, offset);
            offset += 4;
        }
    }
}
