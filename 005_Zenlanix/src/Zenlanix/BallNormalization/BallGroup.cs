// Ball families; the numbers are the group ids stored on shot groups (BallsPanelController reads them back).
namespace Zenlanix.BallNormalization
{
    public enum BallGroup
    {
        GreenPremium = 0,
        PremiumRange = 1,
        Range = 2,
        Distance = 3,
        LimitedFlight = 4
    }
}
