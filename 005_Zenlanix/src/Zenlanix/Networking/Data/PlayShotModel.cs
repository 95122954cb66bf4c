/*
 * Builds the network payload for one shot. The parameterless constructor leaves every property at
 * its type default, while the second constructor fills the record from a PerformanceShot and a
 * session id. Device, club, ball, shot type and bay text passes through CheckData, so none of
 * those strings is sent null or empty. Launch and flight numbers are copied straight from the
 * shot's ball data, and putt fields come from the putt data when it is present or become 0
 * otherwise. Hole, result, location, company and facility fields get fixed values rather than
 * values taken from the shot.
 */
using Zenlanix.Licensing;

namespace Zenlanix.Networking.Data
{
    public class PlayShotModel : INetworkData
    {
        /// <summary>
        /// Leaves every property at its type default; the other constructor is the one that fills
        /// the record from a shot.
        /// </summary>
        public PlayShotModel() { }
        public int ShotNumber { get; set; }
        public int HoleNumber { get; set; }
        public string Result { get; set; }
        public bool Mulligan { get; set; }
        public int PenaltyStrokes { get; set; }
        public string DropOrRehit { get; set; }
        public float DistancetoPin_M { get; set; }
        public string StartLocation { get; set; }
        public string EndLocation { get; set; }
        public string ShotDirection { get; set; }
        public bool PracticeShot { get; set; }
        public string SessionID { get; set; }
        public string CallerApplication { get; set; }
        public string DeviceName { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public int ClubTypeID { get; set; }
        public string ClubName { get; set; }
        public int BallTypeID { get; set; }
        public string BallName { get; set; }
        public float BallSpeed_MS { get; set; }
        public float Azimuth_DEG { get; set; }
        public float Elevation_DEG { get; set; }
        public float BackSpin_RPM { get; set; }
        public float SideSpin_RPM { get; set; }
        public float TotalSpin_RPM { get; set; }
        public float FlightCarryDistance_M { get; set; }
        public float FlightTotalDistance_M { get; set; }
        public float FlightOfflineDistance_M { get; set; }
        public float FlightMaxHeight_M { get; set; }
        public float FlightDescentAngle_DEG { get; set; }
        public string ShotDate { get; set; }
        public string ShotType { get; set; }
        public string Company { get; set; }
        public string Facility { get; set; }
        public string BayID { get; set; }
        public int ApplicationTypeID { get; set; }
        public string ApplicationType { get; set; }
        public string ApplicationCode { get; set; }
        public string SDKValidationToken { get; set; }
        /// <summary>
        /// Nullable putt measurements; the shot constructor sets them to 0 when the shot has no
        /// putt data.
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

        /// <summary>
        /// Requires shot, shot.ShotGroup, shot.ShotGroup.Club and shot.BallData to be non-null,
        /// because their members are read without checks; only PuttBallData is tested for null.
        /// </summary>
        public PlayShotModel(PerformanceShot shot, string sessionId)
        {
            ShotNumber = shot.ShotNumber;
            // These values are the same for every shot: hole 1, result Green, a mulligan practice
            // shot with no penalty strokes, a Drop, and zero distance to pin and locations.
            HoleNumber = 1;
            Result = "Green";
            Mulligan = true;
            PenaltyStrokes = 0;
            DropOrRehit = "Drop";
            DistancetoPin_M = 0f;
            StartLocation = "0";
            EndLocation = "0";
            ShotDirection = "0";
            PracticeShot = true;
            SessionID = sessionId;
            CallerApplication = CheckData(shot.CallerApplication);  //Check if null or empty
            DeviceName = CheckData(shot.DeviceName);
            SerialNumber = CheckData(shot.SerialNumber);
            FirmwareVersion = CheckData(shot.FirmwareVersion);
            HardwareVersion = CheckData(shot.HardwareVersion);
            // ClubName comes from the shot group while BallName comes from the shot itself; the
            // integer club and ball type ids are copied without the CheckData fallback.
            ClubName = CheckData(shot.ShotGroup.ClubName);
            ClubTypeID = shot.ShotGroup.Club.ClubType;
            BallTypeID = shot.ShotGroup.BallType;
            BallName = CheckData(shot.BallName);
            BallSpeed_MS = shot.BallData.BallSpeed_MS;
            Azimuth_DEG = shot.BallData.Azimuth_DEG;
            Elevation_DEG = shot.BallData.Elevation_DEG;
            BackSpin_RPM = shot.BallData.BackSpin_RPM;
            SideSpin_RPM = shot.BallData.SideSpin_RPM;
            TotalSpin_RPM = shot.BallData.TotalSpin_RPM;
            FlightCarryDistance_M = shot.BallData.FlightCarryDistance_M;
            FlightTotalDistance_M = shot.BallData.FlightTotalDistance_M;
            FlightOfflineDistance_M = shot.BallData.FlightOfflineDistance_M;
            FlightMaxHeight_M = shot.BallData.FlightMaxHeight_M;
            FlightDescentAngle_DEG = shot.BallData.FlightDescentAngle_DEG;
            // The backslashes make T and Z literal characters, giving year-month-day, then T, then
            // hour:minute:second, then Z, with no fractional seconds.
            ShotDate = shot.Created.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            ShotType = CheckData(shot.ShotType);
            Company = "1";
            Facility = "1";
            BayID = CheckData(shot.BayId);
            ApplicationTypeID = 1;
            // ApplicationType repeats the caller application value, while ApplicationTypeID is
            // fixed at 1.
            ApplicationType = CheckData(shot.CallerApplication);
            ApplicationCode = FSXLiveKeyManager.GetID;
            SDKValidationToken = "";
            // When PuttBallData is null each putt field becomes 0 rather than null, so receivers
            // get a number for non-putt shots; otherwise the putt value is copied.
            LaunchSpinTotal_RPM = shot.PuttBallData == null ? 0f : shot.PuttBallData?.LaunchSpinTotal_RPM;
            LaunchSpinAxis_DEG = shot.PuttBallData == null ? 0f : shot.PuttBallData?.LaunchSpinAxis_DEG;
            IdealBallSpeed_RPM = shot.PuttBallData == null ? 0f : shot.PuttBallData?.IdealBallSpeed_RPM;
            SkidDistance_MM = shot.PuttBallData == null ? 0f : shot.PuttBallData?.SkidDistance_MM;
            FullRoll_RPM = shot.PuttBallData == null ? 0f : shot.PuttBallData?.FullRoll_RPM;
            AzimuthDeflection_DEG = shot.PuttBallData == null ? 0f : shot.PuttBallData?.AzimuthDeflection_DEG;
            DecelerationAfterRoll_MS2 = shot.PuttBallData == null ? 0f : shot.PuttBallData?.DecelerationAfterRoll_MS2;
            Stimp_M = shot.PuttBallData == null ? 0f : shot.PuttBallData?.Stimp_M;
            TimeToFullRoll_S = shot.PuttBallData == null ? 0f : shot.PuttBallData?.TimeToFullRoll_S;
        }

        /// <summary>
        /// Substitutes "1" for a null or empty string and returns any other value unchanged,
        /// including whitespace; for example null and "" both give "1", while " " stays " ".
        /// </summary>
        public string CheckData(string data)
        {
            return string.IsNullOrEmpty(data) ? "1" : data;
        }
    }
}
