using System.Collections.Generic;

namespace Assets.Scripts.Data.PerformanceFitting
{
    /// <summary>
    /// Optimal launch angles for one head speed, indexed by attack angle.
    /// </summary>
    public class OptimalLaunchAngleRow
    {
        // y shift of the table [-10] + 10 = positive value, [4] + 10 = positive value...
        private const int TableShift = 10;

        public float HeadSpeed { get; set; }

        public List<float> LaunchAngle { get; set; }

        /// <summary>
        /// Method to get the launch angle for the given attack angle.
        /// </summary>
        /// <param name="attackAngle">input data</param>
        public float GetLaunchAngle(int attackAngle)
        {
            // Attack angles from -10 upward map to list index 0 upward; an angle below -10 or past
            // the list end throws.
            return LaunchAngle[attackAngle + TableShift];
        }
    }
}
