/*
 * IUiData payload of optimal ball speed, spin, launch angle and distance as floats, plus an IShot
 * reference; units are not fixed here.
 */
using Zenlanix.ShotProcessing;

namespace Zenlanix.UiManagment.UiData
{
    public class OptimalUiData : IUiData
    {
        public float OptimalBallSpeed { get; set; }
        public float OptimalSpin { get; set; }

        public float OptimalLaunchAngle { get; set; }
        
        public float OptimalDistance { get; set; }
        public IShot OptimalShot { get; set; }
    }
}
