
/*
 * A page with no behaviour of its own beyond BasePage, built from the UI manager.
 */
namespace Zenlanix.UiManagment.Pages
{
    public class ReportsWarningPopup : BasePage
    {
        public ReportsWarningPopup(IUiManager uiManager) : base(uiManager)
        {
        }
    }
}
