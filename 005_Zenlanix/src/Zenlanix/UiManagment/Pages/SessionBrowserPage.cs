/*
 * Session browser page opened and closed by OnOpenSessionBrowserEvent, whose bool goes straight
 * into SetActive. Showing it also shows the display-2 cover screen. The load button is enabled
 * only while DefaultLayoutPage is inactive.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.Pages
{
    public class SessionBrowserPage : BasePage
    {
        public SessionBrowserPage(IUiManager uiManager, SaveLibrary saveLibrary) :
            base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent += SetActive;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent -= SetActive;
        }

        /// <summary>
        /// When hiding, the cover is removed only if DefaultLayoutPage is active. For example,
        /// closing while the layout is inactive shows the cover again instead of hiding it.
        /// </summary>
        public override void SetActive(bool state)
        {
            if (state)
            {
                SetLoadButtonActivity();
                _uiManager.ShowPopup<CoverScreenDisplay2Page>();
            }
            else if (_uiManager.CheckActive<DefaultLayoutPage>())
            {
                _uiManager.HidePopup<CoverScreenDisplay2Page>();
            }
            else
            {
                _uiManager.ShowPopup<CoverScreenDisplay2Page>();
            }
            page.SetActive(state);
        }

        /// <summary>
        /// The load button is enabled only when DefaultLayoutPage is not active. The cast requires
        /// pageElements to be a SessionBrowserPageComponent.
        /// </summary>
        private void SetLoadButtonActivity()
        {
            ((SessionBrowserPageComponent)pageElements).SetStartSessionLoadButton(!_uiManager
                .CheckActive<DefaultLayoutPage>());
        }
    }
}
