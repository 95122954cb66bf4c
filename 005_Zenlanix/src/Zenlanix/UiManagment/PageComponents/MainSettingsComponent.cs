/*
 * Drives the settings page: it exposes its serialized controllers, recolors the virtual keyboard
 * show/hide controls, and handles leaving the page. The keyboard controls are recolored whenever
 * the toggle changes or the color theme changes, reading the theme from the ServiceLocator color
 * controller. Both the page's own back button and the universal header's back click end in
 * HandleBackClick. That method may re-show the second-display driving range and then raises
 * OnSettingsCloseEvent. Most dependencies come from Zenject, but the main menu controller is
 * delivered later through an InjectionCoordinator callback. The brand management tab controller is
 * looked up lazily from the tab group and cached.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.Components.Popups;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class MainSettingsComponent : HeaderDisplayerComponent, IPageComponent
    {
        public TagLibraryController TagLibraryController
        {
            get { return _tagLibraryController; }
        }

        public UnitDisplayController UnitDisplayController
        {
            get { return _unitDisplayController; }
        }

        public TabGroup TabGroup
        {
            get { return _tabGroup; }
        }

        public Toggle VirtualKeyboardToggle
        {
            get { return _virtualKeyboardToggle; }
        }

        [SerializeField]
        private TagLibraryController _tagLibraryController;

        [SerializeField]
        private UnitDisplayController _unitDisplayController;

        [SerializeField]
        private TabGroup _tabGroup;

        [SerializeField]
        private Toggle _virtualKeyboardToggle;

        [SerializeField]
        private Button _settingsBackButton;

        [Header("IOS")]
        [SerializeField]
        private GameObject _brandManagementTab;

        [SerializeField] 
        private GameObject _brandingTab;

        [SerializeField] 
        private GameObject _brandManagementScreen;

        [SerializeField] 
        private GameObject _brandingScreen;

        [Header("Virtual Keyboard GameObjects")]
        [SerializeField]
        private Image _hideKeyboardImage;

        [SerializeField]
        private Image _showKeyboardImage;

        [SerializeField]
        private TextMeshProUGUI _hideKeyboardText;

        [SerializeField]
        private TextMeshProUGUI _showKeyboardText;

        private BrandManagementTabController _brandManagementTabController;

        private IUiManager _uiManager;

        private EnvironmentController _environmentController;

        private IMainMenuController _mainMenuController;

        private DataSystem.DataSystemFacade _dataSystemFacade;


        //Zenject Injection
        [Inject]
        private void Constructor(IUiManager uiManager, EnvironmentController environmentController, InjectionCoordinator injectionCoordinator, DataSystem.DataSystemFacade dataSystemFacade)
        {
            _uiManager = uiManager;
            _environmentController = environmentController;
            _dataSystemFacade = dataSystemFacade;

            // The main menu controller is not a constructor parameter; the coordinator is handed
            // Injection as a callback, which stores the controller when it is supplied.
            injectionCoordinator.Inject<IMainMenuController>(Injection);
        }
        private void Injection(IMainMenuController mainMenuController)
        {
            _mainMenuController = mainMenuController;
        }

        private void Awake()
        {
            // Checks every serialized reference the component uses before Awake goes on to
            // subscribe to any of them.
            ExtensionMethods.HandleNullChecks(_tagLibraryController, _settingsBackButton, _unitDisplayController, _tabGroup, _virtualKeyboardToggle,  _brandManagementTab, _brandingTab, _brandManagementScreen, _brandingScreen, _hideKeyboardImage, _showKeyboardImage, _hideKeyboardText, _showKeyboardText);

            // Keeps the toggle colors in step with theme switches; the matching removal in
            // OnDestroy stops the shared controller from calling into a destroyed component.
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetVirtualKeyboardToggleColors;

            _virtualKeyboardToggle.onValueChanged.AddListener(OnVirtualKeyboardValueChanged);
            _universalHeaderComponent.OnBackClick += HandleBackClick;
            // The settings back button raises the header's back click rather than handling it
            // directly, so both back paths run HandleBackClick.
            _settingsBackButton.onClick.AddListener(() => _universalHeaderComponent.InvokeBackClick());
            
            // Sets the inherited dropdown and header layout fields for this page.
            SetupHeaderForPage();
            // Applies the colors once at start, so the controls match the current toggle state and
            // theme before any event fires.
            SetVirtualKeyboardToggleColors();
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetVirtualKeyboardToggleColors;
            // RemoveAllListeners clears every runtime listener on these UnityEvents, not only the
            // ones added in Awake.
            _virtualKeyboardToggle.onValueChanged.RemoveAllListeners();
            _universalHeaderComponent.OnBackClick -= HandleBackClick;
            _settingsBackButton.onClick.RemoveAllListeners();
        }

        private void OnEnable()
        {
            HandlePageDisplay();
        }

        private void OnDisable()
        {
            _universalHeaderComponent.HandleDisplayingPreviousMenu();
        }

        public void ShowHideSecondDisplayDrivingRange(bool show)
        {
            // Only acts while DefaultLayoutPage is active; otherwise the call does nothing.
            if (_uiManager.CheckActive<DefaultLayoutPage>())
            {
                _environmentController.ShowHideForSecondDisplayDrivingRange(show);
            }
        }

        public void OpenVirtualKeyboardEvent()
        {
            EventManager.Instance.Invoke<OnOpenVirtualKeyboardEvent>();
        }

        public void EditTagGroupEvent()
        {
            EventManager.Instance.Invoke<OnEditTagGroupsEvent>();
        }

        public void AddTagsToTagGroupEvent()
        {
            EventManager.Instance.Invoke<OnAddTagsToTagGroupEvent>();
        }

        public void OnQuitGameDataHandler()
        {
            var exitPage = _uiManager.GetElement<ExitApplicationPage>();
            // Reuses an existing exit page and only creates one when none is found.
            exitPage ??= _uiManager.CreatePage<ExitApplicationPage>(null);
            exitPage.SetActive(true);
        }

        public void SetActiveBrandManagement(bool isLocked)
        {
            // Ensures the cached tab controller is fetched before it is used.
            GetBrandManagementTab();
            _brandManagementTabController.SetTabLocked(isLocked);
        }

        public void HideBrandManagementTab()
        {
            GetBrandManagementTab();
            _brandManagementTabController.gameObject.SetActive(false);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void OnVirtualKeyboardValueChanged(bool value)
        {
            SetVirtualKeyboardToggleColors();
        }

        private void SetVirtualKeyboardToggleColors()
        {
            // The theme is matched by exact runtime type, so any other theme type, including a
            // subclass of WhiteColorTheme, takes the non-white colors.
            var isWhiteTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(WhiteColorTheme);
            // Each Colors array needs at least two entries: index 0 is used for the white theme
            // and index 1 for every other theme.
            var hideBackgroundColors = _hideKeyboardImage.GetComponent<ChangeColorComponent>().Colors;
            var hideTextColors = _hideKeyboardText.GetComponent<ChangeColorComponent>().Colors;

            // The side matching the toggle state is painted white and the opposite side gets the
            // theme color. For example, with the toggle on and a white theme, the show controls
            // are white and the hide controls take Colors[0].
            if (_virtualKeyboardToggle.isOn)
            {
                _showKeyboardImage.color = _showKeyboardText.color = Color.white;
                _hideKeyboardImage.color = isWhiteTheme ? hideBackgroundColors[0] : hideBackgroundColors[1];
                _hideKeyboardText.color = isWhiteTheme ? hideTextColors[0] : hideTextColors[1];
            }
            else
            {
                _hideKeyboardImage.color = _hideKeyboardText.color = Color.white;
                // Both branches read from the ChangeColorComponents on the hide-keyboard image and
                // text, even when painting the show-side controls.
                _showKeyboardImage.color = isWhiteTheme ? hideBackgroundColors[0] : hideBackgroundColors[1];
                _showKeyboardText.color = isWhiteTheme ? hideTextColors[0] : hideTextColors[1];
            }
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Back;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Settings;
        }

        private void HandleBackClick()
        {
            // The driving range is re-shown only when all three conditions hold: the default
            // layout is active, the analysis configuration page is not, and a session exists. The
            // close event is raised in every case.
            if (_uiManager.CheckActive<DefaultLayoutPage>()
                && !_uiManager.CheckActive<AnalysisConfigurationPage>()
                && _dataSystemFacade.GetActiveSession() != null)
            {
                _environmentController.ShowHideForSecondDisplayDrivingRange(true);
            }

            EventManager.Instance.Invoke<OnSettingsCloseEvent>();
        }

        private void GetBrandManagementTab()
        {
            if (_brandManagementTabController == null)
            {
                // Takes the last tab button of the group as the brand management tab. The result
                // is cached, so later calls skip this lookup.
                _brandManagementTabController = _tabGroup.GetTabButtons().LastOrDefault().GetComponent<BrandManagementTabController>();
            }
        }

        private void DisableExcludedIosObjects()
        {
            // Deactivates both brand management and branding screens and their tabs.
            _brandManagementScreen.SetActive(false);
            _brandManagementTab.SetActive(false);
            _brandingScreen.SetActive(false);
            _brandingTab.SetActive(false);
        }

    }
}
