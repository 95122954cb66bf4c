using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Data.PerformanceFitting
{
    /// <summary>
    /// Optimal table for one ball speed: launch angles per head speed and spin per attack angle.
    /// </summary>
    public class OptimalShot
    {
        // y shift of the table [-10] + 10 = positive value, [4] + 10 = positive value...
        private const int TableShift = 10;

        private const float ratio = 1.48f;

        /// <summary>
        /// headspeed - launch angle input-output data
        /// </summary>
        public List<OptimalLaunchAngleRow> OptimalLaunchAngleRowData { get; set; }

        /// <summary>
        /// Input data - ballspeed
        /// </summary>
        public float BallSpeed { get; set; }

        /// <summary>
        /// Spin rate per attack angle
        /// </summary>
        public List<float> SpinRate { get; set; }

        public bool CheckHeadSpeed(float headSpeed)
        {
            // Head speeds are matched with exact float equality, so a value must equal a table
            // entry exactly.
            return OptimalLaunchAngleRowData
                .FirstOrDefault(x => x.HeadSpeed == headSpeed)
                != null;
        }

        /// <summary>
        /// Method to check whether the ball speed matches.
        /// </summary>
        /// <param name="ballSpeed">input data</param>
        public bool CheckBallSpeed(float ballSpeed)
        {
            return BallSpeed == ballSpeed;
        }

        public float FindLaunchAngleByHeadSpeed(float headSpeed, int attackAngle)
        {
            var firsLaunchAngle = OptimalLaunchAngleRowData.FirstOrDefault(x => x.HeadSpeed == headSpeed);
            if (firsLaunchAngle != null)
            {
                // Example: attack angle -3 reads index 7. Returns 0 when no row has this head
                // speed.
                return firsLaunchAngle.LaunchAngle[attackAngle + TableShift];
            }
            return 0;
        }

        public float GetSpinRate(int attackAngle)
        {
            // Same +10 shift as launch angles; angles outside the table throw.
            return SpinRate[attackAngle + TableShift];
        }
    }
}
