/*
 * Popup for confirming a session deletion: showing passes its data to the history delete component
 * first, and hiding only deactivates the page.
 */
using Data.Session.UI;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class SessionDeleteConfirmationPopup : BasePage
    {
        private SessionHistoryDeleteComponent _pageComponent;
        
        public SessionDeleteConfirmationPopup(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            // Cached once, so SetActive needs Initialize to have run.
            _pageComponent = page.GetComponent<SessionHistoryDeleteComponent>();
        }

        public override void SetActive(bool state, IUiData data)
        {
            // The popup is shown with the given data, or hidden when state is false.
            if (state)
            {
                _pageComponent.ShowSessionToDelete(data);
            }
            page.SetActive(state);
        }
    }
}
