/*
 * Plain data holder for one shot's club measurements, carrying its own SessionID, ShotID and
 * ShotDate as strings; unlike BallData it raises no change notifications.
 */
namespace SelmeDex.Models
{
    public class ClubData
    {

        public string SessionID { get; set; }
        public string ShotID { get; set; }
        public float ClubSpeed_MS { get; set; }
        public float ClubSpeedAtImpact_MS { get; set; }
        public float AngleOfAttack_DEG { get; set; }
        public float ClubPath_DEG { get; set; }
        public float Efficiency { get; set; }
        public float FaceToTarget_DEG { get; set; }
        public float Lie_DEG { get; set; }
        public float Loft_DEG { get; set; }
        public float FAxis_DEG { get; set; }
        public float FaceImpactHorizontal_MM { get; set; }
        public float FaceImpactVertical_MM { get; set; }
        public float ClosureRate_DEGS { get; set; }
        /// <summary>
        /// Stored as a bare int; nothing in this type limits its range.
        /// </summary>
        public int Algorithm { get; set; }
        public string ShotDate { get; set; }

    }
}
