/*
 * Reads and writes a ball-launch record as eleven consecutive 4-byte fields in the message buffer,
 * starting at byte 6, where every payload in these message classes begins. The parameterless
 * constructor passes null to the byte-array constructor and then sizes a fresh message to a
 * 44-byte payload, which is exactly 11 × 4. The byte-array constructor wraps received bytes as
 * they are. GetBallLaunch and SetBallLaunch walk the same field order and offsets, so a record set
 * into a message reads back unchanged.
 */
using PRIBEVIO;

namespace DeviceMessages
{
    class BallLaunchedNotice : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.BallLaunchedMessage;

        public BallLaunchedNotice() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.BallLaunchedMessage, 44);
        }

        public BallLaunchedNotice(byte[] b) : base(b)
        { }

        

        #region Get/Set Ball launch

        /// <summary>
        /// Get a BallLaunch structure from the BallLaunched message
        /// </summary>
        public PRIBEVIO.BallLaunch GetBallLaunch()
        {
            PRIBEVIO.BallLaunch bl = new PRIBEVIO.BallLaunch();

            // Layout: time since contact at 6, shot number at 10, speed at 14, launch angle at 18,
            // azimuth at 22, back spin at 26, side spin at 30, flags at 34, and world X/Y/Z at 38,
            // 42 and 46; the last field ends at byte 50.
            int offset = 6;
            bl.TimeSinceContact_ms = ToUInt32(offset);
            offset += 4;
            bl.ShotNumber = ToUInt32(offset);
            offset += 4;
            bl.BallSpeedMPH = ToFloat(offset);
            offset += 4;
            bl.LaunchAngleDeg = ToFloat(offset);
            offset += 4;
            bl.AzimuthDeg = ToFloat(offset);
            offset += 4;
            bl.BackSpinRPM = ToFloat(offset);
            offset += 4;
            bl.SideSpinRPM = ToFloat(offset);
            offset += 4;
            bl.LaunchFlags = ToUInt32(offset);
            offset += 4;
            bl.WorldStartXmm = ToFloat(offset);
            offset += 4;
            bl.WorldStartYmm = ToFloat(offset);
            offset += 4;
            bl.WorldStartZmm = ToFloat(offset);
            offset += 4;

            return bl;
        }

        /// <summary>
        /// Set a BallLaunch structure to a BallLaunched message
        /// </summary>
        public void SetBallLaunch(PRIBEVIO.BallLaunch bl)
        {
            // This must stay in step with GetBallLaunch: moving or resizing a field in only one of
            // the two methods shifts every later field.
            int offset = 6;
            SetField(bl.TimeSinceContact_ms, offset);
            offset += 4;
            SetField(bl.ShotNumber, offset);
            offset += 4;
            SetField(bl.BallSpeedMPH, offset);
            offset += 4;
            SetField(bl.LaunchAngleDeg, offset);
            offset += 4;
            SetField(bl.AzimuthDeg, offset);
            offset += 4;
            SetField(bl.BackSpinRPM, offset);
            offset += 4;
            SetField(bl.SideSpinRPM, offset);
            offset += 4;
            SetField(bl.LaunchFlags, offset);
            offset += 4;
            SetField(bl.WorldStartXmm, offset);
            offset += 4;
            SetField(bl.WorldStartYmm, offset);
            offset += 4;
            SetField(bl.WorldStartZmm, offset);
            offset += 4;
        }

        #endregion
    }
}
