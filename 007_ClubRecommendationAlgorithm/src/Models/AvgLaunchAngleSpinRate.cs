/*
 * Holds a pair of nullable averages for one club head: launch angle in degrees and spin rate in
 * rpm. The scoring service treats a missing value as 0.
 */
namespace ClubRecommendationAlgorithm.Models
{
    public struct AvgLaunchAngleSpinRate
    {
        public AvgLaunchAngleSpinRate(double? avgLaunchAngleDeg, double? avgSpinRateRpm)
        {
            AvgLaunchAngleDeg = avgLaunchAngleDeg;
            AvgSpinRateRpm = avgSpinRateRpm;
        }
        
        public double? AvgLaunchAngleDeg { get; set; }
        
        public double? AvgSpinRateRpm { get; set; }
    }
}
