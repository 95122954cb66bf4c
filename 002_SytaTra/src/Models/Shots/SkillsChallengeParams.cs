/*
 * Holds one skills-challenge shot: session and token Guids, station, shot counts and score, and
 * device, club, ball and flight values. Every number is a plain int with no nullable type, so an
 * unset value reads as 0 and cannot be told apart from a real zero. Strings start null.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class SkillsChallengeParams
    {
        public Guid SessionID { get; set; }
        public Guid AuthorizationToken { get; set; }
        public int StationID { get; set; }
        public int SessionTotalShots { get; set; }
        public int ShotScore { get; set; }
        public int ShotNumber { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public int ClubTypeID { get; set; }
        public string ClubName { get; set; }
        public int BallTypeID { get; set; }
        public string BallName { get; set; }
        /// <summary>
        /// Launch and flight values are int here, while the other shot parameter types hold them as
        /// float?. An explicit cast truncates, so 2.7f becomes 2.
        /// </summary>
        public int BallSpeed_MS { get; set; }
        public int Azimuth_DEG { get; set; }
        public int Elevation_DEG { get; set; }
        public int BackSpin_RPM { get; set; }
        public int SideSpin_RPM { get; set; }
        public int TotalSpin_RPM { get; set; }
        public int FlightCarryDistance_M { get; set; }
        public int FlightTotalDistance_M { get; set; }
        public int FlightOfflineDistance_M { get; set; }
        public int FlightMaxHeight_M { get; set; }
        public int FlightDescentAngle_DEG { get; set; }
        public string ApplicationCode { get; set; }
        public string CallerApplication { get; set; }
    }
}
