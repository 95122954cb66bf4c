/*
 * Flattened output row for one recommended head. For launch and for spin, PotentialGain is the
 * candidate's tested average minus the player's club average. GainDelta is the player's measured
 * value plus that gain. The score is a 0 to 1 curve that peaks at zero gain. The distances are
 * simulated from the two predicted values.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public class ClubRecommendationModel
    {
        public long ClubHeadId { get; set; }
        
        public string ClubHeadReferenceId { get; set; }
        
        public string ClubHeadBrand { get; set; }
        
        public string ClubHeadModel { get; set; }

        public double? StatedLoft { get; set; }

        public double LaunchAnglePotentialGain { get; set; }
        
        public double LaunchAngleGainDelta { get; set; }
        
        public double LaunchAngleScore { get; set; }

        public double SpinRatePotentialGain { get; set; }
        
        public double SpinRateGainDelta { get; set; }
        
        public double SpinRateScore { get; set; }

        public double TotalScore { get; set; }
        
        public double TotalDistance { get; set; }
        
        public double AverageLaunchAngleDeg { get; set; }
        
        public double AverageSpinRateRpm { get; set; }
        
        public double CarryDistance { get; set; }
    }
}
