/*
 * Popup for entering a license key. The key is first activated and, if that fails, validated.
 * Success closes the popup and adds the feature to the main menu, while failure clears the stored
 * license data and shows an error. Dependencies arrive through Zenject, except the main menu
 * controller, which the injection coordinator hands over through a callback. A pointer-down on the
 * background also closes the popup.
 */
using Zenlanix;
using Zenlanix.Components;
using Zenlanix.Components.Popups;
using Zenlanix.Components.UI;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenject;

public class PFELicenseKeyEntryPanel : LicenseKeyEntryPanel
{
    [SerializeField] private GameObject _background;
    [SerializeField] private GameObject _loadingPanel;

    private EventTrigger.Entry _downClick;
    private IUiManager _uiManager;
    private LicensingController _licensingController;
    private IMainMenuController _mainMenuController;
    
    [Inject]
    private void Constructor(IUiManager uiManager, LicensingController licensingController, InjectionCoordinator injectionCoordinator)
    {
        _uiManager = uiManager;
        _licensingController = licensingController;
        // Registers Injection as the callback that receives the main menu controller.
        injectionCoordinator.Inject<IMainMenuController>(Injection);
    }

    private void Injection(IMainMenuController mainMenuController)
    {
        _mainMenuController = mainMenuController;
    }
    
    private void OnDestroy()
    {
        _downClick.callback.RemoveListener((eventData) => { HandleOnClickBack(); });
    }

    public override async void EnteredLicenseKeyAsync()
    {
        var licenseString = GetLicenseString();
        
        // An empty key ends here without showing the loading panel or any error.
        if (string.IsNullOrEmpty(licenseString))
        {
            return;
        }
        
        _loadingPanel.SetActive(true);

        if (!await _licensingController.ActivateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, licenseString))
        {
            // Activation failed, so the key is checked for validity instead. On success an update
            // event is raised before the popup is destroyed.
            if (await _licensingController.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, licenseString))
            {
                EventManager.Instance.Invoke<OnUpdateLicenseForPFE>();
                HandleOnClickBack();
                
                _mainMenuController.AddSfeToMainMenu();
                
            }
            else
            {
                _loadingPanel.SetActive(false);
                
                // A rejected key wipes the stored key, expiry, tracking ID and last-online values
                // before the error is shown.
                PlayerPrefs.SetString(PlayerPrefsKeys.PFELicenseKeyKey, null);
                PlayerPrefs.SetString(PlayerPrefsKeys.PFEExpirationKey, null);
                PlayerPrefs.SetString(PlayerPrefsKeys.PFETrackingIDKey, null);
                PlayerPrefs.SetString(PlayerPrefsKeys.PFELastOnlineKey, null);
                
                SetErrorState(true, ErrorMessageTitle, ErrorMessageMessage);
                _mainMenuController.RemoveSfe();
            }
        }
        else
        {
            _mainMenuController.AddSfeToMainMenu();
            _loadingPanel.SetActive(false);
            HandleOnClickBack();
        }
    }
    
    public void DisableLoadingScreen()
    {
        _loadingPanel.SetActive(false);
    }

    protected override void HandleNullChecks()
    {
        new Object[]
        {
            _nextButton,
            _backButton,
            _standardTitle,
            _errorTitle,
            _errorTextSwap,
            _errorTitleTextSwap,
            _errorText,
            _errorTitleText,
            _background,
            _loadingPanel
        }.HandleNullChecks();
        
        _inputFields.HandleNullChecksArray();
    }

    protected override void SetButtonHandlers()
    {
        base.SetButtonHandlers();
        // The background gets an EventTrigger whose pointer-down entry routes to
        // HandleOnClickBack, closing the popup.
        EventTrigger eventTrigger = _background.AddComponent<EventTrigger>();

        _downClick = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        _downClick.callback.AddListener((eventData) => { HandleOnClickBack(); });

        eventTrigger.triggers.Add(_downClick);
    }

    protected override void HandleOnClickBack()
    {
        // Closing means destroying the popup page through the UI manager, not hiding it.
        _uiManager.DestroyPage<PFELicensePopup>();
    }
}
