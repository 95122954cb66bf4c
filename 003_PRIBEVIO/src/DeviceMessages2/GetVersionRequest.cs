/*
 * Represents the firmware-version request, a message with no payload that goes out as a header
 * only.
 */
using PRIBEVIO;

namespace DeviceMessages2
{
    class GetVersionRequest : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetVersionMessage;

        public GetVersionRequest() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.GetVersionMessage, 0);
        }

        public GetVersionRequest(byte[] b)
            : base(b)
        { }
    }
}
