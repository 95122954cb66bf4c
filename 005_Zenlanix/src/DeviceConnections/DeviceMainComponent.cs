/*
 * Drives the device-connection screen as the view half of a presenter/model pair. Zenject
 * injection supplies the UI manager and, through InjectionCoordinator, a DeviceStateSource.
 * InitializeAsync pulls providers from that source and builds a SearchConnector whose slot manager
 * and auto-connector are shared with the slot components. It then creates a DeviceMainPresenter
 * over a DeviceMainModel, and the presenter calls back into the IDeviceMainView methods here, most
 * of which queue their UI changes through Main. Start and InitializeAsync may run in either order,
 * and whichever runs second triggers OnViewStart. The club-tracking toggle is tied to SDKFacade
 * events that OnDestroy removes again.
 */
using System;
using Zenlanix;
using Zenlanix.Extensions;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using static PRIBEVIO.StatusData;
using MathNet.Numerics.Providers.LinearAlgebra;
using SegmentAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace DeviceConnections
{
    public class DeviceMainComponent : MonoBehaviour, Zenlanix.Tools.IInitializable, IDeviceMainView
    {
        /// <summary>
        /// SlotManagerProvider is set by InitializeAsync from the state source. Connector and
        /// ISlotManager are set only when that provider is non-null, and stay null otherwise.
        /// </summary>
        public SlotManagerProvider SlotManagerProvider { get => _slotManagerProvider; private set => _slotManagerProvider = value; }
        public IDeviceConnector Connector { get => _connector; private set => _connector = value; }
        public ISlotManager ISlotManager { get => _iSlotManager; private set => _iSlotManager = value; }

        private AutoConnectProvider _autoConnectProvider;
        private ConnectorProvider _connectorProvider;
        private DeviceMainPresenter _deviceMainPresenter;
        private DeviceStateProvider _leftProvider;
        private DeviceStateProvider _rightProvider;
        private DeviceStateSource _deviceStateSource;

        [SerializeField] private GameObject _deviceSearchPrefab;
        [SerializeField] private GameObject _leftDevice;
        [SerializeField] private GameObject _rightDevice;
        [SerializeField] private SearchGridComponent _searchGridComponent;

        [SerializeField] private SlotComponent _leftSlot;
        [SerializeField] private SlotComponent _rightSlot;
        [SerializeField] private SlotComponent _plmSlotSlot;
        private SlotManagerProvider _slotManagerProvider;

        [SerializeField] private TMP_Text _leftSlotHandednessTMP;
        [SerializeField] private TMP_Text _rightSlotHandednessTMP;
        [SerializeField] private TMP_Text _enableDualDevicesTMP;

        [SerializeField] private Toggle _clubTrackingModeToggle;
        [SerializeField] private Toggle _autoConnectToggle;

        [SerializeField] private Toggle _enableDualDevicesToggle;
        /// <summary>
        /// Kept as a field so SetDualDeviesOn can detach and re-attach the same delegate around its
        /// isOn write.
        /// </summary>
        private UnityEngine.Events.UnityAction<bool> _listener;

        private IAutoConnector _iAutoConnector;
        private IDeviceConnector _connector;
        private ISlotManager _iSlotManager;
        private IUiManager _uiManager;
        [Inject]
        private AnalyticsCoordinator _analyticsCoordinator;

        /// <summary>
        /// Zenject calls this on injection. The DeviceStateSource arrives later through the
        /// Injection callback, and InitializeAsync dereferences it, so InitializeAsync must not run
        /// before that callback.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, InjectionCoordinator injectionCoordinator)
        {
            _uiManager = uiManager;
            injectionCoordinator.Inject<DeviceStateSource>(Injection);
        }

        private void Injection(DeviceStateSource deviceStateSource)
        {
            _deviceStateSource = deviceStateSource;
        }

        private bool _isInitialized;
        /// <summary>
        /// Set by Start when it runs before InitializeAsync has produced a slot manager.
        /// InitializeAsync clears it and performs the deferred OnViewStart.
        /// </summary>
        private bool _viewStartPending;

        /// <summary>
        /// Localisation keys: each is stored as the TextSwapComponent default and resolved through
        /// LanguageProcessor for the visible text.
        /// </summary>
        private const string RightHandedKey = "Right-Handed";
        private const string LeftHandedKey = "Left-Handed";

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            // Hides the club-tracking toggle until an OnDeviceConnectionEvent reports at least one
            // connected device.
            UpdateClubTrackingModeToggleVisibility(0);

        }

        private void Start()
        {
            if (_deviceMainPresenter == null)
            {
                // Fallback for when InitializeAsync has not run yet. Without a slot manager the
                // view start is deferred until InitializeAsync builds the presenter.
                if (_iSlotManager == null)
                {
                    _viewStartPending = true;
                    return;
                }
                _deviceMainPresenter = new DeviceMainPresenter(this, new DeviceMainModel(_iSlotManager, _iAutoConnector));
            }
            _deviceMainPresenter.OnViewStart();
        }

        private void OnDestroy()
        {
            // Unhooks everything InitializeAsync attached to the toggle and to SDKFacade's static
            // events, so those events stop calling into a destroyed component.
            _clubTrackingModeToggle.onValueChanged.RemoveAllListeners();
            SDKFacade.OnClubModeStatusReceived -= UpdateClubTrackingModeToggle;
            SDKFacade.OnDeviceConnectionEvent -= UpdateClubTrackingModeToggleVisibility;

            // OnDetach drops the presenter's view reference so later model events no longer reach
            // this component. An exception there is logged instead of propagating out of
            // OnDestroy.
            try
            {
                _deviceMainPresenter?.OnDetach();
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        public async void InitializeAsync()
        {
            // Repeat calls return immediately. The flag is set only after the presenter and
            // listeners exist, so an exception earlier leaves it false and a later call runs the
            // whole setup again.
            if (_isInitialized) { return; }
            ServiceLocator.Instance.DeviceMainComponent = this;
            // _deviceStateSource comes from the Injection callback. If it has not arrived yet,
            // this line throws.
            var stateProvider = _deviceStateSource.GetStateProviders();
            _connectorProvider = _deviceStateSource.GetConnector();
            _slotManagerProvider = _deviceStateSource.GetSlotManager();
            _autoConnectProvider = _deviceStateSource.GetAutoConnector();

            // Without a slot manager provider, _iSlotManager stays null and the DeviceMainModel
            // constructor below throws.
            if (_slotManagerProvider != null)
            {
                var connector = new DeviceConnector(_analyticsCoordinator);
                connector.Initialize();
                var connectionManager = new SearchConnector(connector, new DeviceAutoConnectSaverInfo(), new LastConnectedTypeSaver(), ServiceLocator.Instance.DeviceConnectionHandler);

                // The left and right slot providers, the shared provider and the model all end up
                // using the SlotManager instance held by the SearchConnector.
                _slotManagerProvider.LeftProvider.Slot = connectionManager.SlotManager.Left;
                _slotManagerProvider.RightProvider.Slot = connectionManager.SlotManager.Right;
                _slotManagerProvider.SlotManager = connectionManager.SlotManager;

                _connector = connectionManager;
                _slotManagerProvider.Connector = Connector;

                connectionManager.SlotManager.Initialize();

                _autoConnectProvider.AutoConnector = connectionManager.AutoConnector;

                _iSlotManager = _slotManagerProvider.SlotManager;
                _slotManagerProvider.Initialize();
                _iAutoConnector = connectionManager.AutoConnector;
            }

            // Null entries are skipped. Any provider whose slot is not left is treated as right,
            // and a later provider for the same side replaces an earlier one.
            foreach (var item in stateProvider)
            {
                if (item == null) { continue; }
                item.Initialize();


                if (item.Slot.IsLeft())
                {
                    _leftProvider = item;
                }
                else
                {
                    _rightProvider = item;
                }
            }

            if (_leftProvider != null)
            {
                _leftSlot.DeviceStateProvider = _leftProvider;
            }

            if (_rightProvider != null)
            {
                _rightSlot.DeviceStateProvider = _rightProvider;
                // The third slot component mirrors the right slot: it shares the right state
                // provider, and its search button opens the right-hand search.
                _plmSlotSlot.DeviceStateProvider = _rightProvider;
            }

            if (_autoConnectProvider != null)
            {
                _leftSlot.AutoConnectProvider = _autoConnectProvider;
                _rightSlot.AutoConnectProvider = _autoConnectProvider;
                _plmSlotSlot.AutoConnectProvider = _autoConnectProvider;
            }

            // Built unconditionally, so it replaces any presenter Start may have created. The
            // model reads the slot manager's current state in its constructor.
            _deviceMainPresenter = new DeviceMainPresenter(this, new DeviceMainModel(_iSlotManager, _iAutoConnector));

            // The lambda reads the _deviceMainPresenter field each time it fires, so it always
            // reaches the current presenter.
            _listener = (value) => { _deviceMainPresenter.OnEnableDualDevicesToggled(value); };

            _leftSlot.OnSearch.AddListener(() => { _deviceMainPresenter.OnShowLeftSearch(); });
            _plmSlotSlot.OnSearch.AddListener(() => { _deviceMainPresenter.OnShowRightSearch(); });
            _rightSlot.OnSearch.AddListener(() => { _deviceMainPresenter.OnShowRightSearch(); });

            _isInitialized = true;

            _clubTrackingModeToggle.onValueChanged.RemoveAllListeners();
            // Listeners are cleared before isOn is reset, so this reset does not send a club mode
            // to the device.
            _clubTrackingModeToggle.isOn = false;
            _clubTrackingModeToggle.onValueChanged.AddListener(async (value) =>
            {
                // The toggle is disabled while the SDK call is pending so no second change can
                // start. It is re-enabled whether the call succeeds or throws.
                _clubTrackingModeToggle.interactable = false;
                try
                {
                    // isOn matches the listener's value argument at this point: true selects
                    // BallAndClub and false selects BallOnly.
                    await SDKFacade.UpdateClubModeStatusAppToDeviceAsync(_clubTrackingModeToggle.isOn ? ClubMode.BallAndClub : ClubMode.BallOnly);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    _clubTrackingModeToggle.interactable = true;
                }
                _clubTrackingModeToggle.interactable = true;
            });
            SDKFacade.OnClubModeStatusReceived += UpdateClubTrackingModeToggle;
            SDKFacade.OnDeviceConnectionEvent += UpdateClubTrackingModeToggleVisibility;

            // Covers the case where Start ran first and found no slot manager.
            if (_viewStartPending)
            {
                _viewStartPending = false;
                _deviceMainPresenter.OnViewStart();
            }
        }

        public void AddLeftDeviceSlot()
        {
            Main(() =>
            {
                _leftDevice.SetActive(true);
            });


        }

        public void AddRightDeviceSlot()
        {
            // Unlike the sibling methods, this one changes the GameObject immediately instead of
            // going through Main.
            _rightDevice.SetActive(true);
        }

        public void EnableDualDeviesOption(bool isDualDevicesOptionEnabled)
        {
            Main(() =>
            {
                _enableDualDevicesToggle.interactable = isDualDevicesOptionEnabled;
            });
        }

        public void RemoveLeftDeviceSlot()
        {

            Main(() =>
            {
                _leftDevice.SetActive(false);
            });

        }

        public void RemoveRightDeviceSlot()
        {
            Main(() =>
            {
                _rightDevice.SetActive(false);
            });

        }

        /// <summary>
        /// Unity's Toggle raises onValueChanged when isOn changes, so the listener is removed
        /// first. Otherwise pushing the model's value into the toggle would call straight back into
        /// the presenter and model.
        /// </summary>
        public void SetAutoConnectionWithOnlyDeviceOn(bool isOn)
        {
            _autoConnectToggle.onValueChanged.RemoveAllListeners();
            _autoConnectToggle.isOn = (isOn);
            _autoConnectToggle.onValueChanged.AddListener((value) => { _deviceMainPresenter.OnAutoConnectForOnlyDeviceToggled(value); });
        }

        public void SetDualDeviesOn(bool isOn)
        {
            // Same guard as above, for the dual-devices toggle. The stored _listener is attached
            // again after the value is set.
            _enableDualDevicesToggle.onValueChanged.RemoveAllListeners();
            _enableDualDevicesToggle.onValueChanged.RemoveListener(_listener);
            _enableDualDevicesToggle.isOn = (isOn);
            _enableDualDevicesToggle.onValueChanged.AddListener(_listener);
        }

        public void HideRightDeviceTitle()
        {
            Main(() =>
            {
                _rightSlot.SetShowHandedness( false);
                // Both the TextSwapComponent default and the visible text are cleared, so neither
                // keeps the earlier handedness key or string.
                _rightSlotHandednessTMP.GetComponent<TextSwapComponent>().SetDefaultText(string.Empty);
                _rightSlotHandednessTMP.text = string.Empty;
            });

        }

        public void HideLeftDeviceHandedness()
        {
            Main(() =>
            {
                _leftSlot.SetShowHandedness( false);
                _leftSlotHandednessTMP.GetComponent<TextSwapComponent>().SetDefaultText(string.Empty);
                _leftSlotHandednessTMP.text = string.Empty;
            });
        }

        public void ShowRightDeviceHandedness()
        {
            Main(() =>
            {
                _rightSlot.SetShowHandedness( true);
                _rightSlotHandednessTMP.GetComponent<TextSwapComponent>().SetDefaultText(RightHandedKey);
                // The key is stored as the default, and its localised string is shown now.
                _rightSlotHandednessTMP.text = LanguageProcessor.GetString(RightHandedKey);
            });
        }

        public void ShowLeftDeviceHandedness()
        {
            Main(() =>
            {
                _leftSlot.SetShowHandedness( true);
                _leftSlotHandednessTMP.GetComponent<TextSwapComponent>().SetDefaultText(LeftHandedKey);
                _leftSlotHandednessTMP.text = LanguageProcessor.GetString(LeftHandedKey);
            });
        }

        /// <summary>
        /// The grid receives the slot to fill, the current connector and the slot manager before
        /// Initialize. The dialog then closes either on a successful connection or on the close
        /// button.
        /// </summary>
        public void ShowSearch(IDeviceSlot deviceStateManager)
        {
            _searchGridComponent.SetDeviceStateManager(deviceStateManager);
            _searchGridComponent.SetDeviceConnector(_connectorProvider.Connector);
            _searchGridComponent.SetSlotManager(_slotManagerProvider.SlotManager);
            _searchGridComponent.Initialize();
            Logger.Log("DEVICE MAIN COMPONENT : device search activation");

            PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 0);
            _uiManager.GetElement<SearchDialogPage>().SetActive(true);

            var close = _searchGridComponent.CloseButton;
            // Listeners from an earlier search are cleared so each opening has exactly one handler
            // pair. Whichever handler fires first removes both and hides the dialog.
            _searchGridComponent.OnConnected.RemoveAllListeners();
            close.onClick.RemoveAllListeners();
            _searchGridComponent.OnConnected.AddListener(() =>
            {
                close.onClick.RemoveAllListeners();
                _searchGridComponent.OnConnected.RemoveAllListeners();
                _uiManager.GetElement<SearchDialogPage>().SetActive(false);
            });
            close.onClick.AddListener(() =>
            {
                close.onClick.RemoveAllListeners();
                _searchGridComponent.OnConnected.RemoveAllListeners();
                _uiManager.GetElement<SearchDialogPage>().SetActive(false);
            });
        }

        public void ShowDualDevicesOnAndEnabled()
        {
            Main(() =>
            {
                // Full opacity marks the option as enabled, and the 0.7 in the disabled variants
                // dims the label. The On and Off variants set the same alpha, so only the enabled
                // flag changes the look.
                _enableDualDevicesTMP.alpha = 1;
            });
        }

        public void ShowDualDevicesOnAndShowDisabled()
        {
            Main(() =>
            {
                _enableDualDevicesTMP.alpha = 0.7f;
            });
        }

        public void ShowDualDevicesOffAndEnabled()
        {
            Main(() =>
            {
                _enableDualDevicesTMP.alpha = 1;
            });
        }

        public void ShowDualDevicesOffAndDiabled()
        {
            Main(() =>
            {
                _enableDualDevicesTMP.alpha = 0.7f;
            });
        }

        public void IndicateReConnect(string serial)
        {
            // Serials are compared case-insensitively against the left slot first, and a match
            // returns. A serial that also matches the right slot therefore updates only the left
            // one. A null serial throws here.
            if (serial.Equals(_leftSlot.MyDeviceSerial, StringComparison.CurrentCultureIgnoreCase))
            {
                _leftSlot.ShowConnected();
                return;
            }

            if (serial.Equals(_rightSlot.MyDeviceSerial, StringComparison.CurrentCultureIgnoreCase))
            {
                _rightSlot.ShowConnected();
            }
        }

        public void IndicateDisconnected(string serial)
        {
            // Uses the same matching order as IndicateReConnect: a left match returns before the
            // right slot is checked.
            if (serial.Equals(_leftSlot.MyDeviceSerial, StringComparison.CurrentCultureIgnoreCase))
            {
                _leftSlot.ShowDisconnected();
                return;
            }

            if (serial.Equals(_rightSlot.MyDeviceSerial, StringComparison.CurrentCultureIgnoreCase))
            {
                _rightSlot.ShowDisconnected();
            }
        }

        private void Main(Action action)
        {
            // Every view update routed here is queued on UnityMainThreadDispatcher. It runs when
            // the dispatcher processes its queue, not during this call. A null action is queued
            // but does nothing.
            UnityMainThreadDispatcher.Instance().Enqueue(() => { action?.Invoke(); });
        }

        private void UpdateClubTrackingModeToggle(bool isOn)
        {
            // Setting isOn while the listener from InitializeAsync is attached raises
            // onValueChanged whenever the value differs. That runs the listener with the received
            // mode.
            _clubTrackingModeToggle.isOn = isOn;
        }

        #region Club Mode Toggle
        /// <summary>
        /// Show toggle if numDevices > 0 else hide.
        /// </summary>
        private void UpdateClubTrackingModeToggleVisibility(int numOfConnectedDevices)
        {
            var shouldBeSeen = numOfConnectedDevices > 0;
            _clubTrackingModeToggle?.gameObject.SetActive(shouldBeSeen);
        }
        #endregion
    }
}
