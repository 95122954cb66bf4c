using System;
using System.Collections.Generic;
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages2
{
    /// <summary>
    /// Description:
    /// 
    /// Response to a Tracking Mode request.
    ///
    /// Packet transfer direction:
    /// 
    ///     Promote --> Host      (OUT)
    ///
    /// Input Format:
    ///     UInt8  current trackingMode             1byte
    ///     UInt32 supported trackingMode           4bytes
    ///     UInt32 enabled trackingMode             4bytes
    ///     UInt32 trial trackingMode               4bytes
    ///     UInt16 trial days remaining (per mode)  2bytes per tracking mode
    /// </summary>
    class GetTrackModeResponse2 : PRIBEVIO.Messaging.Message
    {
		/// <summary>
		/// Message Type. Never Modify Me.
		/// </summary>
	    public new const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetTrackModeResponse;

        /// <summary>
        /// In firmware each tracking mode is one bit in a 32 bit integer bitmap.
        /// </summary>
        private const uint EXPLORER_OPERATING_MODE_BIT = 0x1;
        /// <summary>
        /// Bits 0x1, 0x2 and 0x4 are the only ones decoded. Any higher bit in a mask is dropped.
        /// </summary>
        private const uint BASIC_OPERATING_MODE_BIT = 0x2;
        private const uint TRIAL_OPERATING_MODE_BIT = 0x4;

        /// <summary>
        /// Create an empty message.
        /// </summary>
        public GetTrackModeResponse2()
            : this(null)
        {
            Initialize(PRIBEVIO.Messaging.Messages.GetTrackModeResponse, 12);
        }

        /// <summary>
        /// Create a message from a byte array.
        /// </summary>
        /// <param name="byteData"></param>
        public GetTrackModeResponse2(byte[] byteData)
            : base(byteData)
        {
        }

        /// <summary>
        /// Unpack a TrackingStatus from the message.
        /// </summary>
        /// <returns></returns>
        public PRIBEVIO.TrackingStatus GetTrackingStatus()
        {
            // Assign data from the message to TrackingStatus object.
            PRIBEVIO.TrackingStatus trackingStatus = new PRIBEVIO.TrackingStatus();

            // Layout: the mode byte is at 6, then three 32-bit masks at 7, 11 and 15. Trial-day
            // entries start at 19.
            Byte currrentTrackingMode = ToByte(6);
            uint supportedModes = ToUInt32(7);
            uint enabledModes = ToUInt32(11);
            uint trialRemaining = ToUInt32(15);
            
            // The cast does not check the byte against the defined TrackingMode values.
            trackingStatus.CurrentTrackingMode = (PRIBEVIO.TrackingMode)currrentTrackingMode;
            trackingStatus.SupportedTrackingModes = GetTrackingModes(supportedModes);
            trackingStatus.EnabledTrackingModes = GetTrackingModes(enabledModes);
            // The trial mask also sets how many 2-byte day counts follow and in what order. For
            // mask 0x5 the list is Explorer, Live, and bytes 19 to 22 hold their two counts.
            List<TrackingMode> enumerated = GetTrackingModes(trialRemaining);
            int offset = 19;

            int count = enumerated.Count;
            int len = (buffer.Length - offset) / 2;// there is one entry per trial mode; it is 2 bytes in length
            if (count != len)
            {
                PRIBEVIO.DeviceAPI.WriteLog($"(FATAL) Tracking modes missing when retrieving from the device: expected {count} our device gave us {len}", false, false, false, false, false);
                // With fewer entries than bits, only the entries present are read. With more
                // entries than bits, the extras are ignored.
                if (len < count)
                {
                    count = len;
                }
            }
            for (int i = 0; i < count; i++)
            {
                TrackingMode trackingMode = enumerated[i];
                UInt16 trialDaysRemaining = ToUInt16(offset);
                trackingStatus.TrialStatuses.Add(new PRIBEVIO.TrialStatus(trackingMode, trialDaysRemaining));
                offset += 2;
            }
            return trackingStatus;
        }

        /// <summary>
        /// Decodes a tracking mode bitmap into the list of tracking modes it holds.
        /// </summary>
        /// <param name="toDecode"></param>
        /// <returns></returns>
        private List<PRIBEVIO.TrackingMode> GetTrackingModes(uint toDecode)
        {
            // The order here (Explorer, Basic, Live) must match the order of the trial-day entries
            // on the wire.
            List<PRIBEVIO.TrackingMode> decoded = new List<PRIBEVIO.TrackingMode>();

            if ((toDecode & EXPLORER_OPERATING_MODE_BIT) != 0)
            {
                decoded.Add(TrackingMode.Explorer);
            }
            if ((toDecode & BASIC_OPERATING_MODE_BIT) != 0)
            {
                decoded.Add(TrackingMode.Basic);
            }
            if ((toDecode & TRIAL_OPERATING_MODE_BIT) != 0)
            {
                // The trial bit decodes to TrackingMode.Live.
                decoded.Add(TrackingMode.Live);
            }
            return decoded;
        }
    }
}
