/*
 * Builds an 8-byte ping payload holding the value 1 at offset 6 and PingVerification at offset 10;
 * GetPingToken reads that second field back.
 */
using PRIBEVIO;

namespace DeviceMessages
{
    class PingRequest2 : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.PingRequest;

        public PingRequest2() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.PingRequest, 8);
            int offset = 6;
            this.SetField(1, offset);
            offset += 4;
            this.SetField(PingVerification, offset);
            offset += 4;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this value is already set when
        /// the parameterless constructor writes it.
        /// </summary>
        private uint PingVerification = 0x55AF;

        public PingRequest2(byte[] b)
            : base(b)
        { }
        
        public uint GetPingToken()
        {
            return ToUInt32(10);
        }
    }
}
