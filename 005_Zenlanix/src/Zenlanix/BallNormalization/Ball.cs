// One ball of the normalization data, shown in the ball panels.
using System;

namespace Zenlanix.BallNormalization
{
    [Serializable]
    public struct Ball
    {
        public string Name;
        public int BallType;
        public BallGroup BallGroup;
        /// <summary>
        /// True for a reference ball that shots are normalized to.
        /// </summary>
        public bool IsNormalizationBall;
    }
}
