/*
 * Decodes the device's answer to a track-mode request. The byte-array constructor reads a 32-bit
 * result code at offset 6 and derives TrackModeSucceeded from it, and both results are exposed
 * read-only.
 */
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    class SetTrackModeResponse2 : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.SetTrackModeResponse;

        /// <summary>
        /// Passes null, so no result is parsed: a message built this way reports
        /// INVALID_TRACK_MODE_REQUESTED and false, and Initialize gives it no payload.
        /// </summary>
        public SetTrackModeResponse2() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.SetTrackModeResponse, 0);
        }

        bool _TrackModeSucceeded;
        TrackModeResponse _TrackModeResult = TrackModeResponse.INVALID_TRACK_MODE_REQUESTED;

        public SetTrackModeResponse2(byte[] b)
            : base(b)
        {
            if (null != b)
            {
                uint rawResult = ToUInt32(6);
                // The raw value is cast straight to the enum, so a code outside the enum is kept
                // as its number; success requires exactly TRACK_MODE_SET_SUCCESSFULLY.
                TrackModeResult = (TrackModeResponse)rawResult;
                TrackModeSucceeded = (TrackModeResult == TrackModeResponse.TRACK_MODE_SET_SUCCESSFULLY);
            }
        }

        /// <summary>
        /// External Property TrackModeResult
        /// </summary>
        public TrackModeResponse TrackModeResult
        {
            get
            {
                return _TrackModeResult;
            }

            private set
            {
                _TrackModeResult = value;
            }
        }

        /// <summary>
        /// External Property TrackModeSucceeded
        /// </summary>
        public bool TrackModeSucceeded
        {
            get
            {
                return _TrackModeSucceeded;
            }

            private set
            {
                _TrackModeSucceeded = value;
            }
        }
    }
}
