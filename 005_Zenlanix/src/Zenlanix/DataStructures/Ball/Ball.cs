// The ball a shot group is hit with (stored as JSON in ShotGroup.BallJson).
using System;

namespace Zenlanix.DataStructures.Ball
{
    [Serializable]
    public class Ball
    {
        /// <summary>
        /// Shot groups start at 3 (tour/pro ball); callers spell the same types more than one way.
        /// </summary>
        public enum BallTypes
        {
            RANGE = 1,
            Range = RANGE,
            CONSUMER = 2,
            Consumer = CONSUMER,
            TOUR = 3,
            Pro = TOUR
        }

        public string BallName { get; set; }
        public BallTypes BallType { get; set; }
    }
}
