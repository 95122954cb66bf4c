/*
 * Shows itself whenever OnOpenPlayerSelectionEvent fires and initializes its player selection
 * component during Initialize. Dispose removes the event handler.
 */
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.Pages
{
    public class PlayerSelectionDisplay2Page : BasePage
    {
        public PlayerSelectionDisplay2Page(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            // Show is subscribed directly, so the event opens the page without any data.
            EventManager.Instance.GetEvent<OnOpenPlayerSelectionEvent>().simpleEvent += Show;
            ((PlayerSelectionPageComponent)pageElements).InitPlayerSelectionComponent();
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenPlayerSelectionEvent>().simpleEvent -= Show;
        }
    }
}
