/*
 * Drives one device-slot card in the connection UI. A presenter calls the public Show and Set
 * methods to change the status colour, the status and action texts, the device picture, the
 * description fields and the this-is-my-device toggle. Awake needs DeviceStateProvider and
 * AutoConnectProvider set beforehand, because it reads the slot and the auto connector from them
 * and builds a SlotViewPresenter over a SlotViewModel of both. Clicks on the action button and
 * changes of the toggle are passed back to that presenter. Global auto-connect and spinner events,
 * and language changes, are subscribed in Awake and removed in OnDestroy, which also tells the
 * presenter the view is gone.
 */
using Zenlanix.Extensions;
using Zenlanix.Tools;
using PRIBEVIO;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Unity.VectorGraphics;
using UnityEngine.Events;
using Zenject;
using Zenlanix.EventSystem;

namespace DeviceConnections
{
    /// <summary>
    /// Concrete ISlotView. Derived classes can override the virtual Show methods and the listener
    /// hooks, and can use the protected rects, images and SetCanvasAlpha.
    /// </summary>
    public class SlotComponent : MonoBehaviour, ISlotView
    {
        /// <summary>
        /// Starts as an empty BaseDeviceSlot so Slot is never null before Awake, which replaces it
        /// with the provider's slot.
        /// </summary>
        private IDeviceSlot _slot = new BaseDeviceSlot();

        /// <summary>
        /// Only the setter is public. It must be assigned before Awake, which reads AutoConnector
        /// from it. Injection also overwrites the backing field with the DeviceStateSource's auto
        /// connector.
        /// </summary>
        public AutoConnectProvider AutoConnectProvider
        {
            private get => _autoConnectProvider;
            set => _autoConnectProvider = value;
        }
        /// <summary>
        /// Must be assigned before Awake, which takes the slot from it; a null provider makes Awake
        /// throw.
        /// </summary>
        public DeviceStateProvider DeviceStateProvider
        {
            private get => _deviceStateProvider;
            set => _deviceStateProvider = value;
        }
        public IDeviceSlot Slot
        {
            get => _slot;
            private set => _slot = value;
        }
        /// <summary>
        /// Holds the serial from the last ShowDescription call and is null until then.
        /// </summary>
        public string MyDeviceSerial
        {
            get => _myDeviceSerial;
            private set => _myDeviceSerial = value;
        }

        /// <summary>
        /// Zenject calls this with the coordinator, and the method only registers Injection as the
        /// callback that receives a DeviceStateSource.
        /// </summary>
        [Inject]
        private void Constructor(Zenlanix.Tools.InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<DeviceStateSource>(Injection);
        }

        /// <summary>
        /// Keeps the source and stores its auto connector in the same field the AutoConnectProvider
        /// setter writes, so whichever runs last wins.
        /// </summary>
        private void Injection(DeviceStateSource deviceStateSource)
        {
            _deviceStateSource = deviceStateSource;
            _autoConnectProvider = deviceStateSource.GetAutoConnector();
        }

        /// <summary>
        /// Runs in the editor when serialized values change, and passes this component to the
        /// project's check for null serialized fields.
        /// </summary>
        protected virtual void OnValidate()
        {
            ExtensionMethods.CheckForSerializeFieldNulls(this, true, @"C:\agent\_work\5\s\Assets\Scripts\Settings\Device\Slot\SlotComponent.cs");
        }

        private void Awake()
        {
            // Every subscription made here is undone one-for-one in OnDestroy; a subscription
            // added here without a removal there would leave the singleton event holding a
            // destroyed component.
            Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnAutoConnectEvent>().boolEvent += OnAutoConnect;
            Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnSetSpinnerState>().simpleEvent += SetSpinnerGameobjectState;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += TranslateTextsHandler;

            // The spinner shown here is hidden again by AddActionListeners on the next line, so
            // after Awake it stays off until a spinner event turns it on.
            _spinner.SetActive(true);
            AddActionListeners();
            // Both providers must be set before this point, or these two reads throw.
            _slot = _deviceStateProvider.Slot;
            _autoConnector = _autoConnectProvider.AutoConnector;

            // The presenter is built last, so it receives the provider's slot and auto connector
            // rather than the initial BaseDeviceSlot, and OnViewStart runs only once everything it
            // may call back into is assigned.
            _slotViewPresenter = new SlotViewPresenter(this, new SlotViewModel(_slot, _autoConnector));
            _slotViewPresenter.OnViewStart();
        }
        private void OnEnable()
        {
            // Each enable resets the action text to Search and rechecks whether the button must be
            // hidden during auto-connect.
            SetActionButtonToNextText(false);
        }

        private void OnDestroy()
        {
            Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnAutoConnectEvent>().boolEvent -= OnAutoConnect;
            Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnSetSpinnerState>().simpleEvent -= SetSpinnerGameobjectState;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= TranslateTextsHandler;
            RemoveActionListeners();
            // Uses the null-conditional operator because the presenter exists only if Awake got as
            // far as creating it.
            _slotViewPresenter?.OnViewDestroy();
        }

        public void ShowSearch()
        {
            OnSearch?.Invoke();
        }

        /// <summary>
        /// Sets the connected colour and status, re-subscribes the action click, swaps the
        /// disconnected status panel for the connection status panel, and shows Next on the action
        /// button.
        /// </summary>
        public virtual void ShowConnected()
        {
            _connectionIndicator.color = ConnectedColor;
            _connectionStatus.SetDefaultText(ConnectedKey);
            _actionButton.interactable = true;
            // AddActionListeners disposes the old click subscription first, so calling it again
            // here still leaves exactly one.
            AddActionListeners();
            _connectionStatusRect.SetActive(true);
            _statusDisconnectedRect.SetActive(false);
            SetActionButtonToNextText(true);
        }

        public virtual void SetActionButtonAsDisconnect()
        {
            _actionDescriptionTMP.GetComponent<TextSwapComponent>()?.SetDefaultText(DisconnectKey);
            _actionDescriptionTMP.text = LanguageProcessor.GetString(DisconnectKey);
            SetDisconnectSpritesTransition();
            // Unlike the Search variant, this forces the button visible even while
            // auto-connecting.
            SetActionButtonActive(true);
        }

        /// <summary>
        /// Switches to the search look. The button still stays hidden if CheckForAutoConnecting
        /// finds a single-device auto-connect in progress.
        /// </summary>
        public virtual void SetActionButtonAsSearch()
        {
            _actionDescriptionTMP.GetComponent<TextSwapComponent>()?.SetDefaultText(SearchKey);
            _actionDescriptionTMP.text = LanguageProcessor.GetString(SearchKey);
            _actionButton.interactable = true;
            SetSearchSpritesTransition();
            CheckForAutoConnecting();
        }

        /// <summary>
        /// true shows Next and false shows Search. Either way, the button's visibility is rechecked
        /// against auto-connect.
        /// </summary>
        public void SetActionButtonToNextText(bool isNext)
        {
            _actionDescriptionTMP.text = LanguageProcessor.GetString(isNext ? NextKey : SearchKey);
            CheckForAutoConnecting();
        }

        public void ShowFailed()
        {
            // The button stays disabled until a later call, such as ShowConnected,
            // SetActionButtonAsSearch or SetSearchEnabled(true), makes it interactable again.
            _actionButton.interactable = false;
            _connectionStatus.SetDefaultText(FailedKey);
        }

        public void ShowConnecting()
        {
            _connectionStatus.SetDefaultText(ConnectingKey);
        }

        public virtual void ShowDisconnected()
        {
            _connectionIndicator.color = DisconnectedColor;

            // While the auto connector is retrying and found only one device, the card shows
            // Connecting instead of Disconnected and leaves the description fields as they are.
            if (_autoConnector.GetIsTryingToAutoConnect() && _autoConnector.GetOnlyFoundOneDevice())
            {
                _connectionStatus.SetDefaultText(ConnectingKey);
                _connectionStatusRect.SetActive(true);
                _actionButton.interactable = false;
                return;
            }

            // The disconnected panel is activated before Clear runs, because Clear only empties
            // fields when that panel is active in the hierarchy.
            _connectionStatus.SetDefaultText(DisconnectedKey);
            _connectionStatusRect.SetActive(false);
            _statusDisconnectedRect.SetActive(true);
            _actionButton.interactable = false;
            Clear();
        }

        /// <summary>
        /// The argument is inverted for SetCanvasAlpha: true makes the three rects opaque (alpha
        /// 1), and false hides them (alpha 0).
        /// </summary>
        public virtual void ShowDeviceDescription(bool showDeviceDescription)
        {
            SetCanvasAlpha(_serialRect, !showDeviceDescription);
            SetCanvasAlpha(_firmwareRect, !showDeviceDescription);
            SetCanvasAlpha(_connectionRect, !showDeviceDescription);
        }

        public virtual void ShowDescription(SlotDescription description)
        {
            // Stores the serial for MyDeviceSerial, fills the serial and firmware texts, sets the
            // toggle without notifying the presenter, and makes the model text opaque.
            _myDeviceSerial = description.SerialNumber;
            _serialNumberTMP.text = description.SerialNumber;
            _firmwareVersionTMP.text = description.Firmware;
            SetThisIsMyDeviceEnabled(description.ThisIsMyDevice);
            SetCanvasAlpha(_deviceModelTMP.gameObject, false);
        }

        /// <summary>
        /// Only alpha changes, so the rects stay active and keep their layout space.
        /// </summary>
        public virtual void HideDescription()
        {
            SetCanvasAlpha(_serialRect, true);
            SetCanvasAlpha(_firmwareRect, true);
            SetCanvasAlpha(_connectionRect, true);
        }

        /// <summary>
        /// Each device method swaps in the connected preview and sets its sprite. The model text is
        /// the key string itself, not a translated string.
        /// </summary>
        public void ShowGC2NoHmt()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gc2Image, GC2Key);
        }

        public void ShowGC2WithHmt()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gc2WithHmtImage, GC2HMTDKey);
        }

        public void ShowGC3()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gc3Image, GC3Key);
        }

        public void ShowGC3S()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gc3sImage, GC3SKey);
        }

        public void ShowLPi()
        {
            ShowDeviceIcon();
            AssignDeviceData(_lpiImage, LPiKey);
        }

        public void ShowQuadMax()
        {
            ShowDeviceIcon();
            AssignDeviceData(_quadMax, QuadMaxKey);
        }

        public void ShowFalcon()
        {
            ShowDeviceIcon();
            AssignDeviceData(_falconImage, FalconKey);
        }

        public void ShowLaunchPro()
        {
            ShowDeviceIcon();
            AssignDeviceData(_launchProImage, LaunchProKey);
        }

        public void ShowGCQ()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gcQuadImage, GCQuadKey);
        }

        public void ShowGCH()
        {
            ShowDeviceIcon();
            AssignDeviceData(_gcHawkImage, GCHawkKey);
        }

        public void ShowLeft()
        {
            _handednessTMP.text = LanguageProcessor.GetString(LeftKey);
        }

        public void ShowRight()
        {
            _handednessTMP.text = LanguageProcessor.GetString(RightKey);
        }

        public void ShowDual()
        {
            // Dual devices show no handedness text.
            _handednessTMP.text = "";
        }

        public void RevealDescription()
        {
            // Same as ShowDeviceDescription(true): the serial, firmware and connection rects
            // become opaque.
            ShowDeviceDescription(true);
        }

        public void ShowUSB()
        {
            // The USB label is written as the key itself, while the other connection types go
            // through LanguageProcessor.
            _connectionTypeTMP.text = USBKey;
        }

        public void ShowEthernet()
        {
            _connectionTypeTMP.text = LanguageProcessor.GetString(EthernetKey);
        }

        public void ShowWifi()
        {
            _connectionTypeTMP.text = LanguageProcessor.GetString(WifiKey);
        }

        public void ShowBluetooth()
        {
            _connectionTypeTMP.text = LanguageProcessor.GetString(BluetoothKey);
        }

        public void SetSearchEnabled(bool isSearchEnabled)
        {
            _actionButton.interactable = isSearchEnabled;
        }

        public virtual void ShowNoDevice()
        {
            // Empties the model and handedness texts, hides the model text, and switches the
            // background to the no-device sprite.
            _disconnectedDevicePreview.gameObject.SetActive(true);
            _deviceModelTMP.text = "";
            SetCanvasAlpha(_deviceModelTMP.gameObject, true);
            _handednessTMP.text = "";
            _slotBackground.sprite = _noDeviceBackground;
        }

        public void HideHandedness()
        {
            _handednessTMP.text = "";
        }

        public virtual void ShowDisconnect()
        {
            _actionButton.interactable = false;
            // Clear only empties the fields here if the disconnected status panel is already
            // active.
            Clear();
        }

        public void Clear()
        {
            // activeInHierarchy also requires every parent to be active, so on a hidden card
            // nothing is cleared.
            if (_statusDisconnectedRect.activeInHierarchy)
            {
                SetActionButtonToNextText(false);
                _connectionTypeTMP.text = "";
                _serialNumberTMP.text = "";
                _firmwareVersionTMP.text = "";
            }
        }

        public virtual void ShowDisconnecting()
        {
            // Shows the connection status panel in the disconnected colour and leaves the texts
            // unchanged.
            _connectionIndicator.color = DisconnectedColor;
            _actionButton.interactable = false;
            _connectionStatusRect.SetActive(true);
            _statusDisconnectedRect.SetActive(false);
        }
        public void SetThisIsMyDevice(bool isMyDevice)
        {
            SetThisIsMyDeviceEnabled(isMyDevice);
        }

        /// <summary>
        /// Empty hook for derived slot views.
        /// </summary>
        public virtual void ShowSubscription(SubscriptionInfo.SubscriptionLevel subscriptionInfo) { }

        public virtual void AddActionListeners()
        {
            // Disposing first keeps one live subscription however often this runs. AddTo(this)
            // also disposes it when the GameObject is destroyed.
            _actionClickSubscription?.Dispose();
            _actionClickSubscription = _actionButton.OnClickAsObservable().Subscribe(_ =>
            {
                _slotViewPresenter.OnActionClickedAsync();
            }).AddTo(this);
           
            // Every call hides the spinner as a side effect.
            _spinner.SetActive(false);
        }
        /// <summary>
        /// Empty hook; the click subscription is released by AddTo(this) or replaced by the next
        /// AddActionListeners call.
        /// </summary>
        public virtual void RemoveActionListeners()
        {
        }

        private void OnAutoConnect(bool state)
        {
            // Only records the state; the spinner itself changes on the next OnSetSpinnerState
            // event.
            _spinnerState = state;
        }

        private void SetSpinnerGameobjectState()
        {
            // A false state does not hide the spinner at once. DisableSpinner runs after
            // DisableSpinnerRate seconds (0.5), while a true state shows it immediately.
            if (!_spinnerState)
            {
                // Unity's Invoke looks up DisableSpinnerText as a method name, so renaming
                // DisableSpinner breaks this without a compile error.
                Invoke(DisableSpinnerText, DisableSpinnerRate);
                return;
            }
            
            _spinner.SetActive(_spinnerState);
        }

        private void DisableSpinner()
        {
            _spinner.SetActive(false);
        }

        private void SetThisIsMyDeviceEnabled(bool IsThisMyDevieEnabled)
        {
            // Listeners are removed before isOn is set, so the programmatic change does not reach
            // the presenter. RemoveAllListeners does not remove listeners set in the inspector.
            _thisIsMyDeviceToggle.onValueChanged.RemoveAllListeners();
            _thisIsMyDeviceToggle.isOn = IsThisMyDevieEnabled;
            _thisIsMyDeviceToggle.onValueChanged.AddListener((bool value) =>
            {
                _slotViewPresenter.OnThisIsMyDeviceEnabled(value);
            });
        }

        internal void SetShowHandedness(bool isShown)
        {
            // Before Awake there is no presenter, so the call does nothing.
            _slotViewPresenter?.OnSetShowHandedness(isShown);
        }

        /// <summary>
        /// Requires a CanvasGroup on toSet. transparent true gives alpha 0, and false gives alpha
        /// 1.
        /// </summary>
        protected void SetCanvasAlpha(GameObject toSet, bool transparent)
        {
            if (transparent)
            {
                toSet.GetComponent<CanvasGroup>().alpha = 0;
                return;
            }

            toSet.GetComponent<CanvasGroup>().alpha = 1;
        }

        private void SetSearchSpritesTransition()
        {
            // Search look: the disconnected gradient is on and the connected gradient is off.
            // Either field may be left unassigned.
            _connectedGradient?.SetActive(false);
            _disconnectedGradient?.SetActive(true);
        }

        private void SetDisconnectSpritesTransition()
        {
            _connectedGradient?.SetActive(true);
            _disconnectedGradient?.SetActive(false);
        }

        private void ShowDeviceIcon()
        {
            _connectedDevicePreview.gameObject.SetActive(true);
            _disconnectedDevicePreview.gameObject.SetActive(false);
        }

        private void TranslateTextsHandler(string language)
        {
            // On any language change the action text is reset to Search, whatever label it showed
            // before.
            if (_actionDescriptionTMP != null)
            {
                _actionDescriptionTMP.GetComponent<TextSwapComponent>()?.SetDefaultText(SearchKey);
                _actionDescriptionTMP.text = LanguageProcessor.GetString(SearchKey);
            }
        }

        private void SetActionButtonActive(bool setActive)
        {
            if (_actionButton != null)
            {
                _actionButton.gameObject.SetActive(setActive);
            }
        }

        private void CheckForAutoConnecting()
        {
            // Hides the action button only when an auto connector exists, is trying to
            // auto-connect and found only one device. Otherwise, including when there is no auto
            // connector yet, the button is shown.
            if (_autoConnector != null && _autoConnector.GetIsTryingToAutoConnect() && _autoConnector.GetOnlyFoundOneDevice())
            {
                SetActionButtonActive(false);
                return;
            }

            SetActionButtonActive(true);
        }

        private void AssignDeviceData(Sprite sprite , string key)
        {
            _connectedDevicePreview.sprite = sprite;
            // The key is written directly as the visible model name.
            _deviceModelTMP.text = key;
        }

        #region Text Keys

        /// <summary>
        /// Keys for LanguageProcessor.GetString and TextSwapComponent.SetDefaultText. The device
        /// model keys are also shown as-is by AssignDeviceData.
        /// </summary>
        private const string DisconnectKey = "Disconnect";
        private const string DisconnectedKey = "Disconnected";
        private const string ConnectedKey = "Connected";
        private const string SearchKey = "Search";
        private const string NextKey = "Next";
        private const string FailedKey = "Failed";
        private const string ConnectingKey = "Connecting";
        private const string LeftKey = "Left";
        private const string RightKey = "Right";
        private const string GCHawkKey = "GCHawk";
        private const string GCQuadKey = "GCQuad";
        private const string GC2Key = "GC2";
        private const string GC2HMTDKey = "GC2 + HMT";
        private const string GC3Key = "GC3";
        private const string GC3SKey = "GC3S";
        private const string LPiKey = "LPi";
        private const string QuadMaxKey = "Quad Max";
        private const string FalconKey = "Falcon";
        private const string LaunchProKey = "Launch Pro";
        private const string BluetoothKey = "Bluetooth";
        private const string EthernetKey = "Ethernet";
        private const string WifiKey = "Wifi";
        private const string USBKey = "USB";
        /// <summary>
        /// Method name passed to Invoke; it must match DisableSpinner exactly.
        /// </summary>
        private const string DisableSpinnerText = "DisableSpinner";
        #endregion

        #region Private Variables

        /// <summary>
        /// Serialized references are filled in the inspector, and OnValidate checks them for null.
        /// </summary>
        [SerializeField]
        private Button _actionButton = default;
        private AutoConnectProvider _autoConnectProvider = default;
        private DeviceStateProvider _deviceStateProvider = default;
        private DeviceStateSource _deviceStateSource = default;
        [SerializeField, FoldoutGroup("Gradients")]
        private GameObject _connectedGradient = default;
        [SerializeField, FoldoutGroup("Gradients")]
        private GameObject _disconnectedGradient = default;
        [SerializeField, FoldoutGroup("Rects")]
        private GameObject _spinner = default;
        [SerializeField, FoldoutGroup("Rects")]
        private GameObject _serialRect = default;
        [SerializeField, FoldoutGroup("Rects")]
        private GameObject _firmwareRect = default;
        [SerializeField, FoldoutGroup("Rects")]
        private GameObject _connectionRect = default;
        [SerializeField]
        protected GameObject _thisIsMyDeviceRect = default;
        [SerializeField]
        protected GameObject _connectionStatusRect = default;
        [SerializeField]
        protected GameObject _statusDisconnectedRect = default;
        [SerializeField, FoldoutGroup("Previews")]
        private Image _disconnectedDevicePreview = default;
        [SerializeField, FoldoutGroup("Previews")]
        protected Image _connectedDevicePreview = default;
        [SerializeField, FoldoutGroup("Background Graphics")]
        protected Image _buttonBackground = default;
        [SerializeField, FoldoutGroup("Background Graphics")]
        protected Image _slotBackground = default;
        /// <summary>
        /// Created in Awake and null before that, which is why OnDestroy and SetShowHandedness use
        /// the null-conditional operator.
        /// </summary>
        private SlotViewPresenter _slotViewPresenter = default;
        /// <summary>
        /// Current click subscription, replaced by each AddActionListeners call.
        /// </summary>
        private IDisposable _actionClickSubscription;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gcQuadImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gc2WithHmtImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gc2Image = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gcHawkImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gc3Image = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _gc3sImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _lpiImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _falconImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _launchProImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _questionImage = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _quadMax = default;
        [SerializeField, FoldoutGroup("Backgrounds")]
        private Sprite _noDeviceBackground = default;
        [SerializeField, FoldoutGroup("Background Sprites")]
        protected Sprite _actionButtonSprite = default;
        [SerializeField, FoldoutGroup("Background Sprites")]
        protected Sprite _searchButtonSprite = default;
        [SerializeField, FoldoutGroup("Background Sprites")]
        protected Sprite _withDeviceBackground = default;
        [SerializeField, FoldoutGroup("Indicators")]
        private SVGImage _connectionIndicator = default;
        [SerializeField, FoldoutGroup("Indicators")]
        protected TextSwapComponent _connectionStatus = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _handednessTMP = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _deviceModelTMP = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _serialNumberTMP = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _firmwareVersionTMP = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _connectionTypeTMP = default;
        [SerializeField, FoldoutGroup("TextFields")]
        private TMP_Text _actionDescriptionTMP = default;
        [SerializeField, FoldoutGroup("Toggles")]
        private Toggle _thisIsMyDeviceToggle = default;
        private readonly Color DisconnectedColor = new Color(1, 0.8f, 0, 1f);
        private readonly Color ConnectedColor = new Color(0.1647059f, 0.8196079f, 0.2f, 1f);
        private IAutoConnector _autoConnector = default;

        /// <summary>
        /// Last value from OnAutoConnectEvent, read when OnSetSpinnerState fires.
        /// </summary>
        private bool _spinnerState;
        /// <summary>
        /// Delay in seconds before DisableSpinner runs after a false spinner state.
        /// </summary>
        private const float DisableSpinnerRate = 0.5f;

        private string _myDeviceSerial;

        #endregion

        /// <summary>
        /// Raised by ShowSearch; listeners can be set in the inspector or by code.
        /// </summary>
        public UnityEvent OnSearch;
    }
}
