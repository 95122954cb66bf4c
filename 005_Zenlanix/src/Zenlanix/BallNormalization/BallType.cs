// Id of a ball a player hits (ShotGroup.CurrentBallId); the balls themselves come from the normalization data.
namespace Zenlanix.BallNormalization
{
    public enum BallType
    {
        SamplePremiumRange = 0,
        SampleRange = 1,
        SampleLimitedFlight = 2
    }
}
