using System.Linq;
using Xunit;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class TargetPracticeTests
    {
        private readonly AppScene _app;

        public TargetPracticeTests(AppScene app) { _app = app; }

        [Fact]
        public void A_shot_at_its_targets_distance_scores()
        {
            _app.Main(() =>
            {
                var shot = new PerformanceShot(ToolbarShots.Feed(ToolbarShots.Launch(150f, 11f, 2600f)).Single())
                {
                    ShotGroup = new ShotGroup { CarryTargetMode = true },
                    UsesTargetPractice = true,
                    IsStatic = true,
                    TargetRadius = 3f
                };
                shot.TargetPosition = (float)System.Math.Round(shot.BallData.FlightCarryDistance_M);

                // As TargetModeShotController judges a shot: its distance to the target within the target's radius.
                var distanceToTarget = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.DistanceToTarget).GetValue();
                Assert.InRange(distanceToTarget, 0f, shot.TargetRadius);
            });
        }
    }
}
