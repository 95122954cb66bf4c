/*
 * Holds putt measurements for a shot. All eleven properties are nullable floats, so a new instance
 * starts with every one null, and null means not set rather than zero.
 */
namespace SelmeDex.Models
{
    public class PuttBallData
    {
        public float? LaunchSpinTotal_RPM { get; set; }
        public float? TotalEstimatedDistance_mm { get; set; }
        public float? LaunchAngleDeg { get; set; }
        public float? LaunchSpinAxis_DEG { get; set; }
        public float? IdealBallSpeed_RPM { get; set; }
        public float? SkidDistance_MM { get; set; }
        public float? FullRoll_RPM { get; set; }
        public float? AzimuthDeflection_DEG { get; set; }
        public float? DecelerationAfterRoll_MS2 { get; set; }
        public float? Stimp_M { get; set; }
        public float? TimeToFullRoll_S { get; set; }
    }
}
