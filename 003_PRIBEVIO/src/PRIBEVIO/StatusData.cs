/*
 * Holds one status snapshot: ball state, handedness, club mode, putting mode and the pixel
 * positions of detected balls. ToString turns it into localized text.
 */
using System.Collections.Generic;
using Localization;

namespace PRIBEVIO
{
    public class StatusData
    {
        public StatusData.BallStatus Status { get; set; }

        public StatusData.ShotDirection Handedness { get; set; }

        public StatusData.ClubMode BallClubMode { get; set; }

        public List<HitZoneData.PixelPoint> Balls { get; set; }

        public StatusData.PuttMode PuttingMode { get; set; }

        /// <summary>
        /// Balls must be set before ToString is called, or Count throws. The ball list is added to
        /// the text only when there is at least one ball.
        /// </summary>
        public override string ToString()
        {
            string text = string.Format(StringTable.GetString671(), new object[]
            {
                this.Status,
                this.Handedness,
                this.BallClubMode,
                this.PuttingMode
            });
            if (this.Balls.Count > 0)
            {
                text += StringTable.GetString672();
                for (int i = 0; i < this.Balls.Count; i++)
                {
                    text += string.Format(StringTable.GetString673(), this.Balls[i].X, this.Balls[i].Y);
                }
            }
            return text;
        }

        /// <summary>
        /// All four enums are byte-sized, and their members count up from 0 in declaration order,
        /// so BallStatus runs from 0 for NoBalls to 3 for BallLaunched.
        /// </summary>
        public enum BallStatus : byte
        {
            NoBalls,
            OneOrMoreBalls,
            LockedOnBall,
            BallLaunched
        }

        public enum ShotDirection : byte
        {
            RightHanded,
            LeftHanded
        }

        public enum ClubMode : byte
        {
            BallOnly,
            BallAndClub
        }

        public enum PuttMode : byte
        {
            Disabled,
            Enabled
        }
    }
}
