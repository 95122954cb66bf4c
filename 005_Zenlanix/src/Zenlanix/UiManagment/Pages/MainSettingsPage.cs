/*
 * Settings window with nine subpages, each bound to a child object under one content path, and a
 * tab group on MainSettingsComponent that switches between them. Global events open it: the plain
 * open event calls Show, the device event opens it on the device-connection tab, and a dedicated
 * event jumps to brand management. Show, SetActive(true) and a license update all recompute the
 * brand-management lock from the stored PFE license key, and the tab is locked when that key is
 * missing or empty. Show, ShowDevice and Hide each raise the close-drop-down event first.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.ColorChangeSystem;
using UnityEngine.UI;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.SubPages;
using Zenlanix.UiManagment.PageComponents;

namespace Zenlanix.UiManagment.Pages
{
    public class MainSettingsPage : BasePage
    {
        /// <summary>
        /// Every subpage path below is appended to this prefix, so it must keep its trailing slash.
        /// </summary>
        private const string BasePath = "Parent-SettingsContent/Content/";
        private const string DisplaySettings = "DisplayControlsContent";
        private const string LanguageSettings = "LanguageSettingsPanel";
        private const string UnitSettings = "UnitsContent";
        private const string TagsSettings = "TagsContent";
        private const string RoomSettings = "RoomConfig";
        private const string DeviceSettings = "Panel-DeviceConnection";
        private const string BrandSettings = "BrandingContent";
        private const string BrandManagement = "BrandManagement";
        private const string PlayerManagement = "PlayerManagement";
        /// <summary>
        /// TabGroup.SetSubpage reads the tab index as a SettingsTabName.
        /// </summary>
        private const int BrandManagementIndex = (int)TabGroup.SettingsTabName.BRAND_MANAGEMENT_ADMIN;

        private MainSettingsComponent _pageComponent;

        public MainSettingsPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        /// <summary>
        /// Tab indices follow SettingsTabName, not this list order.
        /// </summary>
        protected override void InitSubpages()
        {
            // Find returns null for a missing child and .gameObject then throws, so each constant
            // must match a child under BasePath.
            subpages = new List<ISubpage>();
            subpages.Add(new DisplaySettingsSubpage(page.transform.Find($"{BasePath}{DisplaySettings}").gameObject));
            subpages.Add(new LanguageSettingsSubpage(page.transform.Find($"{BasePath}{LanguageSettings}").gameObject));
            subpages.Add(new UnitsContentSettingsSubpage(page.transform.Find($"{BasePath}{UnitSettings}").gameObject));
            subpages.Add(new TagsContentSettingsSubpage(page.transform.Find($"{BasePath}{TagsSettings}").gameObject));
            subpages.Add(new RoomConfigSettingsSubpage(page.transform.Find($"{BasePath}{RoomSettings}").gameObject));
            subpages.Add(new DeviceConnectionSettingsSubpage(page.transform.Find($"{BasePath}{DeviceSettings}").gameObject));
            subpages.Add(new BrandingContentSettingsSubpage(page.transform.Find($"{BasePath}{BrandSettings}").gameObject));
            subpages.Add(new BrandManagementAdminSubpage(page.transform.Find($"{BasePath}{BrandManagement}").gameObject));
            subpages.Add(new PlayerManagementSettingsSubpage(page.transform.Find($"{BasePath}{PlayerManagement}").gameObject));
        }

        public override void Initialize()
        {
            _pageComponent = page.GetComponent<MainSettingsComponent>();

            base.Initialize();

            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent += ShowDevice;
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent += Hide;
            // The event's bool is passed straight through as the lock flag, so true locks the
            // brand-management tab.
            EventManager.Instance.GetEvent<OnSwitchPFEMode>().boolEvent += ShowHideBrandManagementTab;
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent += OnLicenseEnteredHandler;
            EventManager.Instance.GetEvent<OpenBrandManagementTabEvent>().simpleEvent += ShowBrandManagement;
        }

        public override void Dispose()
        {
            base.Dispose();

            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnDeviceSettingsOpenEvent>().simpleEvent -= ShowDevice;
            EventManager.Instance.GetEvent<OnSettingsCloseEvent>().simpleEvent -= Hide;
            EventManager.Instance.GetEvent<OnSwitchPFEMode>().boolEvent -= ShowHideBrandManagementTab;
            EventManager.Instance.GetEvent<OnUpdateLicenseForPFE>().simpleEvent -= OnLicenseEnteredHandler;
            EventManager.Instance.GetEvent<OpenBrandManagementTabEvent>().simpleEvent -= ShowBrandManagement;
        }

        public override void Show()
        {
            // The drop-down is closed before the page appears so it does not stay open over the
            // settings.
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();

            base.Show();

            // The unit display reloads its saved data model on each show.
            _pageComponent.UnitDisplayController.GetSaveDataModel();
            // PlayerPrefs.GetString returns an empty string for a missing key, so with no stored
            // license IsNullOrEmpty gives true and the tab is locked.
            ShowHideBrandManagementTab(string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey)));
        }

        public void ShowDevice()
        {
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();

            // This calls base.Show directly, so the device path skips the lock recompute and
            // drop-down handling that the override of Show adds.
            base.Show();
            _pageComponent.TabGroup.SelectTab((int)TabGroup.SettingsTabName.DEVICE_CONNECTION);
            _pageComponent.UnitDisplayController.GetSaveDataModel();
        }

        public override void Hide()
        {
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
            base.Hide();
        }

        public override void SetActive(bool state)
        {
            if (state)
            {
                // This uses the same rule as Show: an empty or absent license key means locked.
                bool isLockedForPFE = string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey));
                ShowHideBrandManagementTab(isLockedForPFE);
                _pageComponent.UnitDisplayController.GetSaveDataModel();
            }

            page.SetActive(state);
        }

        public Toggle GetVirtualKeyboardToggle()
        {
            return _pageComponent.VirtualKeyboardToggle;
        }

        private void ShowHideBrandManagementTab(bool isLocked)
        {
            _pageComponent.SetActiveBrandManagement(isLocked);
        }

        private void OnLicenseEnteredHandler()
        {
            ShowHideBrandManagementTab(string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey)));
            // After the lock refresh, the brand-management subpage is activated on the settings
            // page the UI manager returns, so a newly entered license opens that subpage directly.
            _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<BrandManagementAdminSubpage>(true);
        }

        private void ShowBrandManagement()
        {
            // BrandManagementIndex is the enum's integer, matching the tab index convention that
            // SelectTab uses.
            _pageComponent.TabGroup.SelectTab(BrandManagementIndex);
        }
    }
}
