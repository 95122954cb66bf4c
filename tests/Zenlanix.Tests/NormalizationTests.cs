using System.Linq;
using Zenlanix.BallNormalization;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class NormalizationTests
    {
        private readonly AppScene _app;

        public NormalizationTests(AppScene app) { _app = app; }

        [Fact]
        public void A_normalization_ball_changes_the_normalized_values()
        {
            _app.Main(() =>
            {
                // The ball normalization data the scene binds, read from the file the app ships.
                var normalization = _app.Scene.Context.Container.Resolve<BallNormalizationFactorFacade>();
                var hit = normalization.GetAllNonNormalizationBalls().First(b => b.BallGroup == BallGroup.Range);
                var reference = normalization.GetAllNormalizationBalls().First(b => b.BallGroup == BallGroup.GreenPremium);

                // Each ball picked (DataManager's look-up) and a whole group (ball id -1, averaged over the group's balls).
                foreach (var factor in new[]
                         {
                             normalization.GetBallFactor(Club.Driver, (BallType)hit.BallType, (NormalizationBallType)reference.BallType),
                             normalization.GetBallFactorWithAverageGroup(Club.Irons, (BallType)(-1), (NormalizationBallType)(-1), BallGroup.LimitedFlight, BallGroup.Distance)
                         })
                {
                    // The development tools' re-simulation scales the shot's readings by these factors.
                    Assert.NotEqual(60f, 60f * factor.ballSpeed);
                    Assert.NotEqual(6500f, 6500f * factor.backSpin);
                }
            });
        }
    }
}
