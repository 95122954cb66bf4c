
/*
 * Page with no behavior of its own beyond BasePage; it takes only the UI manager.
 */
namespace Zenlanix.UiManagment.Pages
{
    public class AvgParameterSelectionPage : BasePage
    {
        public AvgParameterSelectionPage(IUiManager uiManager) : base(uiManager)
        {
        }
    }
}
