/*
 * Reports a block for the base keyboard listener while the main settings page is active, and no
 * block otherwise.
 */
using Zenlanix.UiManagment.Pages;

namespace Zenlanix.Workflows
{
    public class ReportKeyboardListener : KeyboardEventListener
    {
        public override bool CheckBlock()
        {
            if (_uiManager.CheckActive<MainSettingsPage>())
            {
                return true;
            }

            return false;
        }
    }
}
