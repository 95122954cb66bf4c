/*
 * A panel that inherits all of its behavior from BasePage, passing only the UI manager.
 */
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;

namespace Assets.Scripts.Zenlanix.UiManagment.Panels
{
    public class BottomNextPanel : BasePage
    {
        public BottomNextPanel(IUiManager uiManager) : base(uiManager)
        {

        }
    }
}
