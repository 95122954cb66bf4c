/*
 * Initialises the second-screen options component, hides the page when the
 * close-additional-information event fires, and reloads the toggle states each time before the
 * page is shown.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.Pages
{
    public class SecondScreenOptionsPage : BasePage
    {
        public SecondScreenOptionsPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
            
        }

        public override void Initialize()
        {
            base.Initialize();
            // pageElements has to be a SecondScreenOptionsPageComponent; Init runs on every
            // Initialize call.
            SecondScreenOptionsPageComponent pageComponents = (SecondScreenOptionsPageComponent) pageElements;
            pageComponents.Init();
            EventManager.Instance.GetEvent<OnCloseSecondScreenAdditionalInformation>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnCloseSecondScreenAdditionalInformation>().simpleEvent -= Hide;
        }

        public override void SetActive(bool state)
        {
            SecondScreenOptionsPageComponent pageComponents = (SecondScreenOptionsPageComponent) pageElements;
            
            // Toggles are refreshed only when the page is shown, and before it becomes visible;
            // hiding leaves them untouched.
            if (state)
            {
                pageComponents.SetTogglesData();
            }
            
            page.SetActive(state);
        }
    }
}
