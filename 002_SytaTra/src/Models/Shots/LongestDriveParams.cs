/*
 * Holds one longest-drive shot: session and token Guids, shot counts, qualification and fairway
 * flags, distance, bounce and roll coordinates, and device, club, ball, launch, flight and
 * location details. Nothing has an initializer, so nullable fields and strings start null and the
 * Guids start as Guid.Empty.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class LongestDriveParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
        public int? SessionTotalShots { get; set; }
        public int? ShotNumber { get; set; }
        /// <summary>
        /// Qualified and FairwayHit are bool?, so unset reads as null rather than false, whereas
        /// ClosestToThePinParams starts its Qualified at true.
        /// </summary>
        public bool? Qualified { get; set; }
        public bool? FairwayHit { get; set; }
        public float? Distance_M { get; set; }
        public float? Bounce_X_M { get; set; }
        public float? Bounce_Y_M { get; set; }
        public float? Roll_X_M { get; set; }
        public float? Roll_Y_M { get; set; }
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
        /// These nine values are int? here, while BallDataParams and ShotPlayParams hold the same
        /// names as float?. Copying across needs an explicit cast, which truncates toward zero:
        /// 2.7f becomes 2.
        /// </summary>
        public int? LaunchSpinTotal_RPM { get; set; }
        public int? LaunchSpinAxis_DEG { get; set; }
        public int? IdealBallSpeed_RPM { get; set; }
        public int? SkidDistance_MM { get; set; }
        public int? FullRoll_RPM { get; set; }
        public int? AzimuthDeflection_DEG { get; set; }
        public int? DecelerationAfterRoll_MS2 { get; set; }
        public int? Stimp_M { get; set; }
        public int? TimeToFullRoll_S { get; set; }
    }
}
