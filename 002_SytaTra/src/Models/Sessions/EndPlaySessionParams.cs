/*
 * Holds the token and session Guids together with a session score, per-result counts and averaged
 * or distance statistics.
 */
using System;

namespace SytaTra.Models.Sessions
{
    public class EndPlaySessionParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
        public float? SessionScore { get; set; }
        public int Aces { get; set; }
        public int Albatrosses { get; set; }
        public int Birdies { get; set; }
        public int Pars { get; set; }
        public int Bogeys { get; set; }
        public int DoubleBogeys { get; set; }
        /// <summary>
        /// These nullable statistics start at 0 rather than null, so an instance that never sets
        /// them still reports zeros; the int counts default to 0 anyway, and SessionScore alone
        /// starts as null.
        /// </summary>
        public float? Par3Avg { get; set; } = 0;
        public float? Par4Avg { get; set; } = 0;
        public float? Par5Avg { get; set; } = 0;
        public float? LongestDrive_M { get; set; } = 0;
        public int LongestDriveHole { get; set; }
        public float? DriveAvg_M { get; set; } = 0;
        public float? PuttAvg_M { get; set; } = 0;
        public float? GreensInRegulation { get; set; } = 0;
        public float? Scrambles { get; set; } = 0;
        public float? TotalDistanceHit_M { get; set; } = 0;
    }

}
