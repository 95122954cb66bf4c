/*
 * Runs the panel shown when a logged-in user has no licenses, offering a subscription route that
 * leads to device connection, a license-key route and a back action that logs out. Awake loads the
 * add-device and enter-license popup coordinators through PrefabLoader and keeps each once its
 * observable emits. While enabled, the panel listens for device connections. On each enable it
 * checks the left and right slots, so an already connected device moves the user on at once. Both
 * the subscription route and the license-key route branch on
 * FeatureFlagController.UseFirstTimeUserWorkflow.
 */
using System;
using Zenlanix.Components.Popups;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Events;

public class LicensingNoLicensesPanel : MonoBehaviour
{
    private AddDevicePopupCoordinator _addDevicePopupCoordinator;
    private DeviceStateSource _deviceStateSource;

    [SerializeField]
    private Button _yesSubscriptionButton;

    [SerializeField]
    private Button _noLicenseKeyButton;

    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private GameObject _errorGameObjects;

    [SerializeField]
    private LicensingPageComponent _licensingPageComponent;

    private PrefabLoader _prefabLoader;

    private IDisposable _disposable;

    private IDisposable _disposable2;

    private ILicensePopupActions _enterLicensePopupCoordinator;

    private IMainMenuController _mainMenuController;

    private IUiManager _uiManager;

    [Inject]
    private void Constructor(IUiManager uiManager, PrefabLoader prefabLoader, InjectionCoordinator injectionCoordinator)
    {
        _uiManager = uiManager;
        _prefabLoader = prefabLoader;
        // _deviceStateSource and _mainMenuController are set only when the coordinator calls
        // Injection; OnEnable reads _deviceStateSource.
        injectionCoordinator.Inject<DeviceStateSource, IMainMenuController>(Injection);
    }

    private void Injection(DeviceStateSource deviceStateSource, IMainMenuController mainMenuController)
    {
        _deviceStateSource = deviceStateSource;
        _mainMenuController = mainMenuController;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        LoadLicensePrefab();
        _yesSubscriptionButton.onClick.AddListener(HandleShowingPLMDeviceConnectionPage);
        _noLicenseKeyButton.onClick.AddListener(HandleOnClickNoAsync);
        _backButton.onClick.AddListener(HandleOnClickBack);
        // _addDevicePopupCoordinator stays null until this observable emits, and the
        // first-time-user route in HandleShowingPLMDeviceConnectionPage calls it.
        _disposable = _prefabLoader.LoadPopupAsObservable<AddDevicePopupCoordinator>(new AddDevicePopupModel())
            .Subscribe(coordinator => _addDevicePopupCoordinator = coordinator);
    }

    private void OnEnable()
    {
        IDeviceEvents deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        // Subscribed here and removed in OnDisable, so a disabled panel does not react to device
        // connections.
        deviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
        // Hides any offline error left from an earlier attempt each time the panel is enabled.
        SetErrorMessageGameObjects(false);
        CheckForAutoConnection(_deviceStateSource.GetSlotManager().SlotManager.Left);
        CheckForAutoConnection(_deviceStateSource.GetSlotManager().SlotManager.Right);
    }

    private void OnDisable()
    {
        IDeviceEvents deviceEvents = CoreServiceLocator.Instance.DeviceEvents;
        deviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
    }

    private void OnDestroy()
    {
        _yesSubscriptionButton.onClick.RemoveAllListeners();
        _noLicenseKeyButton.onClick.RemoveAllListeners();
        _backButton.onClick.RemoveAllListeners();
    }

    private void CheckForAutoConnection(DeviceConnections.IDeviceSlot device)
    {
        // A slot counts only if it is the user's device or is auto-connecting, and then only once
        // it is already CONNECTED.
        if (device.GetThisIsMyDevice() || device.IsAutoConnecting)
        {
            if (device.ConnectionState == DeviceConnectionState.CONNECTED)
            {
                HandleShowingPLMDeviceConnectionPage();
            }
        }
    }

    private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj)
    {
        // Connections are ignored while MainSettingsPage is active.
        if (!_uiManager.CheckActive<MainSettingsPage>())
        {
            HandleShowingPLMDeviceConnectionPage();
        }
    }

    private void HandleShowingPLMDeviceConnectionPage()
    {
        // Marks the session as not logged in with a license key before either route is taken.
        ServiceLocator.Instance.SubscriptionManager.SetIsLoggedInWithLicenseKey(false);
        // With the first-time-user workflow, users for whom IsBasicSilverOrGold is true go to the
        // main menu and others get the add-device popup, and this panel is hidden; otherwise the
        // LicensingPage popup is replaced by the device connection page.
        if (FeatureFlagController.UseFirstTimeUserWorkflow)
        {
            if (ServiceLocator.Instance.SubscriptionManager.IsBasicSilverOrGold())
            {
                _mainMenuController.ShowMainMenu();
            }
            else
            {
                _addDevicePopupCoordinator.ShowPopup();
            }

            gameObject.SetActive(false);
            return;
        }

        _uiManager.HidePopup<LicensingPage>();
        _uiManager.ShowPopup<PLMDeviceConnectionPage>(new DeviceConnectionUiData());
    }

    private async void HandleOnClickNoAsync()
    {
        bool flag;
        // Any exception from the connectivity check leaves flag false; the loading indicator is
        // hidden in both cases.
        try
        {
            _licensingPageComponent.LoadingObjectSetActive(true);
            await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
            flag = true;
        }
        catch
        {
            flag = false;
        }

        _licensingPageComponent.LoadingObjectSetActive(false);
        // With a connection, the first-time-user workflow hides this panel and shows the license
        // popup, and otherwise the License panel is shown; without one, the error objects stay
        // visible until the next enable.
        if (flag)
        {
            if (FeatureFlagController.UseFirstTimeUserWorkflow)
            {
                gameObject.SetActive(false);
                _enterLicensePopupCoordinator.OnShowLicensePopup();
            }
            else
            {
                _licensingPageComponent.PanelSetActive(LicensingPageComponent.LicensingPanelType.License);
            }

            return;
        }

        SetErrorMessageGameObjects(true);
    }

    private void HandleOnClickBack()
    {
        _licensingPageComponent.HandleLogout();
    }

    private void SetErrorMessageGameObjects(bool b)
    {
        _errorGameObjects.SetActive(b);
    }

    private void LoadLicensePrefab()
    {
        _disposable2 = _prefabLoader
            .LoadPopupAsObservable<EnterLicensePopupCoordinator>(new EnterLicensePopupModel())
            .Subscribe(coordinator => _enterLicensePopupCoordinator = coordinator);
    }
}
