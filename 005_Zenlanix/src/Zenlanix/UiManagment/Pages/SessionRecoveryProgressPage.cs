/*
 * Session recovery progress page with no behaviour beyond BasePage; it only forwards the UI
 * manager and save library.
 */
using Zenlanix.Saving;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class SessionRecoveryProgressPage : BasePage
    {
        public SessionRecoveryProgressPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }
    }
}
