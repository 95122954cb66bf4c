// Id of a reference ball shots are normalized to (ShotGroup.NormalizeToBallId); the balls come from the normalization data.
namespace Zenlanix.BallNormalization
{
    public enum NormalizationBallType
    {
        SampleGreenPremium = 0,
        SampleDistance = 1
    }
}
