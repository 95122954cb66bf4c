/*
 * Runs the device connection step before licensing. It enables the start button from the state of
 * the left and right device slots and from connect and disconnect events, and it watches
 * subscription changes. A subscription of None or INVALID shows the red error text; any other
 * level stores the logged-in-with-device preference and swaps the main panel for the license
 * loading panel. The back button hides this popup and opens the licensing page. The device state
 * source arrives through the injection coordinator's callback, and OnEnable reads both slots from
 * it each time the page is shown.
 */
using System;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using TMPro;
using Unity.Services.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PLMDeviceConnectionPageComponent : HeaderDisplayerComponent, IPageComponent
    {
        [SerializeField] private Button _startButton;
        [SerializeField] private Button _backButton;
        /// <summary>
        /// Set by Injection when the coordinator delivers it; OnEnable dereferences it, so it must
        /// be set before the page is first enabled.
        /// </summary>
        private DeviceStateSource _deviceStateSource;
        [SerializeField] private GameObject _mainPanel;
        [SerializeField] private GameObject _licenseLoadingPanel;
        [SerializeField] private Image _bgImage;
        [SerializeField] private DeviceConnections.SlotComponent _deviceSlotComponent;
        [SerializeField] private Sprite _featureFlagBGImage;
        [SerializeField] private TMP_Text _errorMessageTMP;

        private DeviceConnections.IDeviceSlot _leftDevice;
        private DeviceConnections.IDeviceSlot _rightDevice;
        private IUiManager _uiManager;
        
        [Inject]
        private void Constructor(IUiManager uiManager, MonitorSelection.MultiMonitorComponent multiMonitorComponent, InjectionCoordinator injectionCoordinator)
        {
            _uiManager = uiManager;
            // The coordinator passes the source to the Injection callback instead of returning it,
            // so the field is filled there.
            injectionCoordinator.Inject<DeviceStateSource>(Injection);
        }

        private void Injection(DeviceStateSource deviceStateSource)
        {
            _deviceStateSource = deviceStateSource;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            _backButton.onClick.AddListener(ProgressToLicensingPage);
            _errorMessageTMP.color = Color.red;
            // Subscribed once in Awake and removed in OnDestroy, so these handlers also run while
            // the page is disabled.
            Tools.CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
            Tools.CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected += HandleOnDeviceDisconnected;
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += HandleOnSubscriptionChanged;

            SetupHeaderForPage();

            // With the first-time user workflow flag on, the background uses the alternate sprite.
            if (FeatureFlagController.UseFirstTimeUserWorkflow)
            {
                _bgImage.sprite = _featureFlagBGImage;
            }
        }

        private async void OnEnable()
        {
            // Each time the page is shown it resets the slot component, error text and panels, so
            // an earlier license-loading view does not carry over.
            _deviceSlotComponent.Clear();
            _deviceSlotComponent.SetActionButtonToNextText(false);
            HandlePageDisplay();
            SetActiveErrorMessage(false);
            
            _leftDevice = _deviceStateSource.GetSlotManager().SlotManager.Left;
            _rightDevice = _deviceStateSource.GetSlotManager().SlotManager.Right;
            _startButton.interactable = true;
            _mainPanel.SetActive(true);
            _licenseLoadingPanel.SetActive(false);

            // Start is enabled when either slot is connected; otherwise it is disabled when either
            // slot is disconnected, and stays enabled only when neither slot is in those states.
            if (_leftDevice.ConnectionState == DeviceConnectionState.CONNECTED ||
                _rightDevice.ConnectionState == DeviceConnectionState.CONNECTED)
            {
                _startButton.interactable = true;
            }
            else if (_leftDevice.ConnectionState == DeviceConnectionState.DISCONNECTED ||
                     _rightDevice.ConnectionState == DeviceConnectionState.DISCONNECTED)
            {
                _startButton.interactable = false;
            }
        }

        private void OnDestroy()
        {
            _backButton.onClick.RemoveAllListeners();
            Tools.CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
            Tools.CoreServiceLocator.Instance.DeviceEvents.OnDeviceDisconnected -= HandleOnDeviceDisconnected;
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= HandleOnSubscriptionChanged;
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void HandleOnSubscriptionChanged(PRIBEVIO.SubscriptionInfo.SubscriptionLevel subscriptionLevel)
        {
            // None and INVALID keep the user on this page with the error shown; the early return
            // skips the preference write and the panel swap.
            if (subscriptionLevel == PRIBEVIO.SubscriptionInfo.SubscriptionLevel.None ||
                subscriptionLevel == PRIBEVIO.SubscriptionInfo.SubscriptionLevel.INVALID)
            {
                SetActiveErrorMessage(true);
                return;
            }

            SetActiveErrorMessage(false);
            PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 1);
            ProgressToLicenseLoading();
        }

        private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj = default)
        {
            _startButton.interactable = true;
        }

        private void HandleOnDeviceDisconnected(object arg1, EventArgs arg2)
        {
            // Queues the change on the main-thread dispatcher, so the button is updated on Unity's
            // main thread whichever thread raises the event.
            UnityMainThreadDispatcher.Instance().Enqueue(() => _startButton.interactable = false);
        }

        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Exit;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        }

        private void ProgressToLicenseLoading()
        {
            // Only swaps panels; the page itself stays open.
            _mainPanel.SetActive(false);
            _licenseLoadingPanel.SetActive(true);
        }

        private void ProgressToLicensingPage()
        {
            _uiManager.HidePopup<PLMDeviceConnectionPage>();
            _uiManager.ShowPopup<LicensingPage>();
        }

        private void SetActiveErrorMessage(bool isActive)
        {
            _errorMessageTMP.gameObject.SetActive(isActive);
        }
    }
}
