// One sample of a trajectory. Z is forward, X sideways and Y up, in metres, metres per second
// and rpm.
namespace PRIBEVIO
{
    public class BallPosition
    {
        public double Time_seconds { get; set; }
        public double X_meters { get; set; }
        public double Y_meters { get; set; }
        public double Z_meters { get; set; }
        public double Vx_mps { get; set; }
        public double Vy_mps { get; set; }
        public double Vz_mps { get; set; }
        public ushort Spin_revminute { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Scales every field; GetPositionAtTime blends two samples with this and +.
        /// </summary>
        public static BallPosition operator *(BallPosition p, double factor)
        {
            return new BallPosition
            {
                Time_seconds = p.Time_seconds * factor,
                X_meters = p.X_meters * factor,
                Y_meters = p.Y_meters * factor,
                Z_meters = p.Z_meters * factor,
                Vx_mps = p.Vx_mps * factor,
                Vy_mps = p.Vy_mps * factor,
                Vz_mps = p.Vz_mps * factor,
                Spin_revminute = (ushort)(p.Spin_revminute * factor),
                Index = p.Index
            };
        }

        /// <summary>
        /// e.g. a*0.75 + b*0.25 for samples at 1.00 s and 1.01 s gives 1.0025 s; Index comes from
        /// a, and the spin sum must stay within 65535.
        /// </summary>
        public static BallPosition operator +(BallPosition a, BallPosition b)
        {
            return new BallPosition
            {
                Time_seconds = a.Time_seconds + b.Time_seconds,
                X_meters = a.X_meters + b.X_meters,
                Y_meters = a.Y_meters + b.Y_meters,
                Z_meters = a.Z_meters + b.Z_meters,
                Vx_mps = a.Vx_mps + b.Vx_mps,
                Vy_mps = a.Vy_mps + b.Vy_mps,
                Vz_mps = a.Vz_mps + b.Vz_mps,
                Spin_revminute = (ushort)(a.Spin_revminute + b.Spin_revminute),
                Index = a.Index
            };
        }

        public override string ToString()
        {
            // Only time and position are printed, to two decimals.
            return string.Format("t={0:0.00}s X={1:0.00} Y={2:0.00} Z={3:0.00} m", Time_seconds, X_meters, Y_meters, Z_meters);
        }
    }
}
