/*
 * Four optional values: head speed, angle of attack, launch angle and spin.
 */
namespace SytaTra.Models.ClubRecommendation;

public sealed class OptimalData
{
    public double? HeadSpeed { get; set; }
    public double? AngleOfAttack { get; set; }
    public double? LaunchAngle { get; set; }
    public double? Spin { get; set; }
}
