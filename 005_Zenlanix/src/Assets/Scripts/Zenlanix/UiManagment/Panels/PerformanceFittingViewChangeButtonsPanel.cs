/*
 * Hides the performance-fitting top buttons while a settings or device-settings screen is open,
 * and shows them again when settings close. The constructor hooks three event-manager events and
 * Dispose unhooks the same handlers. Both handlers fetch the buttons component lazily before
 * toggling it.
 */
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;

namespace Assets.Scripts.Zenlanix.UiManagment.Panels
{
    public class PerformanceFittingViewChangeButtonsPanel : BasePage
    {
        /// <summary>
        /// Stays null until one of the settings events first fires, then is reused.
        /// </summary>
        private PerformanceTopButtonsComponent _pageComponent;

        public PerformanceFittingViewChangeButtonsPanel(IUiManager uiManager) : base(uiManager)
        {
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent += OnShowSettings;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent += OnShowSettings;
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent += OnHideSettings;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent -= OnShowSettings;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent -= OnShowSettings;
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent -= OnHideSettings;
        }

        private void OnShowSettings()
        {
            CheckComponent();
            _pageComponent.ShowHideTopButtons(false);
        }

        private void OnHideSettings()
        {
            CheckComponent();
            _pageComponent.ShowHideTopButtons(true);
        }

        private void CheckComponent()
        {
            if (_pageComponent == null)
            {
                // Read from the base page object only once and cached for later calls.
                _pageComponent = page.GetComponent<PerformanceTopButtonsComponent>();
            }
        }
    }
}
