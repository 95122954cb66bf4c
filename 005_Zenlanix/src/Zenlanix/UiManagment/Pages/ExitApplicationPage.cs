/*
 * Exit confirmation page: QuitGame raises OnQuitGame for subscribers, and Show, Hide and SetActive
 * toggle the page GameObject just as BasePage does.
 */
using Zenlanix.Saving;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class ExitApplicationPage : BasePage
    {
        public System.Action OnQuitGame;

        public bool IsClosedFromGame { get; set; }
        
        
        public ExitApplicationPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
            IsClosedFromGame = false;
        }

        public void QuitGame()
        {
            // Nothing happens when OnQuitGame has no subscriber.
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

        public override void Show()
        {
            SetActive(true);
        }

        public override void Hide()
        {
            SetActive(false);
        }

        public override void SetActive(bool state)
        {
            page.SetActive(state);
        }
    }
}
