/*
 * A page with no members beyond a constructor that forwards to BasePage.
 */
namespace Zenlanix.UiManagment.Pages
{
    public class PFELicensePopup : BasePage
    {
        public PFELicensePopup(IUiManager uiManager) : base(uiManager)
        {
        }
    }
}
