/*
 * Carries the requested tracking mode as a 32-bit field at offset 6 of a 4-byte payload.
 */
using PRIBEVIO;

namespace DeviceMessages
{
    class SetTrackModeRequest : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.SetTrackModeMessage; 
        public SetTrackModeRequest() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.SetTrackModeMessage, 4);
        }

        public SetTrackModeRequest(byte[] b) : base (b)
        { }

        /// <summary>
        /// External Property TrackMode
        /// </summary>
        public TrackingMode TrackMode
        {
            get
            {
                // Only the low byte counts in both directions: the setter zero-extends the byte
                // and the getter drops the upper 24 bits, so a stored 0x105 reads as 5.
                return (TrackingMode)(byte)ToUInt32(6);
            }

            set
            {
                SetField((uint)(byte)value, 6);
            }
        }
    }
}
