/*
 * Runs the licensing page. Each time the page is enabled, it hides all panels and starts a license
 * check, and the outcome decides which panel shows. A coroutine waits until the
 * LicensingController is not validating, sets its CurrentlyValidating flag and starts an async
 * check. A valid license takes the Success path, which hides this page, sets the subscription
 * state, opens the main menu and loads player data. An invalid license shows login if an internet
 * check completes or first-time offline login is forced, and the no-licenses view otherwise.
 */
using UnityEngine;
using Zenlanix.UiManagment;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine.UI;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using Zenject;
using MonitorSelection;
using Zenlanix.Repositories;
using Zenlanix.Components.Popups;
using Zenlanix.Global;
using UniRx;
using System.Threading.Tasks;
using System.Collections;
using System;
using LogColors = Zenlanix.Tools.LogColors;

public class LicensingPageComponent: HeaderDisplayerComponent, IPageComponent
{

    public enum LicensingPanelType
    {
        Login,
        ActivatedLicenses,
        License,
        NoLicenses,
        Success
    }

    public enum Scenario
    {
        NoLicenses,
        NoLicensesAvailable,
        AtLeastOneLicenseAvailable
    }

    [SerializeField]
    private Sprite _firstTimeUserWorkFlowBGImage;
    [SerializeField]
    private Image _BGImage;

    [SerializeField]
    private GameObject _loginPanel;
    [SerializeField]
    private GameObject _loginPanelOld;

    [SerializeField]
    private GameObject _activatedLicensesPanel;

    [SerializeField]
    private GameObject _licensePanel;

    [SerializeField]
    private GameObject _noLicensesPanel;

    [SerializeField]
    private GameObject _loadingObject;

    private MultiMonitorComponent _multiMonitorComponent;

    public Scenario CurrentScenario;
    private IUiManager _uiManager;
    private LicensingController _licensingController;
    private AnalyticsCoordinator _analyticsCoordinator;

    /// <summary>
    /// Set by ForceLoginDisplayForFirstTimeOfflineUsers and cleared when NoLicenses opens. While it
    /// is set, a failed check with no internet still leads to login.
    /// </summary>
    private bool _forceLoginDisplayForFirstTimeOfflineUser;

    private IMainMenuController _mainMenuController;

    private PrefabLoader _prefabLoader;
    private IDisposable _disposable;

    private NoLicensePopupCoordinator _noLicensePopupCoordinator;

    /// <summary>
    /// Makes the sign-in screen event fire once per stay on the login panel. Opening any other
    /// panel, or enabling the page again, resets it.
    /// </summary>
    private bool _hasAnalyticsLogged = false;

    private const string InvalidCredentialsErrorMessage = "INCORRECT USERNAME/PASSWORD";

    private PlayerRepository _playerRepository;

    [Inject]
    private void Constructor(IUiManager uiManager, PlayerRepository playerRepository, LicensingController licensingController, MultiMonitorComponent multiMonitorComponent, Zenlanix.Tools.InjectionCoordinator injectionCoordinator, AnalyticsCoordinator analyticsCoordinator, PrefabLoader prefabLoader)
    {
        _uiManager = uiManager;
        _playerRepository = playerRepository;
        _prefabLoader = prefabLoader;
        _licensingController = licensingController;
        _analyticsCoordinator = analyticsCoordinator;
        _multiMonitorComponent = multiMonitorComponent;

        // The main menu controller arrives later through this callback, so it can still be null
        // when PanelSetActive checks it.
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }

    private void Injection(IMainMenuController mainMenuController)
    {
        _mainMenuController = mainMenuController;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent += HandleLogout;

        SetupHeaderForPage();

        // With the flag on, the popup loads asynchronously. Until it arrives,
        // _noLicensePopupCoordinator is null and the NoLicenses case shows nothing.
        if (FeatureFlagController.UseFirstTimeUserWorkflow)
        {
            _BGImage.sprite = _firstTimeUserWorkFlowBGImage;
            _disposable = _prefabLoader.LoadPopupAsObservable<NoLicensePopupCoordinator>(new NoLicensePopupModel()).Subscribe((NoLicensePopupCoordinator coordinator) =>
            {
                _noLicensePopupCoordinator = coordinator;
            });
        }
    }

    private void OnEnable()
    {
        HandlePageDisplay();
        // Every panel is cleared before validation picks one.
        TurnOffAllPanels();

        ValidateLicense();
        _hasAnalyticsLogged = false;
    }

    public void Initialize()
    {
        gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent -= HandleLogout;
    }

    public void PanelSetActive(LicensingPanelType panelType)
    {
        if (_mainMenuController != null)
        {
            _mainMenuController.HideMainMenu();
        }

        // Each call clears every panel first, so only the chosen one remains visible.
        TurnOffAllPanels();

        switch (panelType)
        {
            case LicensingPanelType.Login:
                // The feature flag chooses between the new and the old login panel.
                if (FeatureFlagController.UseFirstTimeUserWorkflow)
                {
                    _loginPanel.SetActive(true);
                    _loginPanelOld.SetActive(false);
                }
                else
                {
                    _loginPanel.SetActive(false);
                    _loginPanelOld.SetActive(true);
                }

                if (!_hasAnalyticsLogged)
                {
                    this.LogInc("PAGE COMPONENT SET ACTIVE", Color.yellow);
                    _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, "Sign In - Pro", new AnalyticsScreenData());
                    _hasAnalyticsLogged = true;
                }
                break;

            case LicensingPanelType.ActivatedLicenses:
                _activatedLicensesPanel.SetActive(true);
                _hasAnalyticsLogged = false;
                break;

            case LicensingPanelType.License:
                _licensePanel.SetActive(true);
                _hasAnalyticsLogged = false;
                break;

            case LicensingPanelType.NoLicenses:
                _forceLoginDisplayForFirstTimeOfflineUser = false;
                if (FeatureFlagController.UseFirstTimeUserWorkflow)
                {
                    if (_noLicensePopupCoordinator != null) {
                        _noLicensePopupCoordinator.ShowPopup();
                    }
                }
                else {
                    _noLicensesPanel.SetActive(true);
                }
                _hasAnalyticsLogged = false;
                break;

            case LicensingPanelType.Success:
                // Hides this page before switching to the logged-in PRO state, enabling the
                // secondary window and showing the main menu.
                DisplayLicensingComponent(false);
                ServiceLocator.Instance.SubscriptionManager.SetIsLoggedInWithLicenseKey(true);
                ServiceLocator.Instance.SubscriptionManager.SetSubscriptionLevel(PRIBEVIO.SubscriptionInfo.SubscriptionLevel.PRO);
                _multiMonitorComponent.SetSecondaryWindowEnable(true);
                _uiManager.ShowPopup<MainMenuPage>();
                _mainMenuController.ShowMainMenu();
                _playerRepository.GetPlayerDataWithSavedCredentials();
                _hasAnalyticsLogged = false;
                break;
        }
    }

    public void ForceLoginDisplayForFirstTimeOfflineUsers()
    {
        _forceLoginDisplayForFirstTimeOfflineUser = true;
    }

    public void LoadingObjectSetActive(bool b)
    {
        // Toggles only when the requested state differs from activeInHierarchy.
        if (_loadingObject.activeInHierarchy != b)
        {
            _loadingObject.SetActive(b);
        }
    }

    public void HandleLogout()
    {
        // Clears licensing data, shows the page, re-enables this component and opens the login
        // panel. The analytics reset comes last.
        _licensingController.ClearData();
        _uiManager.ShowPage<LicensingPage>();
        DisplayLicensingComponent(true);
        PanelSetActive(LicensingPanelType.Login);
        if (_analyticsCoordinator != null)
            _analyticsCoordinator.Reset();
    }

    public GameObject GetPage()
    {
        return gameObject;
    }

    private void DisplayLicensingComponent(bool val)
    {
        gameObject.SetActive(val);
    }

    private void TurnOffAllPanels()
    {
        _loginPanel.SetActive(false);
        _loginPanelOld.SetActive(false);
        _activatedLicensesPanel.SetActive(false);
        _licensePanel.SetActive(false);
        _noLicensesPanel.SetActive(false);
    }

    private async void ValidatePFEAsync()
    {
        var pfeLicense = PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey);
        // Dashes are stripped before the empty check, so a stored key made only of dashes counts
        // as empty.
        pfeLicense = pfeLicense.Replace("-", "");
        if (string.IsNullOrEmpty(pfeLicense)) return;

        var validLicense = await _licensingController.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, pfeLicense);
        // A rejected key clears the stored key, expiry, tracking ID and last-online values, then
        // calls RemoveSfe.
        if (!validLicense)
        {
            PlayerPrefs.SetString(PlayerPrefsKeys.PFELicenseKeyKey, null);
            PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, null);
            PlayerPrefs.SetString(PlayerPrefsKeys.PFETrackingIDKey, null);
            PlayerPrefs.SetString(PlayerPrefsKeys.PFELastOnlineKey, null);
            _mainMenuController.RemoveSfe();
        }
    }

    private void ValidateLicense()
    {
        // Start Coroutine to fix a bug where auth token was old but license was apparently being validated as useable
        StopCoroutine(ValidateLicenseCoroutine());
        StartCoroutine(ValidateLicenseCoroutine());
    }

    private async Task LogAnalyticsLogin()
    {
        var username = PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey, "");
        if (string.IsNullOrEmpty(username))
        {
            return;
        }

        // Requests a token with empty credentials and sends it as a string, together with the
        // stored username.
        var token = await _licensingController.GetAuthTokenAsync("", "");
        var tokenString = token.ToString();
        ServiceLocator.Instance.NetworkManager.GetPlayerInfo(username, tokenString, async (playerInfoResult, _) =>
        {
            // The callback's second argument is ignored; identify is tracked using the returned
            // player's fields.
            _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Identify, playerInfoResult.UserGuid, new AnalyticsIdentifyLoginData
            {
                name = playerInfoResult.FullName,
                first_name = playerInfoResult.FirstName,
                last_name = playerInfoResult.LastName,
                username = playerInfoResult.Username,
                email = playerInfoResult.Email
            });
        });
    }

    private async void ValidateLicenseAsync()
    {
        bool checkedInternet = false;

        LoadingObjectSetActive(true);

        bool validLicense;
        try
        {
            // Any exception from validation is treated as an invalid license.
            validLicense = await _licensingController.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro, "");
        }
        catch (Exception)
        {
            validLicense = false;
        }

        LoadingObjectSetActive(false);

        if (validLicense)
        {
            PanelSetActive(LicensingPanelType.Success);
            this.LogInc("VALIDATE LICENSE: IS VALID LICENSE", LogColors.PINK);
            await LogAnalyticsLogin();
        }
        else
        {
            try
            {
                LoadingObjectSetActive(true);
                // Only a throw counts as no connection; completing the await sets checkedInternet.
                await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
                checkedInternet = true;
            }
            catch
            {
                checkedInternet = false;
            }
            LoadingObjectSetActive(false);

            // Example: if the check throws and the force flag is false, the scenario becomes
            // NoLicenses and its view opens. A completed check, or the flag alone, leads to login.
            if (checkedInternet || _forceLoginDisplayForFirstTimeOfflineUser)
            {
                PanelSetActive(LicensingPanelType.Login);
            }
            else
            {
                CurrentScenario = Scenario.NoLicenses;
                PanelSetActive(LicensingPanelType.NoLicenses);
            }
        }
    }

    private IEnumerator ValidateLicenseCoroutine()
    {
        // Wait until no other validation is in progress, so that several validation requests are not sent at the same time.
        yield return new WaitUntil(() => !_licensingController.CurrentlyValidating);
        // Set before the async check so other waiting coroutines keep waiting.
        // ValidateLicenseAsync is not awaited, so the coroutine ends right after starting it.
        _licensingController.CurrentlyValidating = true;

        ValidateLicenseAsync();
    }

    protected override void SetupHeaderForPage()
    {
        // Gives the shared header an exit dropdown and the licensing layout; Awake calls this.
        _dropdownType = DropDownPanel.DropdownType.Exit;
        _headerType = UniversalHeaderComponent.HeaderLayoutType.Licensing;
    }
}
