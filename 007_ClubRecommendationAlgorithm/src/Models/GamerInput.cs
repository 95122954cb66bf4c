using System.Collections.Generic;

namespace ClubRecommendationAlgorithm.Models
{
    /// <summary>
    /// The player's measured (average) shot with their club and preferences; units are in the
    /// suffixes. MainVariable is written back by the recommendation.
    /// </summary>
    public class GamerInput
    {
        public string PlayerName { get; set; }

        public int DotsInMeasurement { get; set; }

        /// <summary>
        /// The only nullable count; null means no desired number was given.
        /// </summary>
        public int? NumberOfDesiredPredictions { get; set; }

        public string ClubReferenceId { get; set; }

        public bool IncludeGamerClubInResults { get; set; }

        public IEnumerable<string> ExcludedBrands { get; set; }

        /// <summary>
        /// A whole number, so a fractional handicap does not fit.
        /// </summary>
        public int Handicap { get; set; }

        public Gender Gender { get; set; }

        public Handedness Handedness { get; set; }

        public AestheticPreference AestheticPreference { get; set; }

        public MainVariable MainVariable { get; set; }

        public TargetOptimizationType TargetOptimization { get; set; }

        public double Loft_deg { get; set; }

        public double BallSpeed_mps { get; set; }

        public double LaunchAngle_deg { get; set; }

        public double Azimuth_deg { get; set; }

        public double TotalSpin_rpm { get; set; }

        public double SpinAxis_deg { get; set; }

        public double ClubSpeed_mps { get; set; }

        public double AngleOfAttack_deg { get; set; }

        public double ClubPath_deg { get; set; }

        public double FaceToPath_deg { get; set; }

        public double ClosureRate_degps { get; set; }

        /// <summary>
        /// Efficiency carries no unit suffix, so its scale is not fixed by the name.
        /// </summary>
        public double Efficiency { get; set; }

        public double Lie_deg { get; set; }

        public double HorImpact_mm { get; set; }

        public double VerImpact_mm { get; set; }

        public double CarryDistance_m { get; set; }

        public double TotalDistance_m { get; set; }

        public double OfflineDistance_m { get; set; }

        public double DescentAngle_deg { get; set; }

        public double PeakHeight_m { get; set; }

        /// <summary>
        /// An area in square metres, unlike the metre distances above.
        /// </summary>
        public double Dispersion_sqm { get; set; }
    }
}
