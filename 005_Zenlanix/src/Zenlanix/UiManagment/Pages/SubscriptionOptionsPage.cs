/*
 * Opens whenever OnLinkSubscriptionUpgradeEvent fires. Initialize subscribes Show and initializes
 * the page component, and Dispose removes the subscription.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class SubscriptionOptionsPage : BasePage
    {
        public SubscriptionOptionsPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().simpleEvent += Show;
            GetPageComponent<SubscriptionOptionsPageComponent>().Initialize();
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().simpleEvent -= Show;
        }
    }
}
