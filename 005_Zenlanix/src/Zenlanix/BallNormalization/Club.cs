// The club families the ball normalization factors are given for.
namespace Zenlanix.BallNormalization
{
    public enum Club
    {
        Driver,
        Irons
    }
}
