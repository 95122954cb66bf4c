/*
 * Holds club measurements for a shot. They are tied to the shot through SessionID and a string
 * ShotID, and travel with a token Guid and an optional shot date.
 */
using System;

namespace SytaTra.Models.Shots
{
    public class ClubDataParams
    {
        public Guid AuthorizationToken { get; set; }
        public Guid SessionID { get; set; }
        /// <summary>
        /// A string, like the ShotId returned by the shot result types, so that value can be passed
        /// here unchanged.
        /// </summary>
        public string ShotID { get; set; }
        public float? ClubSpeed_MS { get; set; }
        public float? ClubSpeedAtImpact_MS { get; set; }
        public float? Efficiency { get; set; }
        public float? AngleOfAttack_DEG { get; set; }
        public float? ClubPath_DEG { get; set; }
        public float? FaceToTarget_DEG { get; set; }
        public float? Lie_DEG { get; set; }
        public float? Loft_DEG { get; set; }
        public float? FAxis_DEG { get; set; }
        public float? FaceImpactHorizontal_MM { get; set; }
        public float? FaceImpactVertical_MM { get; set; }
        public float? ClosureRate_DEGS { get; set; }
        public DateTime? ShotDate { get; set; }
    }
}
