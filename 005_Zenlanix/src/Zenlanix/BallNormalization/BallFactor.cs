// Multipliers that turn a shot hit with one ball into the same shot with another.
using System;

namespace Zenlanix.BallNormalization
{
    [Serializable]
    public class BallFactor
    {
        public Club club;
        public int ballType;
        public int normalizationBallType;
        public float ballSpeed = 1f;
        public float backSpin = 1f;
        public float launchAngle = 1f;
    }
}
