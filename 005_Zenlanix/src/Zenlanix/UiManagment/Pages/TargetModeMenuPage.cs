/*
 * Target-mode edit menu page. Showing with data hands TargetModeUiData to the edit menu controller
 * before activating. Showing without data, or hiding, only toggles the page.
 */
using Zenlanix.Components.TargetPractice;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class TargetModeMenuPage : BasePage
    {
        private TargetModeEditTargetMenuController _pageComponent;

        public TargetModeMenuPage(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _pageComponent = this.GetPageComponent<TargetModeEditTargetMenuController>();
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state && data != null)
            {
                // Hard cast: any non-null data of another type throws InvalidCastException.
                TargetModeUiData uiData = (TargetModeUiData) data;
                _pageComponent.SetValues(uiData);
            }

            page.SetActive(state);
        }
    }
}
