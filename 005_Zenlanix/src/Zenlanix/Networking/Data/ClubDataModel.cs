/*
 * Turns the club measurements of a PerformanceShot into a flat model tagged with the remote
 * session and shot identifiers, which the upload controller then converts into club-data request
 * parameters. The constructor copies the club fields only when the shot carries club data.
 * Otherwise each float keeps its default of 0, and only the identifiers and the date are set.
 */
using SelmeDex;

namespace Zenlanix.Networking.Data
{
    public class ClubDataModel
    {
        public string SessionID { get; set; }
        public string ShotID { get; set; }

        public float ClubSpeed_MS { get; set; }
        public float ClubSpeedAtImpact_MS { get; set; }
        public float Efficiency { get; set; }
        public float AngleOfAttack_DEG { get; set; }
        public float ClubPath_DEG { get; set; }
        public float FaceToTarget_DEG { get; set; }
        public float Lie_DEG { get; set; }
        public float Loft_DEG { get; set; }
        public float FAxis_DEG { get; set; }
        public float FaceImpactHorizontal_MM { get; set; }
        public float FaceImpactVertical_MM { get; set; }
        public float ClosureRate_DEGS { get; set; }
        public string ShotDate { get; set; }

        public ClubDataModel(PerformanceShot shot, string sessionId, string shotId)        
        {
            SessionID = sessionId;
            ShotID = shotId;
            // The escaped T and Z are written as literal characters rather than read as format
            // specifiers, and the Created value is formatted without any time-zone conversion.
            ShotDate = shot.Created.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            if (shot.ClubData != null)
            {
                AngleOfAttack_DEG = shot.ClubData.AngleOfAttack_DEG;
                ClosureRate_DEGS = shot.ClubData.ClosureRate_DEGS;
                ClubPath_DEG = shot.ClubData.ClubPath_DEG;
                ClubSpeedAtImpact_MS = shot.ClubData.ClubSpeedAtImpact_MS;
                ClubSpeed_MS = shot.ClubData.ClubSpeed_MS;
                Efficiency = shot.ClubData.Efficiency;
                FaceImpactHorizontal_MM = shot.ClubData.FaceImpactHorizontal_MM;
                FaceImpactVertical_MM = shot.ClubData.FaceImpactVertical_MM;
                FaceToTarget_DEG = shot.ClubData.FaceToTarget_DEG;
                FAxis_DEG = shot.ClubData.FAxis_DEG;
                Lie_DEG = shot.ClubData.Lie_DEG;
                Loft_DEG = shot.ClubData.Loft_DEG;
            }
        }

        /// <summary>
        /// Returns the text unchanged, or "1" when it is null or empty.
        /// </summary>
        public string CheckData(string data)
        {
            return string.IsNullOrEmpty(data) ? "1" : data;
        }
    }
}
