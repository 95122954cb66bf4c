using System.Collections.Generic;
using PRIBEVIO;
using PRIBEVIO.Messaging;

namespace DeviceMessages
{
    /// <summary>
    /// The message that carries changes in player status.
    /// </summary>
    class StatusChangedNotice : PRIBEVIO.Messaging.Message
    {
        public const PRIBEVIO.Messaging.Messages MessageId = PRIBEVIO.Messaging.Messages.StatusChangedMessage;

        /// <summary>
        /// Constructor
        /// </summary>
        public StatusChangedNotice() : this(null)
        {
            this.Initialize(PRIBEVIO.Messaging.Messages.StatusChangedMessage, 45);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="b">The message body.</param>
        public StatusChangedNotice(byte[] b) : base(b)
        { }

        /// <summary>
        /// Get a StatusData structure from the StatusChangedMessage message.
        /// </summary>
        /// <returns>The structure containing the new statuses.</returns>
        public PRIBEVIO.StatusData GetStatus()
        {
            PRIBEVIO.StatusData sd = new PRIBEVIO.StatusData()
            {
                Status = this.BallStatus(),
                Handedness = this.Handedness(),
                BallClubMode = this.ClubMode(),
                Balls = this.BallPoints(),
                PuttingMode = this.PuttingMode(),
            };

            return sd;
        }

        /// <summary>
        /// Get the ball status.
        /// </summary>
        /// <returns>The ball status.</returns>
        public PRIBEVIO.StatusData.BallStatus BallStatus()
        {
            // The enum casts here and below perform no range check. Unknown bytes pass through as
            // raw values.
            return (PRIBEVIO.StatusData.BallStatus)buffer[6];
        }

        /// <summary>
        /// Gets the shot direction.
        /// </summary>
        /// <returns>The shot direction.</returns>
        public PRIBEVIO.StatusData.ShotDirection Handedness()
        {
            return (PRIBEVIO.StatusData.ShotDirection)buffer[7];
        }

        /// <summary>
        /// Get the club mode.
        /// </summary>
        public PRIBEVIO.StatusData.ClubMode ClubMode()
        {
            return (PRIBEVIO.StatusData.ClubMode)buffer[8];
        }

        /// <summary>
        /// Get the number of balls in the field of view.
        /// </summary>
        /// <returns>The number of balls in the field of view of the device.</returns>
        public int BallCount()
        {
            return buffer[9];
        }

        /// <summary>
        /// Get a list of points in pixel column/row format for where the balls are in the view of the device.
        /// </summary>
        public List<PRIBEVIO.HitZoneData.PixelPoint> BallPoints()
        {
            // Up to five points are stored at 8-byte strides from byte 10. X is at 10 + 8i and Y
            // at 14 + 8i, so the fifth point's Y is at 46.
            List<PRIBEVIO.HitZoneData.PixelPoint> balls = new List<PRIBEVIO.HitZoneData.PixelPoint>();
            int numBalls = BallCount();
            // The count byte may exceed five, but reads stop at the five slots the layout holds.
            // Zero gives an empty list.
            if (numBalls > 5)
                numBalls = 5;
            if (numBalls < 0)
                numBalls = 0;

            for (int i = 0; i < numBalls; i++)
            {
                PRIBEVIO.HitZoneData.PixelPoint pixel = new HitZoneData.PixelPoint()
                {
                    X = (ushort)ToUInt32(10 + (8 * i)), 
                    Y = (ushort)ToUInt32(14 + (8 * i)),
                };

                balls.Add(pixel);
            }

            return balls;
        }

        /// <summary>
        /// Get the current Putt mode (disabled or enabled).
        /// </summary>
        public PRIBEVIO.StatusData.PuttMode PuttingMode()
        {
            PRIBEVIO.StatusData.PuttMode mode;

            // Older, shorter buffers have no putt byte at 50. These are treated as putting
            // disabled.
            if (buffer.Length >= 51)
                mode = (PRIBEVIO.StatusData.PuttMode)buffer[50];
            else
                mode = PRIBEVIO.StatusData.PuttMode.Disabled;

            return mode;
        }

        public override string ToString()
        {
            return GetStatus().ToString();
        }


        /// <summary>
        /// Writes the new statuses into the message.
        /// </summary>
        /// <param name="status"></param>
        internal void SetStatus(PRIBEVIO.StatusData status)
        {
            // The count byte stores the full list count, even though at most five points are
            // written below.
            this.buffer[6] = (byte)status.Status;
            this.buffer[7] = (byte)status.Handedness;
            this.buffer[8] = (byte)status.BallClubMode;
            this.buffer[9] = (byte)status.Balls.Count;
            int numBalls = status.Balls.Count > 5 ? 5 : status.Balls.Count;
            for (int i = 0; i < numBalls; i++)
            {
                this.SetField(status.Balls[i].X, 10 + 8 * i);
                this.SetField(status.Balls[i].Y, 14 + 8 * i);
            }

            // Written at byte 50, where PuttingMode reads it, so this value
            // round-trips through GetStatus.
            this.buffer[50] = (byte)status.PuttingMode;
        }


    }
}
