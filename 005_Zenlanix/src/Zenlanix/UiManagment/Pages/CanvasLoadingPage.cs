/*
 * Loading page whose component switches between two panels. When shown with data, SetActive picks
 * the panel from a BoolStateUiData flag; in every other case it resets to true, and Hide resets
 * before hiding.
 */
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class CanvasLoadingPage : BasePage
    {
        public CanvasLoadingPage(IUiManager uiManager) : base(uiManager)
        {
        }
        
        public override void SetActive(bool state, IUiData data)
        {
            if (state && data is not null)
            {
                var loadingData = data as BoolStateUiData;
                GetPageComponent<LoadingPageComponent>().SwitchPanels(loadingData.Data);
            }
            else
            {
                GetPageComponent<LoadingPageComponent>().SwitchPanels(true);
            }
            
            page.SetActive(state);
        }

        public override void Hide()
        {
            GetPageComponent<LoadingPageComponent>().SwitchPanels(true);
            // Goes through the one-argument SetActive, so the panels are not switched a second
            // time.
            SetActive(false);
        }
    }
}
