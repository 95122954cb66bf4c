/*
 * Two-button popup page: showing with data passes TwoButtonsPopupUiData to its component, and
 * otherwise it only toggles the page.
 */
using Assets.Scripts.Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class TwoButtonsPopup : BasePage
    {
        private TwoButtonsPageComponent _pageComponent;

        public TwoButtonsPopup(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _pageComponent = GetPageComponent<TwoButtonsPageComponent>();
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state && data != null)
            {
               // Hard cast: non-null data of another type throws InvalidCastException.
               TwoButtonsPopupUiData uiData = (TwoButtonsPopupUiData) data;
               _pageComponent.SetData(uiData);
            }
            
            page.SetActive(state);
        }
    }
}
