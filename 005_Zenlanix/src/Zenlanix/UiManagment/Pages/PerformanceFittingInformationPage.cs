/*
 * Shows an information panel with a description, a background and one button, taking its content
 * from InformationPanelUiData. The button runs the stored callback once and then forgets it, and
 * deactivating the page also drops the callback.
 */
using DataSystem;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine.Events;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingInformationPage : BasePage
    {
        private System.Action _callback;

        public PerformanceFittingInformationPage(IUiManager uiManager, DataSystemFacade dataSystemFacade) : base(uiManager) { }

        public override void Initialize()
        {
            base.Initialize();
            GetPageComponent<PerformanceFittingInformationPageComponent>().SetButtonAction(OnButtonClickHandler);
        }

        #region UI Methods

        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                if(data != null)
                {
                    // Throws if data is another IUiData type, while null data keeps the previous
                    // content and callback.
                    InformationPanelUiData uiData = (InformationPanelUiData)data;
                    SetData(uiData);
                }
            }
            else
            {
                _callback = null;
            }

            page.SetActive(state);
        }


        #endregion UI Methods

        private void SetData(InformationPanelUiData data)
        {
            _callback = data.Callback;
            PerformanceFittingInformationPageComponent component = GetPageComponent<PerformanceFittingInformationPageComponent>();
            component.SetDescription(data.Description);
            // The background type is passed on as its integer value.
            component.SetBackground((int)data.BackgroundType);
        }

        #region Button Methods

        private void OnButtonClickHandler()
        {
            _callback?.Invoke();
            // Cleared after the call, so further clicks do nothing until new data is set.
            _callback = null;
        }

        #endregion Button Methods
    }
}
