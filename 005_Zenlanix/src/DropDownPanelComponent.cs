/*
 * Runs a header dropdown menu whose visible buttons depend on the dropdown type. Awake wires every
 * button click through UniRx subscriptions and starts the menu closed. Each button handler except
 * help link and the logo buttons closes the menu, then opens a page or raises app-wide events. The
 * component also listens to global view-selection and close-menu events and to device
 * connect/disconnect, and removes all of these in OnDestroy. A connected device's info is cached
 * for log upload, and the help-system toggle mirrors and writes back the saved settings model.
 */
using System;
using PRIBEVIO;
using Zenlanix;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Saving;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;
using Zenject;
using static ServiceLocator;
using static Assets.Scripts.Zenlanix.Extensions.SDKDataModelExtensions;
using Logger = Zenlanix.Tools.Logger;

public class DropDownPanelComponent : MonoBehaviour
{
    /// <summary>
    /// Read by SetupDropdown to choose which buttons are shown; it can be changed at runtime
    /// through UpdateDropdownType.
    /// </summary>
    [SerializeField] private DropDownPanel.DropdownType _dropdownType;
    /// <summary>
    /// Shown or hidden together by DisplayDropdown as the open menu body.
    /// </summary>
    [SerializeField] private GameObject[] dropdownObjects;

    [Header("Dropdown Buttons")]
    [SerializeField] private Button _settingsButton;

    [SerializeField] private Button _backToMainButton;
    [SerializeField] private Button _signOutButton;
    [SerializeField] private Button _returnToMainNoSaveButton;
    [SerializeField] private Button _quitButton;
    [SerializeField] private Button _helpLinkButton;
    [SerializeField] private Toggle _helpSystemToggle;
    [SerializeField] private Button _componentButton;
    [SerializeField] private Button _uploadLogsButton;

    [Header("Dropdown image")]
    [SerializeField] private Image _image;

    [Header("Main Logo")]
    [SerializeField] private Button _headerLogoButton;
    [SerializeField] private Button _mainLogoButton;

    /// <summary>
    /// Loaded in OnEnable; while null, HandleSystemToggleChange ignores toggle changes.
    /// </summary>
    private SettingsDataModel _settingsDataModel;
    /// <summary>
    /// Filled by the device-connected handler and read by log upload; _hasADeviceConnected is the
    /// guard, because after disconnect this is reset to default.
    /// </summary>
    private PRIBEVIODeviceInfo _cachedConnectedDeviceInfo;
    private bool _hasADeviceConnected;

    private readonly Color _isoColor = new(0.13333334f, 0.19607843f, 0.23137255f);

    private const string HelpLinkTitle = "HELP CENTER";
    private const string HelpLinkMessage = "HELP LINK";
    private const string HelpLinkButtonMessage = "LETS GO";
    private const string HelpURL = "https://support.vendor.example/software/fsx-pro";
    private const string UserTitle = "USER";
    private const string SdkLogFileName = "PRIBEVIO_SDK_MANAGED_LOG.txt";
    private const string PlayerLogFileName = "Player.log";

    private IUiManager _uiManager;
    private IMainMenuController _controller;

    public DropDownPanel.DropdownType DropdownType => _dropdownType;

    #region Unity methods

    /// <summary>
    /// Zenject calls this; the main menu controller arrives later through the coordinator's
    /// callback, so _controller stays unset until Injection runs.
    /// </summary>
    [Inject]
    private void Constructor(IUiManager uiManager, InjectionCoordinator injectionCoordinator)
    {
        _uiManager = uiManager;
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }

    private void Injection(IMainMenuController controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// Buttons are subscribed before SetupDropdown sets visibility, and SetupButtons also leaves
    /// the menu closed.
    /// </summary>
    private void Awake()
    {
        SetupButtons();
        SetupDropdown();

        // Each subscription here has a matching removal in OnDestroy, so the global event manager
        // and device events stop calling this component once it is destroyed.
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += SetDropdownColor;
        EventManager.Instance.GetEvent<OnCloseDropDownMenu>().simpleEvent += CloseAllDropDownComponents;

        var deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        deviceEvents.OnDeviceConnected += HandleOnDeviceConnected;

        deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        deviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= SetDropdownColor;
        EventManager.Instance.GetEvent<OnCloseDropDownMenu>().simpleEvent -= CloseAllDropDownComponents;

        var deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        deviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;

        deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        deviceEvents.OnDeviceDisconnected -= HandleOnDeviceDisconnected;
    }

    /// <summary>
    /// Re-read on every enable so the toggle shows the currently saved help-system value.
    /// </summary>
    private void OnEnable()
    {
        GetSettingsData();
    }

    #endregion Unity methods

    /// <summary>
    /// Reapplies button visibility for the new type straight away.
    /// </summary>
    public void UpdateDropdownType(DropDownPanel.DropdownType dropdownType)
    {
        _dropdownType = dropdownType;
        SetupDropdown();
    }

    /// <summary>
    /// Only affects the Analysis type: true shows the back-to-main button (which opens the
    /// end-session dialog) and hides return-without-save; false does the reverse.
    /// </summary>
    public void SetActiveSessionDropdown(bool active)
    {
        if (_dropdownType == DropDownPanel.DropdownType.Analysis)
        {
            _backToMainButton.gameObject.SetActive(active);
            _returnToMainNoSaveButton.gameObject.SetActive(!active);
        }
    }
    #region Events
    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo device)
    {
        _cachedConnectedDeviceInfo = device;
        _hasADeviceConnected = true;
    }

    /// <summary>
    /// Clearing the flag makes a later log upload refuse to send.
    /// </summary>
    private void HandleOnDeviceDisconnected(object pobject, EventArgs args)
    {
        _cachedConnectedDeviceInfo = default;
        _hasADeviceConnected = false;
    }
    #endregion Events

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    #region Setup
    /// <summary>
    /// Back and Exit leave every button as it is. Analysis hands the back/return pair to
    /// SetActiveSessionDropdown, and the upload-logs button follows the feature flag after the
    /// switch for every type, including an unhandled one.
    /// </summary>
    private void SetupDropdown()
    {
        switch (_dropdownType)
        {
            case DropDownPanel.DropdownType.Default:
                _settingsButton.gameObject.SetActive(true);
                _quitButton.gameObject.SetActive(true);
                _helpSystemToggle.gameObject.SetActive(true);
                _signOutButton.gameObject.SetActive(true);
                _returnToMainNoSaveButton.gameObject.SetActive(false);
                _backToMainButton.gameObject.SetActive(false);
                break;

            case DropDownPanel.DropdownType.DefaultNoSignOut:
                _settingsButton.gameObject.SetActive(true);
                _quitButton.gameObject.SetActive(true);
                _helpSystemToggle.gameObject.SetActive(true);
                _returnToMainNoSaveButton.gameObject.SetActive(false);
                _backToMainButton.gameObject.SetActive(false);
                _signOutButton.gameObject.SetActive(false);
                break;

            case DropDownPanel.DropdownType.Analysis:
                {
                    _settingsButton.gameObject.SetActive(true);
                    _quitButton.gameObject.SetActive(true);
                    _helpSystemToggle.gameObject.SetActive(true);
                    _signOutButton.gameObject.SetActive(false);
                    SetActiveSessionDropdown(ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession);
                    break;
                }
            case DropDownPanel.DropdownType.Back:
                break;

            case DropDownPanel.DropdownType.Exit:
                break;

            default:
                Logger.LogError($"Unhandled dropdown type: {_dropdownType}");
                break;
        }
        _uploadLogsButton.gameObject.SetActive(FeatureFlagController.UseUploadLogger);
    }

    /// <summary>
    /// Each subscription is tied to this component with AddTo(this), so it is disposed when the
    /// component is destroyed and no manual removal is needed.
    /// </summary>
    private void SetupButtons()
    {
        _componentButton.OnClickAsObservable()
            .Subscribe(HandleComponentButtonClick)
            .AddTo(this);

        _settingsButton.OnClickAsObservable()
            .Subscribe(HandleSettingsButtonClick)
            .AddTo(this);

        _backToMainButton.OnClickAsObservable()
            .Subscribe(HandleBackToMainMenuButtonClick)
            .AddTo(this);

        _returnToMainNoSaveButton.OnClickAsObservable()
            .Subscribe(HandleReturnToMainMenuNoSaveButtonClick)
            .AddTo(this);

        _quitButton.OnClickAsObservable()
            .Subscribe(HandleQuitButtonClick)
            .AddTo(this);

        _uploadLogsButton.OnClickAsObservable()
            .Subscribe(HandleUploadLogsButtonClick)
            .AddTo(this);

        _helpLinkButton.OnClickAsObservable()
            .Subscribe(HandleHelpLinkButtonClick)
            .AddTo(this);

        _mainLogoButton.OnClickAsObservable()
            .Subscribe(HandlePopUp)
            .AddTo(this);

        _headerLogoButton.OnClickAsObservable()
            .Subscribe(HandlePopUp)
            .AddTo(this);

        _helpSystemToggle.OnValueChangedAsObservable()
            .Subscribe(OnHelpSystemToggleClick)
            .AddTo(this);

        // Starts the menu closed; only the component button opens it.
        DisplayDropdown(false);

        _signOutButton.OnClickAsObservable()
            .Subscribe(HandleSignOutButtonClick)
            .AddTo(this);
    }
    #endregion Setup
    #region Buttons
    private void OnHelpSystemToggleClick(bool value) => HandleSystemToggleChange(value);

    private void HandleComponentButtonClick() => DisplayDropdown(true);

    /// <summary>
    /// Closes the menu, then raises the settings-open event for other listeners to act on.
    /// </summary>
    private void HandleSettingsButtonClick()
    {
        DisplayDropdown(false);

        EventManager.Instance.Invoke<OnSettingsOpenEvent>();
    }

    /// <summary>
    /// A new end-session dialog is created on each click, whereas quit and sign-out reuse an
    /// existing page when one is found.
    /// </summary>
    private void HandleBackToMainMenuButtonClick()
    {
        DisplayDropdown(false);

        var sessionDialogPage = _uiManager.CreatePage<EndSessionDialog>();
        sessionDialogPage.SetActive(true);
    }

    /// <summary>
    /// Leaves the session without saving: closes reports, shows the main menu, closes the analysis
    /// canvas, unloads the scene and closes second-screen info through events in that order, then
    /// hides the reports page view and tells the main menu controller to show.
    /// </summary>
    private void HandleReturnToMainMenuNoSaveButtonClick()
    {
        DisplayDropdown(false);

        EventManager.Instance.Invoke<OnCloseReportsEvent>();
        EventManager.Instance.Invoke<OnShowMainMenuEvent>();
        EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
        EventManager.Instance.Invoke<OnUnloadSceneEvent>();
        EventManager.Instance.Invoke<OnCloseSecondScreenAdditionalInformation>();
        _uiManager.OnHideComponentView("ReportsPage");

        _controller.ShowMainMenu();
    }

    private void HandleQuitButtonClick()
    {
        DisplayDropdown(false);

        // Reuses the exit page if the UI manager already has one; otherwise creates it.
        var exitAppPage = _uiManager.GetElement<ExitApplicationPage>();

        if (exitAppPage == null)
        {
            exitAppPage = _uiManager.CreatePage<ExitApplicationPage>();
        }

        exitAppPage.SetActive(true);
    }

    /// <summary>
    /// Runs as async void, so its awaits are not observed by the click subscription. The SDK log at
    /// DeviceAPI.LogFileFullPath is sent first, then Player.log from the persistent data path, both
    /// tagged with the cached device name and serial.
    /// </summary>
    private async void HandleUploadLogsButtonClick()
    {
        DisplayDropdown(false);

        // Without a connected device there is no name or serial to tag the upload with, so nothing
        // is sent.
        if (!_hasADeviceConnected)
        {
            Debug.LogError("Unable to upload log files without a connected device");
            return;
        }

        var deviceName = _cachedConnectedDeviceInfo.GetName();
        var deviceSerial = _cachedConnectedDeviceInfo.DeviceSerial;
        await ServiceLocator.Instance.NetworkManager.SendLogFileAsync(DeviceAPI.LogFileFullPath, deviceName, deviceSerial);
        // Starts only after the first upload's task has completed.
        await ServiceLocator.Instance.NetworkManager.SendLogFileAsync(System.IO.Path.Combine(Application.persistentDataPath, PlayerLogFileName), deviceName, deviceSerial);
    }

    /// <summary>
    /// Opens the link popup with localized title, message and button text; the URL is passed
    /// unlocalized, and the dropdown is left as it is.
    /// </summary>
    private void HandleHelpLinkButtonClick()
    {
        _uiManager.CreatePage<LinkPopupPage>()
            .SetActive(true, new OpenLinkMessageUiData
            {
                Title = LanguageProcessor.GetString(HelpLinkTitle),
                Message = LanguageProcessor.GetString(HelpLinkMessage),
                ButtonMessage = LanguageProcessor.GetString(HelpLinkButtonMessage),
                URL = HelpURL,
                Callback = null,
            });
    }

    /// <summary>
    /// Shared by both logo buttons: builds the about panel from the localized user title plus the
    /// saved username, e.g. "&lt;localized USER&gt;: name", the app platform and version, and the
    /// SDK version.
    /// </summary>
    private void HandlePopUp()
    {
        _uiManager.CreatePage<LinkPopupPage>()
            .SetActive(true, new OpenAboutPanel
            {
                User = LanguageProcessor.GetString(UserTitle) + ": " + PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey),
                Version = $"FSX Pro: {Application.platform} {Application.version}",
                SDK = "SDK: " + DeviceAPI.DllVersion,
                HelpLink = HelpURL,
                Callback = null
            });
    }

    private void HandleSignOutButtonClick()
    {
        DisplayDropdown(false);

        var signOutDialogPage = _uiManager.GetElement<SignOutDialogPage>();

        if (signOutDialogPage == null)
        {
            signOutDialogPage = _uiManager.CreatePage<SignOutDialogPage>();
        }

        signOutDialogPage.SetActive(true);
    }
    #endregion Buttons

    #region Toggle Handling

    /// <summary>
    /// Broadcasts the toggle's state, then stores the new value in the settings model and writes
    /// the whole model back as JSON.
    /// </summary>
    private void HandleSystemToggleChange(bool on)
    {
        if (_settingsDataModel == null)
            return;

        EventManager.Instance.InvokeBool<OnToggleHelpSystem>(_helpSystemToggle.isOn);

        _settingsDataModel.helpSystem = on;
        ServiceLocator.Instance.SaveLibrary.WriteJson(_settingsDataModel);
    }
    #endregion Toggle Handling
    #region Misc Methods
    /// <summary>
    /// Sets every dropdown object to the same active state; an empty array does nothing.
    /// </summary>
    private void DisplayDropdown(bool val)
    {
        for (int i = 0; i < dropdownObjects.Length; i++)
        {
            dropdownObjects[i].SetActive(val);
        }

    }

    /// <summary>
    /// Only the Default type recolors: the isometric view or a white theme gives _isoColor; any
    /// other view under another theme gives white.
    /// </summary>
    private void SetDropdownColor(string viewGuid)
    {
        if (_dropdownType == DropDownPanel.DropdownType.Default)
        {
            var showBlackColor = viewGuid ==
                                 SystemGuids.IsometricViewGuid;

            bool isWhiteColor = ServiceLocator.Instance
                .ColorChangeController.CheckTheme<WhiteColorTheme>();

            _image.color = showBlackColor ? _isoColor : isWhiteColor ? _isoColor : Color.white;
        }
    }
    /// <summary>
    /// Handler for the global close-menu event.
    /// </summary>
    private void CloseAllDropDownComponents()
    {
        DisplayDropdown(false);
    }

    /// <summary>
    /// SetIsOnWithoutNotify updates the toggle without firing OnHelpSystemToggleClick, so loading
    /// neither broadcasts nor rewrites the settings.
    /// </summary>
    private void GetSettingsData()
    {
        _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
        _helpSystemToggle.SetIsOnWithoutNotify(_settingsDataModel.helpSystem);
    }
    #endregion Misc Methods
}
