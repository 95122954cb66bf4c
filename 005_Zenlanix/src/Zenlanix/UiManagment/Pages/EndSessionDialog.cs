/*
 * Dialog page that relays quit requests: QuitGame raises OnQuitGame if anyone has subscribed, and
 * the lifecycle methods only defer to BasePage.
 */
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class EndSessionDialog : BasePage
    {
        public System.Action OnQuitGame;
        
        public EndSessionDialog(IUiManager uiManager) : base(uiManager)
        {
        }
        
        public void QuitGame()
        {
            OnQuitGame?.Invoke();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
