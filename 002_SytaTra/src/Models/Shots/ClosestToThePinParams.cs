/*
 * Holds one closest-to-the-pin shot: session and token Guids, pin distances, bounce and roll
 * coordinates, and device, club, ball and flight values. Unlike the other shot parameter types,
 * every nullable number starts at 0 and every string starts at string.Empty, so a fresh instance
 * carries no nulls, and its Guids start as Guid.Empty.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class ClosestToThePinParams
    {
        public Guid SessionID { get; set; }
        public Guid AuthorizationToken { get; set; }
        public float? InitialPinDistance_M { get; set; } = 0;
        public int? SessionTotalShots { get; set; } = 0;
        /// <summary>
        /// ShotNumber and SessionTotalShots start at 0 rather than null, so an unset shot reads as
        /// number 0.
        /// </summary>
        public int? ShotNumber { get; set; } = 0;
        /// <summary>
        /// Starts true, so a shot counts as qualified unless a caller sets it to false;
        /// LongestDriveParams instead leaves its Qualified as a null bool?.
        /// </summary>
        public bool Qualified { get; set; } = true;
        public float? DistanceToPin_M { get; set; } = 0;
        public float? Bounce_X_M { get; set; } = 0;
        public float? Bounce_Y_M { get; set; } = 0;
        public float? Roll_X_M { get; set; } = 0;
        public float? Roll_Y_M { get; set; } = 0;
        public string CallerApplication { get; set; } = string.Empty;
        public string DeviceName { get; set; } = string.Empty;
        public string SerialNumber { get; set; } = string.Empty;
        public string FirmwareVersion { get; set; } = string.Empty;
        public string HardwareVersion { get; set; } = string.Empty;
        public int? ClubTypeID { get; set; } = 0;
        public string ClubName { get; set; } = string.Empty;
        public int? BallTypeID { get; set; } = 0;
        public string BallName { get; set; } = string.Empty;
        public float? BallSpeed_MS { get; set; } = 0;
        public float? Azimuth_DEG { get; set; } = 0;
        public float? Elevation_DEG { get; set; } = 0;
        public float? BackSpin_RPM { get; set; } = 0;
        public float? SideSpin_RPM { get; set; } = 0;
        public float? TotalSpin_RPM { get; set; } = 0;
        public float? FlightCarryDistance_M { get; set; } = 0;
        public float? FlightTotalDistance_M { get; set; } = 0;
        public float? FlightOfflineDistance_M { get; set; } = 0;
        public float? FlightMaxHeight_M { get; set; } = 0;
        public float? FlightDescentAngle_DEG { get; set; } = 0;
        public string ApplicationCode { get; set; } = string.Empty;
        public string ShotType { get; set; } = string.Empty;
    }
}
