using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using PRIBEVIO;
using Zenlanix.PLM.Features;
using Zenlanix.Workflow;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SubscriptionAndStateTests
    {
        private readonly AppScene _app;

        public SubscriptionAndStateTests(AppScene app) { _app = app; }

        [Fact]
        public void A_session_state_made_by_the_app_factory_allows_ball_launches()
        {
            _app.Main(() =>
            {
                // What AppWorkflowManager.SetState<ActiveSessionState>() makes when a session starts (the workflow itself is
                // registered only after the scene's cameras, which are scene content and not here). Of its two constructors,
                // only the one without a session marks it as coming from the active session.
                var state = _app.Scene.Context.Container.Resolve<AppStateFactory>().Create(typeof(ActiveSessionState));

                Assert.IsType<ActiveSessionState>(state);
                Assert.True(state.IsFromActiveSession);
                Assert.True(state.AllowHittingShots);
            });
        }

        [Fact]
        public void An_unlimited_user_has_no_shot_parameter_locked_and_an_invalid_one_keeps_what_every_user_gets()
        {
            _app.Main(() =>
            {
                var subscription = ServiceLocator.Instance.SubscriptionManager;
                var factory = ServiceLocator.Instance.ViewDataFactory;
                var before = subscription.GetSubscriptionLevel();
                try
                {
                    // what a device other than a GC3/PLM gets
                    subscription.SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.Enhanced);
                    Assert.Empty(factory.GetAllShotParameters().Where(factory.ParameterIsLocked));

                    subscription.SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.INVALID);
                    Assert.False(subscription.FeatureLocked(FeatureType.BasicShotParameter));
                }
                finally
                {
                    subscription.SetSubscriptionLevel(before);
                    AppScene.Frames(2);
                }
            });
        }
    }
}
