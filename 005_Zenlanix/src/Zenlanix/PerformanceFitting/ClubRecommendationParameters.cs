/*
 * Five shot measures used as recommendation parameters, each with its unit in the name.
 */
namespace Zenlanix.PerformanceFitting
{
    public enum ClubRecommendationParameters
    {
        CarryM, TotalM, BallSpeedMph, LaunchAngleDeg, SpinRateRpm
    }
}
