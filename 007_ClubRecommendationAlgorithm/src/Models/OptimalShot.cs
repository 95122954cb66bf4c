namespace ClubRecommendationAlgorithm.Models
{
    /// <summary>
    /// Optimal launch angle and spin for a head speed and angle of attack.
    /// </summary>
    public class OptimalShot
    {
        public double LaunchAngleDeg { get; set; }

        public double SpinRpm { get; set; }
    }
}
