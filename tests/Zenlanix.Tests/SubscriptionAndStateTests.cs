using System.Linq;
using PRIBEVIO;
using Zenlanix.PLM.Features;
using Xunit;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class SubscriptionAndStateTests
    {
        private readonly AppScene _app;

        public SubscriptionAndStateTests(AppScene app) { _app = app; }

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
