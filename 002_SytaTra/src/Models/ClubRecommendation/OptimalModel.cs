/*
 * An optional launch angle in degrees and an optional spin in rpm.
 */
namespace SytaTra.Models.ClubRecommendation;

public class OptimalModel
{
    public double? LaunchAngleDeg { get; set; }
    public double? SpinRpm { get; set; }
}
