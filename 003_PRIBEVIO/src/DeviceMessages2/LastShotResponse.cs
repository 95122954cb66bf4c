/*
 * Decodes and encodes the last shot as seven 32-bit fields starting at offset 6, which fill the
 * 28-byte payload. The layout matches the ball-launch notice without its leading
 * time-since-contact field or its trailing world-start coordinates, so ShotNumber sits at 6
 * instead of 10.
 */
using PRIBEVIO;

namespace DeviceMessages2
{
    class LastShotResponse : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.GetLastShotResponse;

        public LastShotResponse() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.GetLastShotResponse, 28);
        }

        public LastShotResponse(byte[] b) : base(b)
        { }

        public PRIBEVIO.BallLaunch GetBallLaunch()
        {
            PRIBEVIO.BallLaunch bl = new PRIBEVIO.BallLaunch();

            int offset = 6;
            // The payload carries no contact time, so it is reported as 0; the world-start
            // coordinates are not set here.
            bl.TimeSinceContact_ms = 0;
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

            return bl;
        }

        public void SetBallLaunch(PRIBEVIO.BallLaunch bl)
        {
            // Writes fields in the same order GetBallLaunch reads them; the TimeSinceContact_ms
            // and world-start values of bl are not stored.
            int offset = 6;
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
        }
    }
}
