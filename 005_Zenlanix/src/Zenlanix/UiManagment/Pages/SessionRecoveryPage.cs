/*
 * Session recovery page with no behaviour beyond BasePage; it only forwards the UI manager and
 * save library.
 */
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class SessionRecoveryPage : BasePage
    {
        public SessionRecoveryPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }
        
    }
}
