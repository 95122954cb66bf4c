using System;
using RestSharp.Serializers;

namespace SelmeDex
{
    /// <summary>
    /// JSON body for the balldata endpoint; property names are the field names the service
    /// receives, so renaming one changes the payload.
    /// </summary>
    internal class ShotBallRequest
    {
        /// <summary>
        /// Defaults to "1" so a club type is present even if the caller leaves it unset.
        /// </summary>
        public string ClubTypeID { get; set; } = "1";

        /// <summary>
        /// Azimuth that has been deflected, not always given
        /// </summary>
        public float? AzimuthDeflection_DEG { get; set; }

        /// <summary>
        /// Azimuth aka 'horizontal offline'
        /// </summary>
        public float Azimuth_DEG { get; set; }

        /// <summary>
        /// Backspin rate in RPM, positive value is backspin
        /// </summary>
        public float BackSpin_RPM { get; set; }

        #region Strings
        /// <summary>
        /// ID of the session - Guid
        /// </summary>
        public string SessionID { get;  set; }

        /// <summary>
        /// App using the API
        /// </summary>
        public string CallerApplication { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string HardwareVersion { get; set; }

        /// <summary>
        /// "Name of club used when hitting this shot"
        /// </summary>
        public string ClubName { get; set; }

        /// <summary>
        /// "Guid of the ball used when hitting this shot"
        /// </summary>
        public string BallTypeID { get; set; }

        /// <summary>
        /// "Name of the ball use for this shot"
        /// </summary>
        public string BallName { get; set; }

        /// <summary>
        /// Initial ball speed in meters per second
        /// </summary>
        public float BallSpeed_MS { get; set; }

        /// <summary>
        /// Vertical launch angle in degrees, positive is Upwards, negative is Downwards
        /// </summary>
        public float Elevation_DEG { get; set; }

        /// <summary>
        /// Side spin rate in RPM, positive is Clockwise (Fade) for right-handed swing, negative is Counter-Clockwise (Draw) for right handed swing
        /// </summary>
        public float SideSpin_RPM { get; set; }

        /// <summary>
        /// Total spin rate in RPM (Vector2.Distance(new Vector2(BackSpin, SideSpin)))
        /// </summary>
        public float TotalSpin_RPM { get; set; }

        /// <summary>
        /// Flight distance in meters assuming normal conditions of temperature of 21ºC, standard pressure 1013.25 mbar and no wind
        /// </summary>
        public float FlightCarryDistance_M { get; set; }

        /// <summary>
        /// Includes Roll
        /// </summary>
        public float FlightTotalDistance_M { get; set; }

        /// <summary>
        /// Horizontal distance from the line in the direction of play, positive is to the right of the line for right-handed swing, negative is to the left for right-handed swing
        /// </summary>
        public float FlightOfflineDistance_M { get; set; }

        /// <summary>
        /// Apex of the flight calculated under normal conditions of temperature of 21ºC, standard pressure 1013.25 mbar and no wind
        /// </summary>
        public float FlightMaxHeight_M { get; set; }

        /// <summary>
        /// Angle of descent of the ball, measured at the end of the flight below an horizontal line, a greater value represents a steeper descent. Position in space is assumed in normal conditions of temperature of 21ºC, standard pressure 1013.25 mbar and no wind
        /// </summary>
        public float FlightDescentAngle_DEG { get; set; }

        /// <summary>
        /// DateTime of the shot
        /// </summary>
        public string ShotDate { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string ShotType { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// DEPRECATED
        /// </summary>
        public string Facility { get; set; }

        /// <summary>
        /// Hitting bay from which the shot is sent (if subscription permits). Bay must be configured already on the service. Accepts only alphanumeric characters including the hyphen, no spaces or other special characters
        /// </summary>
        public string BayId { get; set; }

        /// <summary>
        /// Field is used to validate that the application sending the shot is a valid partner.
        /// </summary>
        public int ApplicationID { get; set; }

        /// <summary>
        /// Field is used to validate that the application sending the shot is a valid partner.
        /// </summary>
        public string ApplicationType { get; set; }

        /// <summary>
        /// Key used by the partner software
        /// </summary>
        public string ApplicationCode { get; set; }

        /// <summary>
        /// Key used by the partner software
        /// </summary>
        public string SDKValidationToken { get; set; }


        /// <summary>
        /// Spin total from a Putt or a Chip shot
        /// </summary>
        public float? LaunchSpinTotal_RPM { get; set; } = null;
        /// <summary>
        /// Spin Axis from a Putt or a Chip shot
        /// </summary>
        public float? LaunchSpinAxis_DEG { get; set; } = null;
        /// <summary>
        /// Ideal Ball Speed from a Putt or a Chip shot
        /// </summary>
        public float? IdealBallSpeed_RPM { get; set; } = null;

        /// <summary>
        /// Skid Dist from a Putt or a Chip shot
        /// </summary>
        public float? SkidDistance_MM { get; set; } = null;
        /// <summary>
        /// Full Roll Total from a Putt or a Chip shot
        /// </summary>
        public float? FullRoll_RPM { get; set; } = null;
        /// <summary>
        /// Break Decel from a Putt or a Chip shot
        /// </summary>
        public float? DecelerationAfterRoll_MS2 { get; set; } = null;
        /// <summary>
        /// Stimp Speed from a Putt or a Chip shot
        /// </summary>
        public float? Stimp_M { get; set; } = null;
        /// <summary>
        /// Time To Full Roll from a Putt or a Chip shot
        /// </summary>
        public float? TimeToFullRoll_S { get; set; } = null;
        #endregion

        /// <summary>
        /// Session and caller are set in the constructor so every ball request carries both;
        /// SendBallData passes CallerApplication again in its initializer.
        /// </summary>
        public ShotBallRequest(string SessionGuid, string CallerApplication)
        {
            SessionID = SessionGuid;
            this.CallerApplication = CallerApplication;
        }
    }

    /// <summary>
    /// JSON body for the clubdata endpoint; the public fields are sent under their own names, so
    /// renaming one changes the payload.
    /// </summary>
    internal class SendClubRequest
    {
        public string SessionID;
        public string ShotID;
        public float ClubSpeed_MS;
        public float ClubSpeedAtImpact_MS;
        public float Efficiency;
        public float AngleOfAttack_DEG;
        public float ClubPath_DEG;
        public float FaceToTarget_DEG;
        public float Lie_DEG;
        public float Loft_DEG;
        public float FAxis_DEG;
        public float FaceImpactHorizontal_MM;
        public float FaceImpactVertical_MM;
        public float ClosureRate_DEGS;
        public string ShotDate;

        /// <summary>
        /// The shot guid is sent as ShotID so the club data attaches to a shot already on the
        /// service.
        /// </summary>
        public SendClubRequest(string SessionGuid, string ShotGuid)
        {
            SessionID = SessionGuid;
            ShotID = ShotGuid;
        }
    }
}
