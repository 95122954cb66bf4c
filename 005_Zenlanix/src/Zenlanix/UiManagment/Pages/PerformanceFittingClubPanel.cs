/*
 * Fitting-club panel that shows a current shot count against a target of 10 or 15, plus a
 * tendency-confirmation panel with yes and no buttons. Initialize clears and re-adds the three
 * button listeners and resets the panel to base values. Activating with GamerTastingUiData applies
 * its message flag, target bound and count, and activating without data resets the panel. Button
 * presses become global events: switch view requests an isometric camera change, and yes or no
 * raises the shot-tendency confirmation carrying the choice.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingClubPanel : BasePage
    {
        /// <summary>
        /// The bounds are kept as strings because they are written straight into the target text.
        /// </summary>
        private const string ShotsLowerBound = "10";
        private const string ShotsUpperBound = "15";

        PerformanceFittingClubPanelComponent _pageComponent;

        public PerformanceFittingClubPanel(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        public override void Initialize()
        {
            base.Initialize();

            _pageComponent = GetPageComponent<PerformanceFittingClubPanelComponent>();

            // RemoveAllListeners clears runtime-added listeners, so calling Initialize again does
            // not stack handlers; the lambdas added below could not be removed one at a time.
            _pageComponent.switchViewButton.onClick.RemoveAllListeners();
            _pageComponent.tendentionYesButton.onClick.RemoveAllListeners();
            _pageComponent.tendentionNoButton.onClick.RemoveAllListeners();

            _pageComponent.switchViewButton.onClick.AddListener(OnClickSwitchView);
            _pageComponent.tendentionYesButton.onClick.AddListener(() => OnClickTendentionConfirm(true));
            _pageComponent.tendentionNoButton.onClick.AddListener(() => OnClickTendentionConfirm(false));

            SetBaseValues();
        }

        private void SetBaseValues()
        {
            // The base state is zero shots against the 10-shot target, with the confirmation panel
            // hidden.
            _pageComponent.currentShotsValue.text = "0";
            _pageComponent.targetShotsValue.text = ShotsLowerBound;
            ShowHideTendentionConfirmPanel(false);
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                if (data != null)
                {
                    // The cast throws InvalidCastException for any other data type.
                    GamerTastingUiData uiData = (GamerTastingUiData) data;

                    if (uiData != null)
                    {
                        SetData(uiData);
                    }
                }
                else
                {
                    SetBaseValues();
                }
            }

            page.SetActive(state);
        }

        private void SetData(GamerTastingUiData data)
        {
            ShowHideTendentionConfirmPanel(data.IsShowMessage);

            // IsTenShotsBound false selects the 15-shot target and true selects 10, so data with
            // IsTenShotsBound false and ShotsCount 7 shows 7 against 15.
            if (!data.IsTenShotsBound)
            {
                SetFifteenShotsValues();
            
            }
            else
            {
                SetTenShotsValues();
            }

            UpdateShotValue(data.ShotsCount);
        }

        private void UpdateShotValue(int shots)
        {
            _pageComponent.currentShotsValue.text = shots.ToString();
        }

        private void SetFifteenShotsValues()
        {
            _pageComponent.targetShotsValue.text = ShotsUpperBound;
        }

        private void SetTenShotsValues()
        {
            _pageComponent.targetShotsValue.text = ShotsLowerBound;
        }

        private void ShowHideTendentionConfirmPanel(bool isShow)
        {
            if (isShow)
            {
                // Showing the panel also turns tracers on; hiding it does not turn them off.
                EventManager.Instance.InvokeBool<OnToggleTracersEvent>(true);
            }

            _pageComponent.tendentionPanel.SetActive(isShow);
        }

        private void OnClickSwitchView()
        {
            EventManager.Instance.Invoke<OnIsometricCameraChangedEvent>();
        }

        private void OnClickTendentionConfirm(bool isConfirm)
        {
            EventManager.Instance.InvokeBool<OnConfirmShotTendention>(isConfirm);
        }
    }
}
