/*
 * Sign-out dialog page with no behaviour beyond BasePage; it only forwards its dependencies.
 */
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class SignOutDialogPage : BasePage
    {
        public SignOutDialogPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }
    }
}
