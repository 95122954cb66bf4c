using System.Linq;
using DataSystem;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SessionRecoveryTests
    {
        private readonly AppScene _app;

        public SessionRecoveryTests(AppScene app) { _app = app; }

        [Fact]
        public void A_session_left_unfinished_is_recovered_with_its_shots()
        {
            _app.Main(() =>
            {
                var facade = _app.Scene.Context.Container.Resolve<DataSystemFacade>();
                var left = SessionWithShots.Record(facade, "Recovery player", "7 Iron", 90f, 94f, 98f);
                try
                {
                    // What the crash prompt's recovery reads: the most recent player, then its last session.
                    var recovery = _app.Scene.Context.Container.Resolve<SessionRecoverManager>();
                    var player = AppScene.Wait(recovery.RecoverRecentPlayer());
                    var recovered = recovery.RecoverSession(player);

                    Assert.Equal(left.Id, recovered.Id);
                    Assert.Equal(3, recovered.ShotGroups.Single().Shots.Count);
                    Assert.Equal(left.ShotGroups.Single().Shots.Select(s => s.BallData.BallSpeed_MS), recovered.ShotGroups.Single().Shots.Select(s => s.BallData.BallSpeed_MS));
                }
                finally
                {
                    SessionWithShots.End();
                }
            });
        }
    }
}
