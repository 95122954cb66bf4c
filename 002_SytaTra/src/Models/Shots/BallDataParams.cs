/*
 * Holds one shot: session and token Guids, hole and shot context, device, club and ball details,
 * launch and flight values, location fields and roll values. Nothing has an initializer, so every
 * nullable number, Mulligan and ShotDate start as null, strings start as null, both Guids start as
 * Guid.Empty, and PracticeShot starts false. ShotPlayParams declares the same fields with the same
 * types, but the two share no base type, so a change to one is not reflected in the other.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class BallDataParams
    {
        public Guid SessionID { get; set; }
        public Guid AuthorizationToken { get; set; }
        public int? ShotNumber { get; set; }
        public int? HoleNumber { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// A bool? has three states: true, false, or null when the value was never set.
        /// </summary>
        public bool? Mulligan { get; set; }
        public int? PenaltyStrokes { get; set; }
        public string DropOrRehit { get; set; }
        public float? DistancetoPin_M { get; set; }
        public string StartLocation { get; set; }
        public string EndLocation { get; set; }
        public string ShotDirection { get; set; }
        /// <summary>
        /// A plain bool, so an unset value cannot be told apart from false.
        /// </summary>
        public bool PracticeShot { get; set; }
        public string CallerApplication { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public int? ClubTypeID { get; set; }
        public string ClubName { get; set; }
        public int? BallTypeID { get; set; }
        public string BallName { get; set; }
        public float? BallSpeed_MS { get; set; }
        public float? Azimuth_DEG { get; set; }
        public float? Elevation_DEG { get; set; }
        public float? BackSpin_RPM { get; set; }
        public float? SideSpin_RPM { get; set; }
        public float? TotalSpin_RPM { get; set; }
        public float? FlightCarryDistance_M { get; set; }
        public float? FlightTotalDistance_M { get; set; }
        public float? FlightOfflineDistance_M { get; set; }
        public float? FlightMaxHeight_M { get; set; }
        public float? FlightDescentAngle_DEG { get; set; }
        public DateTime? ShotDate { get; set; }
        public string ShotType { get; set; }
        public string Company { get; set; }
        public string Facility { get; set; }
        public string BayID { get; set; }
        public int? ApplicationTypeID { get; set; }
        public string ApplicationType { get; set; }
        public string ApplicationCode { get; set; }
        public string SDKValidationToken { get; set; }
        /// <summary>
        /// These final nine values are float? here, whereas LongestDriveParams holds the same names
        /// as int?.
        /// </summary>
        public float? LaunchSpinTotal_RPM { get; set; }
        public float? LaunchSpinAxis_DEG { get; set; }
        public float? IdealBallSpeed_RPM { get; set; }
        public float? SkidDistance_MM { get; set; }
        public float? FullRoll_RPM { get; set; }
        public float? AzimuthDeflection_DEG { get; set; }
        public float? DecelerationAfterRoll_MS2 { get; set; }
        public float? Stimp_M { get; set; }
        public float? TimeToFullRoll_S { get; set; }
    }

}
