/*
 * Body model for a skills-challenge shot post. SkillsChallengeApi fills it and serializes it to
 * JSON. Scalar fields start at zero or null so that unset values are still sent. The nullable putt
 * fields stay null for shots without putt data.
 */
using Newtonsoft.Json;

namespace SelmeDex.Apis.SkillsChallenge
{
	public class SkillsChallengeShotRequest
	{
        
        /// <summary>
        /// Has no initializer and is nullable, so it stays null unless SendShotAsync finds putt
        /// data.
        /// </summary>
        public float? AzimuthDeflection_DEG { get; set; }
        public float Azimuth_DEG { get; set; } = 0;
        public float BackSpin_RPM { get; set; } = 0;
        /// <summary>
        /// Filled from the constructor's SessionGuid argument, so the null default is only seen if
        /// a caller sets it back.
        /// </summary>
        public string SessionID { get; set; } = null;
        public string CallerApplication { get; set; } = "";
        /// <summary>
        /// SendShotAsync never sets the device, version, date, company, facility, ApplicationID or
        /// SDKValidationToken fields. They go out with these defaults.
        /// </summary>
        public string DeviceName { get; set; } = null;
        public string SerialNumber { get; set; } = null;
        public string FirmwareVersion { get; set; } = null;
        public string HardwareVersion { get; set; } = null;
        public string ClubName { get; set; } = null;
        /// <summary>
        /// Defaults to "1", which matches the fallback club type used by SendShotAsync.
        /// </summary>
        public string ClubTypeID { get; set; } = "1";
        public string BallTypeID { get; set; } = null;
        public string BallName { get; set; } = null;
        public float BallSpeed_MS { get; set; } = 0;
        public float Elevation_DEG { get; set; } = 0;
        public float SideSpin_RPM { get; set; } = 0;
        public float TotalSpin_RPM { get; set; } = 0;
        public float FlightCarryDistance_M { get; set; } = 0;
        public float FlightTotalDistance_M { get; set; } = 0;
        public float FlightOfflineDistance_M { get; set; } = 0;
        public float FlightMaxHeight_M { get; set; } = 0;
        public float FlightDescentAngle_DEG { get; set; } = 0;
        public string ShotDate { get; set; } = null;
        public string ShotType { get; set; } = null;
        public string Company { get; set; } = null;
        public string Facility { get; set; } = null;
        public string BayId { get; set; } = null;
        public int ApplicationID { get; set; } = 0;
        public string ApplicationType { get; set; } = null;
        public string ApplicationCode { get; set; } = null;
        public string SDKValidationToken { get; set; } = null;

        /// <summary>
        /// The putt-only group. All eight fields are nullable, so a full-swing shot sends them as
        /// null rather than zero.
        /// </summary>
        public float? LaunchSpinTotal_RPM { get; set; } = null;
        public float? LaunchSpinAxis_DEG { get; set; } = null;
        public float? IdealBallSpeed_RPM { get; set; } = null;
        public float? SkidDistance_MM { get; set; } = null;
        public float? FullRoll_RPM { get; set; } = null;
        public float? DecelerationAfterRoll_MS2 { get; set; } = null;
        public float? Stimp_M { get; set; } = null;
        public float? TimeToFullRoll_S { get; set; } = null;


        /// <summary>
        /// Has no explicit initializer, so it is 0 until it is copied from the shot's
        /// skills-challenge data.
        /// </summary>
        public int StationID { get; set; }
        public int SessionTotalShots { get; set; } = 0;
        public int ShotScore { get; set; } = 0;
        public int ShotNumber { get; set; } = 0;

        /// <summary>
        /// Both arguments are required, because there is no parameterless constructor. The
        /// parameter CallerApplication shadows the property, so the assignment needs this.
        /// </summary>
        public SkillsChallengeShotRequest(string SessionGuid, string CallerApplication)
        {
            SessionID = SessionGuid;
            this.CallerApplication = CallerApplication;
        }
    }
}
