using System.Linq;
using PRIBEVIO;
using Zenlanix.PLM.Features;
using Xunit;
using UnityEngine.UIElements;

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
                // Kept so the finally block can put the user's level back.
                var before = subscription.GetSubscriptionLevel();
                try
                {
                    // what a device other than a GC3/PLM gets
                    subscription.SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.Enhanced);
                    // Under Enhanced, no shot parameter is locked.
                    Assert.Empty(factory.GetAllShotParameters().Where(factory.ParameterIsLocked));

                    subscription.SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.INVALID);
                    // INVALID still leaves the basic shot parameters unlocked.
                    Assert.False(subscription.FeatureLocked(FeatureType.BasicShotParameter));
                }
                finally
                {
                    subscription.SetSubscriptionLevel(before);
                    // Frames after the restore let the change take effect before the next test.
                    AppScene.Frames(2);
                }
            });
        }

        /// <summary>Under Silver the tile options' gold parameters are locked: a lock button opens the upgrade page with its
        /// feature's title and description, and its Yes opens the subscription page.</summary>
        [Fact]
        public void A_locked_tile_options_parameters_lock_button_opens_the_upgrade_page_whose_yes_opens_the_subscription_page()
        {
            _app.Main(() =>
            {
                var subscription = ServiceLocator.Instance.SubscriptionManager;
                var before = subscription.GetSubscriptionLevel();
                var page = Zenlanix.UiManagment.Service.PagesController.Instance.GetElement<Zenlanix.UiManagment.Pages.SubscriptionOptionsPage>();
                var opened = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // Opened addresses are seen only as log messages with this prefix. A concurrent
                // queue is used because the threaded callback can run off the main thread.
                UnityEngine.Application.LogCallback log = (message, _, _) => { if (message.StartsWith("Application.OpenURL: ")) opened.Enqueue(message); };
                UnityEngine.Application.logMessageReceivedThreaded += log;
                try
                {
                    subscription.SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.Silver);
                    AppScene.Frames(2);
                    // The bottom tiles' add button opens the tile options; the accuracy toggle's lock shows.
                    UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.BottomDataTilesController>().GetComponent<UIDocument>()
                        .rootVisualElement.Q("AddParametersButton").SendEvent(new ClickEvent());
                    AppScene.Frames(2);
                    var toggle = UnityEngine.Object.FindObjectsOfType<ParameterToggleComponent>().Single(t => t.ShotParameter == Zenlanix.UnitDisplay.ShotParameter.Accuracy);
                    var lockButton = SessionWithShots.Field<UnityEngine.UI.Button>(SessionWithShots.Field<LockableUiComponent>(toggle, "lockableUI"), "lockButton");
                    // Under Silver, the accuracy toggle shows its lock.
                    Assert.True(lockButton.gameObject.activeSelf);
                    // The page is hidden before the click, so the click is what opens it.
                    Assert.False(page.CheckActive());

                    lockButton.onClick.Invoke();
                    AppScene.Frames(2);
                    Assert.True(page.CheckActive());
                    var component = page.GetPageComponent<SubscriptionOptionsPageComponent>();
                    Assert.Equal("Upgrade to Unlock", SessionWithShots.Field<TMPro.TMP_Text>(component, "_title").text);
                    Assert.StartsWith("Gold Shot Parameter is not available in your current subscription.", SessionWithShots.Field<TMPro.TMP_Text>(component, "_description").text);
                    // Nothing may be opened before Yes is pressed.
                    Assert.Empty(opened);
                    SessionWithShots.Field<UnityEngine.UI.Button>(component, "_yesButton").onClick.Invoke();
                    // Yes opens exactly one address.
                    Assert.Equal(new[] { "Application.OpenURL: https://live.vendor.example" }, opened);
                }
                finally
                {
                    UnityEngine.Application.logMessageReceivedThreaded -= log;
                    // The page and the tile options are closed so later tests start from the main
                    // layout.
                    page.Hide();
                    SessionWithShots.Field<UnityEngine.UI.Button>(UnityEngine.Object.FindObjectOfType<Zenlanix.UiManagment.PageComponents.DataTileOptionsPageComponent>(), "_closeBackground").onClick.Invoke();
                    subscription.SetSubscriptionLevel(before);
                    AppScene.Frames(2);
                }
            });
        }
    }
}
