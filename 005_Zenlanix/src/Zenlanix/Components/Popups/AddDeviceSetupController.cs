/*
 * Runs a three-step add-device popup: two instruction panels, then a device list from which one
 * monitor is picked and paired. Button clicks move _currentStep, and each move rebuilds the
 * localized text, the panel visibility and the progress bar colors; reaching step three asks the
 * presenter for a fresh device search. The presenter calls back through the IDeviceSearchView
 * methods to show the loading dots, fill the list, and report connecting, connected or failed.
 * After a connection, the device's best current subscription level decides whether the popup
 * closes to the main menu or disconnects and shows an error. SetActionHandler must run before the
 * popup is used, since it wires the buttons and hands Injection over to create the presenter.
 */
using System;
using Zenlanix.UI.Base.Factory;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceConnections;
using DG.Tweening;
using Zenlanix.Global;
using Zenlanix.Tools;
using QuickEye.UIToolkit;
using UnityEngine;
using UnityEngine.UIElements;
using UniRx;
using PRIBEVIO;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.Base;

namespace Zenlanix.Components.Popups
{
    /// <summary>
    /// Acts as the presenter's view and as its internal error handler, so the presenter both drives
    /// this screen and reports its exceptions here.
    /// </summary>
    public class AddDeviceSetupController : PrefabControllerBase, IDeviceSearchView, IInternalErrorHandler
    {
        #region Data members

        /// <summary>
        /// The device picked in the step-three list; SetDeviceSelector sets or clears it,
        /// RefreshList clears it, OnClickNext connects to it, and the subscription check reads it
        /// again after the connection.
        /// </summary>
        private DeviceItem _deviceItemToConnectTo;
        private DeviceSearchPresenter _presenter;
        private DeviceSelectorControllerFactory _deviceSelectorControllerFactory;
        private DeviceStateSource _deviceStateSource;
        private InjectionCoordinator _injectionCoordinator;

        [Q("PopupTitle")] private Label _popupTitle;
        [Q("ProgressLabel")] private Label _progressLabel;
        [Q("TurnMonitorLabel")] private Label _turnMonitorLabel;
        [Q("CheckIfTheGreenLabel")] private Label _checkIfTheGreenLabel;
        [Q("StepTwoTitle")] private Label _stepTwoTitle;
        [Q("FromYourHomeLabel")] private Label _fromYourHomeLabel;
        [Q("SelectYourLaunchLabel")] private Label _selectYourLaunchLabel;
        [Q("EnterPasswordLabel")] private Label _enterPasswordLabel;
        [Q("VerifyLabel")] private Label _verifyLabel;
        [Q("PressThePowerLabel")] private Label _pressThePowerLabel;
        [Q("ALightAndTheScreenLabel")] private Label _aLightAndTheScreenLabel;
        [Q("ImagePowerLabel")] private Label _imagePowerLabel;
        [Q("ImageGreenLabel")] private Label _imageGreenLabel;
        [Q("StepThreeTitle")] private Label _stepThreeTitle;
        [Q("SelectMonitorFromListLabel")] private Label _selectMonitorFromListLabel;
        [Q("DontSeeItLabel")] private Label _dontSeeItLabel;
        [Q("ConnectionLabel")] private Label _connectionLabel;
        private PrefabLoaderFactory _prefabLoaderFactory;

        [Q("DevicesScrollView")] private ScrollView _devicesScrollView;

        [Q("NextButton")] private Button _nextButton;
        [Q("PreviousButton")] private Button _previousButton;
        [Q("RefreshButton")] private Button _refreshButton;
        private Sequence _loadingDotsSequence;
        
        [SerializeField] private Sprite _gc2Sprite;
        [SerializeField] private Sprite _gcQuadSprite;
        [SerializeField] private Sprite _gcHawkSprite;
        [SerializeField] private Sprite _gc3Sprite;
        [SerializeField] private Sprite _gc3sSprite;
        [SerializeField] private Sprite _lpiSprite;
        [SerializeField] private Sprite _launchProSprite;
        [SerializeField] private Sprite _falconSprite;
        [SerializeField] private Sprite _quadMaxSprite;

        [Q("Container")] private VisualElement _container;
        [Q("StepOne")] private VisualElement _panelStepOne;
        [Q("StepTwo")] private VisualElement _panelStepTwo;
        [Q("StepThree")] private VisualElement _panelStepThree;

        [Q("BarOneOutOfThree")] private VisualElement _barOneOutOfThree;
        [Q("BarTwoOutOfThree")] private VisualElement _barTwoOutOfThree;
        [Q("BarThreeOutOfThree")] private VisualElement _barThreeOutOfThree;

        [Q("LoadingGraphics")] private VisualElement _loadingGraphics;

        /// <summary>
        /// Toggles of the rows now in the list; DisplayList rebuilds it so TurnOffAllTogglesExcept
        /// can keep only one row selected.
        /// </summary>
        private List<Toggle> _toggleList = new List<Toggle>();

        [Q("ConnectionFailedIcon")] private VisualElement _connectionFailedIcon;
        [Q("Blocker")] private VisualElement _blocker;

        /// <summary>
        /// The four dots inside LoadingGraphics, looked up in Awake; AnimateLoadingDots highlights
        /// them one after another.
        /// </summary>
        private VisualElement[] _loadingDots;
        private IAddDeviceActions _addDeviceActions;
        private IAddDeviceSetupActionHandler _actionHandler;

        /// <summary>
        /// Seconds per step in both the loading-dot sequence and the pairing coroutine; with four
        /// steps, each cycle lasts 1.2 seconds.
        /// </summary>
        private const float AnimationDelay = 0.3f;
        readonly Color PairingFailedColor = new Color32(246, 60, 59, 255);

        readonly Color32 ActiveStepProgressBar = new Color32(54, 137, 191, 1);
        readonly Color32 InactiveStepProgressBar = new Color32(132, 166, 191, 1);
        
        readonly Color32 NormalLoadingDotColor = new Color32(77, 160, 214, 255);
        readonly Color32 HighlightedLoadingDotColor = new Color32(51, 134, 188, 255);

        private IMainMenuController _mainMenuController;
        private IUiManager _uiManager;

        //<summary>
        //This is the current step the user is on. Each step has a different angle of the monitor and instructions
        //</summary>
        private int _currentStep;
        /// <summary>
        /// Step three is also the last step: there Next turns into Pair and starts a connection
        /// instead of advancing.
        /// </summary>
        private const int PanelStepCount = 3;

        // Default password for device connection
        private const string PasswordKey = "RALLANIX";

        /// <summary>
        /// Appended in bold white rich text after the localized settings instruction on step two.
        /// </summary>
        private const string DeviceLabel =
            "GC3-XXXXXX";

        #endregion


        #region Unity Lifecycle

        /// <summary>
        /// Receives its services through the injection coordinator, which SetActionHandler hands
        /// this method to. It builds the presenter around a search model made from the connector,
        /// the slot manager and the right provider's slot, and passes this object as both view and
        /// error handler.
        /// </summary>
        private void Injection(UiManager uiManager, IMainMenuController mainMenuController, DeviceStateSource deviceStateSource)
        {
            _uiManager = uiManager;
            _mainMenuController = mainMenuController;
            _deviceStateSource = deviceStateSource;
            var provider = _deviceStateSource.GetSlotManager().RightProvider.Slot;
            var connector = _deviceStateSource.GetConnector().Connector;
            var slotManager = _deviceStateSource.GetSlotManager().SlotManager;
            _presenter = new DeviceSearchPresenter(new DeviceSearchModel(connector, slotManager, provider), this, this);
        }

        private void Awake()
        {
            base.Awake();
            // Adds a LanguageChange delegate wrapping OnLanguageChange to the language model's
            // NotifyLanguageChange event; AddTo ties the subscription to this component, so the
            // handler is removed when the component is destroyed.
            Observable.FromEvent<LanguageDataModel.LanguageChange>(
                    handler => new LanguageDataModel.LanguageChange(OnLanguageChange),
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += h,
                    h => ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            _loadingDots = new[]
            {
                _loadingGraphics.Q("loadingDot1"),
                _loadingGraphics.Q("loadingDot2"),
                _loadingGraphics.Q("loadingDot3"),
                _loadingGraphics.Q("loadingDot4")
            };
            // The blocker covers the popup only while pairing; SetEnableMouseInput shows it
            // whenever input is disabled.
            _blocker.SetDisplay(false);
        }

        #endregion

        #region IDeviceSearchView

        public void ShowRefreshing()
        {
            AnimateLoadingDots();
        }

        public void HideRefreshing()
        {
            StopLoadingDotsAnimation();
        }

        public void DisplayItems(List<DeviceItem> devices)
        {
            DisplayList(devices);
        }

        public void ShowConnecting()
        {
            StartConnectingAnimation();
        }

        /// <summary>
        /// Connected does not mean done: the subscription check decides whether the popup closes or
        /// reports failure.
        /// </summary>
        public async Task ShowConnectedAsync()
        {
            await CheckIfSubscriptionDeviceAsync();
        }

        public void ShowFailed()
        {
            FailedConnection(LanguageProcessor.GetString("PAIRING FAILED"));
        }
        #endregion

        #region IInternalErrorHandler

        public void StopShowingConnecting()
        {
          
        }

        public void OnException(Exception exception)
        {
            Zenlanix.Tools.Logger.LogError(exception, Zenlanix.Tools.Logger.LogPrefixEnum.None);
        }

        #endregion


        #region IAddDeviceSetupActionHandler

        /// <summary>
        /// Must run before the popup is used. It wires the three buttons and requests the services
        /// that create the presenter, and the popup then starts hidden at step one.
        /// </summary>
        public void SetActionHandler(IAddDeviceSetupActionHandler actionHandler, InjectionCoordinator injectionCoordinator, PrefabLoaderFactory prefabLoaderFactory, DeviceSelectorControllerFactory deviceSelectorControllerFactory)
        {
            _actionHandler = actionHandler;
            _prefabLoaderFactory = prefabLoaderFactory;
            _deviceSelectorControllerFactory = deviceSelectorControllerFactory;

            // AddTo ends these click subscriptions when this component is destroyed.
            _nextButton.OnClickAsObservable().Subscribe(_ => OnClickNext()).AddTo(this);
            _previousButton.OnClickAsObservable().Subscribe(_ => OnClickPrevious()).AddTo(this);
            _refreshButton.OnClickAsObservable().Subscribe(_ => OnClickRefresh()).AddTo(this);

            _injectionCoordinator = injectionCoordinator;
            _injectionCoordinator.Inject<UiManager, IMainMenuController, DeviceStateSource>(Injection);

            // Step one neither refreshes nor calls the presenter, so showing it here does not
            // depend on the presenter being built.
            SetInitialStep();
            HidePopup();
        }

        public void Setup(IAddDeviceActions addDeviceActions)
        {
            _addDeviceActions = addDeviceActions;
        }

        /// <summary>
        /// Always restarts at step one, whatever step the popup was closed on.
        /// </summary>
        public void ShowPopup()
        {
            _container.style.display = DisplayStyle.Flex;

            _currentStep = 1;
            UpdateStepAndProgressBar();
        }

        public void HidePopup()
        {
            _container.style.display = DisplayStyle.None;
        }

        /// <summary>
        /// Called by a row controller with its toggle state. Selecting a row makes it the connect
        /// target, enables Pair and unchecks every other row; deselecting clears the target and
        /// disables Pair.
        /// </summary>
        public void SetDeviceSelector(DeviceSelectorController deviceSelectorController, bool isSelected)
        {
            if (isSelected)
            {
                _deviceItemToConnectTo = deviceSelectorController.DeviceItem;
                _nextButton.SetEnabled(true);
                TurnOffAllTogglesExcept(deviceSelectorController.DeviceRowToggle);
            }
            else
            {
                _deviceItemToConnectTo = null;
                _nextButton.SetEnabled(false);
            }
        }

        private void TurnOffAllTogglesExcept(Toggle toggleToKeepOn)
        {
            for (int i = 0; i < _toggleList.Count; i++)
            {
                Toggle toggle = _toggleList[i];
                if (toggle != toggleToKeepOn)
                {
                    // SetValueWithoutNotify changes the other toggles without raising their change
                    // events.
                    toggle.SetValueWithoutNotify(false);
                }
            }
        }

        #endregion

        #region Button Click Callbacks

        /// <summary>
        /// Resets the step and hands control back to the add-device popup through the actions given
        /// to Setup, so Setup must have been called first.
        /// </summary>
        private void OnClickBack()
        {
            _currentStep = 1;
            HandleOnClickBack();
            HidePopup();
        }

        /// <summary>
        /// On steps one and two a click advances. On step three it connects to the selected device,
        /// or does nothing if no row is selected.
        /// </summary>
        private void OnClickNext()
        {
            if (_currentStep < PanelStepCount)
            {
                _currentStep++;
                UpdateStepAndProgressBar();
            }
            else
            {
                if (_deviceItemToConnectTo != null)
                {
                    _presenter.OnConnectToDeviceAsync(_deviceItemToConnectTo);
                    // Disabled once the connection starts so a second click cannot start another;
                    // SetEnableMouseInput or a new selection enables it again.
                    _nextButton.SetEnabled(false);
                }
            }
        }

        private void OnClickPrevious()
        {
            //if on step "one" clicking back should go to previous page
            if (_currentStep == 1)
            {
                OnClickBack();
            }
            else if (_currentStep > 1)
            {
                _currentStep--;
                UpdateStepAndProgressBar();
            }
        }

        private void OnClickRefresh()
        {
            RefreshList();
            // Cleared after the refresh so that any failure text left by FailedConnection
            // disappears.
            _connectionLabel.text = "";
        }

        /// <summary>
        /// Starts a new search through the presenter and resets the selection: it hides the failure
        /// icon, forgets the chosen device and disables Next until a row is picked again.
        /// </summary>
        private void RefreshList()
        {
            _presenter.OnRefreshButtonPressed();
            _connectionFailedIcon.SetDisplay(false);
            _nextButton.SetEnabled(false);
            _deviceItemToConnectTo = null;
        }

        #endregion

        /// <summary>
        /// Shows the loading graphics, which stay visible at step one because
        /// StopLoadingDotsAnimation only swaps them out when a dot sequence exists.
        /// </summary>
        private void SetInitialStep()
        {
            _currentStep = 1;

            _loadingGraphics.style.display = DisplayStyle.Flex;

            UpdateStepAndProgressBar();
        }

        /// <summary>
        /// When language changes update all texts
        /// </summary>
        private void OnLanguageChange(string language)
        {
            // All text comes from LanguageProcessor.GetString, so the language argument is not
            // read; UpdateStepAndProgressBar also calls this on every step change.
            _popupTitle.text = LanguageProcessor.GetString("ADD DEVICE");

            // UpdateStepVisibility sets this again afterwards and replaces it with Pair on step
            // three.
            _nextButton.text = LanguageProcessor.GetString("NEXT");
            _previousButton.text = LanguageProcessor.GetString("BACK");

            _turnMonitorLabel.text = LanguageProcessor.GetString("TURN YOUR MONITOR ON");
            _checkIfTheGreenLabel.text = LanguageProcessor.GetString("CHECK LIGHT");

            // The localized sentence is followed by rich text tags that show DeviceLabel in bold
            // white; the password line below is built the same way with PasswordKey.
            _fromYourHomeLabel.text = LanguageProcessor.GetString("FROM HOME GO SETTINGS") + " <B><Color=white>" +
                                      DeviceLabel + "</B>";
            _selectYourLaunchLabel.text = LanguageProcessor.GetString("SELECT YOUR LAUNCH MONITORS WIFI NETWORK");
            _enterPasswordLabel.text = LanguageProcessor.GetString("ENTER THE PASSWORD") + " <B><Color=white>" +
                                       PasswordKey + "</B>";
            _verifyLabel.text = LanguageProcessor.GetString("VERIFY PASSWORD") ?? "";
            _stepTwoTitle.text = LanguageProcessor.GetString("STEP 2 CONNECT TO DEVICE WIFI");

            _pressThePowerLabel.text = LanguageProcessor.GetString("PRESS BUTTON");
            _aLightAndTheScreenLabel.text = LanguageProcessor.GetString("LIGHT UP");
            _imagePowerLabel.text = LanguageProcessor.GetString("POWER BUTTON");
            _imageGreenLabel.text = LanguageProcessor.GetString("GREEN LIGHT");

            _stepThreeTitle.text = LanguageProcessor.GetString("STEP THREE TITLE");
            _selectMonitorFromListLabel.text = LanguageProcessor.GetString("SELECT MONITOR FROM LIST");
            _dontSeeItLabel.text = LanguageProcessor.GetString("DONT SEE IT");
            // Clears the connection message, so any step change also removes pairing or failure
            // text.
            _connectionLabel.text = string.Empty;

            _refreshButton.text = LanguageProcessor.GetString("REFRESH LIST");
        }

        private void HandleOnClickBack()
        {
            HidePopup();
            _addDeviceActions.ShowPopup();
        }

        /// <summary>
        /// Text must be refreshed before UpdateStepVisibility, which overwrites the Next button
        /// text that OnLanguageChange sets.
        /// </summary>
        private void UpdateStepAndProgressBar()
        {
            //To ensure that localized strings are up to date.
            OnLanguageChange(LanguageProcessor.CurrentLanguage);

            UpdateStepVisibility();
            UpdateProgressBarColor();   
        }

        private void UpdateStepVisibility()
        {
            _panelStepOne.style.display = (_currentStep == 1) ? DisplayStyle.Flex : DisplayStyle.None;
            _panelStepTwo.style.display = (_currentStep == 2) ? DisplayStyle.Flex : DisplayStyle.None;
            _panelStepThree.style.display = (_currentStep == 3) ? DisplayStyle.Flex : DisplayStyle.None;

            //example 1 / 3
            _progressLabel.text = $"{_currentStep} / {PanelStepCount}";
            _nextButton.text = (_currentStep > 2) ? LanguageProcessor.GetString("PAIR") : LanguageProcessor.GetString("NEXT"); // Update the button text
            // On step three, Next stays disabled until SetDeviceSelector reports a selected row.
            _nextButton.SetEnabled((_currentStep <= 2)); // show next button until step 3

            // Entering step three always starts a fresh search. Any other step stops the loading
            // dots and shows the list again.
            if (_currentStep == 3)
                RefreshList();
            else
                StopLoadingDotsAnimation();
        }

        /// <summary>
        /// The bars fill cumulatively: on step two, bars one and two get the active color and bar
        /// three gets the inactive one.
        /// </summary>
        private void UpdateProgressBarColor()
        {
            _barOneOutOfThree.SetBackgroundColor(_currentStep >= 1 ? ActiveStepProgressBar : InactiveStepProgressBar, 1f);
            _barTwoOutOfThree.SetBackgroundColor(_currentStep >= 2 ? ActiveStepProgressBar : InactiveStepProgressBar, 1);
            _barThreeOutOfThree.SetBackgroundColor(_currentStep >= 3 ? ActiveStepProgressBar : InactiveStepProgressBar, 1);
        }

        /// <summary>
        /// Hides the list behind the loading dots and builds a looping sequence of four callbacks,
        /// each followed by a 0.3 second pause.
        /// </summary>
        private void AnimateLoadingDots()
        {
            _loadingGraphics.style.display = DisplayStyle.Flex;
            _devicesScrollView.style.display = DisplayStyle.None;

            _loadingDotsSequence = DOTween.Sequence();

            for (int i = 0; i < _loadingDots.Length; i++)
            {
                // Copied into a local so each callback highlights its own dot and not the dot from
                // the loop's last pass.
                var dot = _loadingDots[i];
                // Each callback resets all four dots to the normal tint and then highlights one,
                // so exactly one dot stands out at a time.
                _loadingDotsSequence.AppendCallback(() =>
                    {
                        foreach (var loadingDot in _loadingDots)
                        {
                            loadingDot.style.unityBackgroundImageTintColor = new StyleColor(NormalLoadingDotColor);
                        }

                        dot.style.unityBackgroundImageTintColor = new StyleColor(HighlightedLoadingDotColor);
                    })
                    .AppendInterval(AnimationDelay);
            }

            // A loop count of -1 repeats the sequence until StopLoadingDotsAnimation kills it.
            _loadingDotsSequence.SetLoops(-1);
        }

        /// <summary>
        /// Does nothing if no sequence is running. Otherwise it kills the sequence, clears the
        /// reference and swaps the loading graphics for the device list.
        /// </summary>
        private void StopLoadingDotsAnimation()
        {
            if (_loadingDotsSequence != null)
            {
                _loadingDotsSequence.Kill();
                _loadingDotsSequence = null;
                _loadingGraphics.style.display = DisplayStyle.None;
                _devicesScrollView.style.display = DisplayStyle.Flex;
            }
        }

        /// <summary>
        /// Replaces the list contents. Old rows and their toggles are dropped, then each device
        /// gets a row built from the DeviceLayout prefab, with its type's sprite and this
        /// controller as the selection callback. An empty list leaves the view empty.
        /// </summary>
        private void DisplayList(List<DeviceItem> deviceItems)
        {
            _devicesScrollView.Clear();
            _toggleList.Clear();

            for (int i = 0; i < deviceItems.Count; i++)
            {
                var deviceItem = deviceItems[i];
                var packageVisualElement = _prefabLoaderFactory.CreateUIElement(PrefabConstants.GetFullPath("AddDeviceSetup/DeviceLayout"));
                // The row controller is created on the parent of the element that the prefab
                // loader returns.
                DeviceSelectorController deviceRowController = _deviceSelectorControllerFactory.Create(packageVisualElement.parent);
                var device = deviceItem.DeviceInfo.DeviceObject as Device;
                deviceRowController.SetDevice(deviceItem, FindDeviceItemSprite(device), this);
                
                _devicesScrollView.Add(deviceRowController.Container);
                _toggleList.Add(deviceRowController.DeviceRowToggle);
            }
        }

        /// <summary>
        /// Maps each known device type to its serialized sprite; any other type logs an error and
        /// the row gets a null sprite.
        /// </summary>
        Sprite FindDeviceItemSprite(Device device)
        {
            switch (device.DeviceType)
            {
                case DeviceInfo.DeviceTypes.GC2:
                    return _gc2Sprite;
                case DeviceInfo.DeviceTypes.GCQuad:
                    return _gcQuadSprite;
                case DeviceInfo.DeviceTypes.GCHawk:
                    return _gcHawkSprite;
                case DeviceInfo.DeviceTypes.GC3:
                    return _gc3Sprite;
                case DeviceInfo.DeviceTypes.LaunchPro:
                    return _launchProSprite;
                case DeviceInfo.DeviceTypes.Falcon:
                    return _falconSprite;
                case DeviceInfo.DeviceTypes.QuadMAX:
                    return _quadMaxSprite;
                case DeviceInfo.DeviceTypes.GC3S:
                    return _gc3sSprite;
                case DeviceInfo.DeviceTypes.LPi:
                    return _lpiSprite;
                default:
                    Debug.LogError($"Unhandled device: {device.DeviceType}");
                    return null;
            }
        }

        /// <summary>
        /// Reads the connected device's subscription info and accepts it only if the best current
        /// level is Basic, PRO or SwingCapture. Any other level disconnects the device and reports
        /// failure.
        /// </summary>
        private async Task CheckIfSubscriptionDeviceAsync()
        {
            var device = _deviceItemToConnectTo.DeviceInfo.DeviceObject as Device;
            SubscriptionInfo subscriptionInfo = await device.GetSubscriptionInfoAsync();
            SubscriptionInfo.SubscriptionLevel level = CalculateBestSubscriptionLevel(subscriptionInfo);
            if (level == SubscriptionInfo.SubscriptionLevel.Basic
                || level == SubscriptionInfo.SubscriptionLevel.PRO
                || level == SubscriptionInfo.SubscriptionLevel.SwingCapture)
            {
                SuccessfulConnection();
            }
            else
            {
                await ServiceLocator.Instance.DeviceConnectionHandler
                    .AttemptDeviceDisconnection(_deviceItemToConnectTo.DeviceInfo);
                FailedConnection(LanguageProcessor.GetString("THIS DEVICE HAS NO SUBSCRIPTION. CHOOSE ANOTHER DEVICE."));
            }
        }
        /// <summary>
        /// Starts from the main subscription's level and raises it to any trial level that has not
        /// yet expired and compares greater. For example, a Basic subscription with an unexpired
        /// trial whose level ranks above Basic yields the trial's level, while an expired trial is
        /// ignored.
        /// </summary>
        private SubscriptionInfo.SubscriptionLevel CalculateBestSubscriptionLevel(ISubscriptionDetailsProvider subscriptionDetailsProvider)
        {
            SubscriptionInfo.SubscriptionLevel subscriptionLevelToShow = subscriptionDetailsProvider.Subscription.SubscriptionLevel;
            foreach (var subscriptionTrial in subscriptionDetailsProvider.SubscriptionTrials)
            {
                SubscriptionInfo.SubscriptionLevel level = subscriptionTrial.SubscriptionLevel;
                // The expiry is compared against local time.
                if (DateTime.Now < subscriptionTrial.Expiration && level > subscriptionLevelToShow)
                    subscriptionLevelToShow = level;
            }

            return subscriptionLevelToShow;
        }
        /// <summary>
        /// Ends pairing: stops the pairing text, releases input, shows the main menu, hides the
        /// licensing page and this popup, and clears the status text.
        /// </summary>
        private void SuccessfulConnection()
        {
            StopConnectingAnimation();
            SetEnableMouseInput(shouldEnable: true);
            _mainMenuController.ShowMainMenu();
            _uiManager.HidePopup<LicensingPage>();
            HidePopup();
            _connectionLabel.text = string.Empty;
        }
        /// <summary>
        /// Stops the pairing text, releases input, shows the message in red with the failure icon,
        /// and starts a new search.
        /// </summary>
        private void FailedConnection(string deviceFailedString)
        {
            StopConnectingAnimation();
            SetEnableMouseInput(shouldEnable: true);

            _connectionLabel.style.color = PairingFailedColor;
            _connectionLabel.text = deviceFailedString;
            _connectionFailedIcon.SetDisplay(true);
            // Must come after SetEnableMouseInput, which enables Next; RefreshList disables it
            // again so Pair waits for a new selection.
            RefreshList();
        }

        /// <summary>
        /// Shows the white pairing label and blocks input while the connection runs.
        /// </summary>
        private void StartConnectingAnimation()
        {
            _connectionLabel.style.color = Color.white;
            _connectionLabel.text = LanguageProcessor.GetString("PAIRING");
            SetEnableMouseInput(shouldEnable: false);

            // Stopping first keeps a single coroutine running if this is called again; both calls
            // use the method name, which lets StopCoroutine find the running coroutine.
            StopCoroutine("ConnectingAnimation");
            StartCoroutine("ConnectingAnimation");
        }

        private void StopConnectingAnimation()
        {
            StopCoroutine("ConnectingAnimation");
        }

        /// <summary>
        /// Disabling shows the blocker and disables the three buttons and the list; enabling
        /// reverses all of it.
        /// </summary>
        private void SetEnableMouseInput(bool shouldEnable)
        {
            _blocker.SetDisplay(!shouldEnable);
            _previousButton.SetEnabled(shouldEnable);
            _nextButton.SetEnabled(shouldEnable);
            _refreshButton.SetEnabled(shouldEnable);
            _devicesScrollView.SetEnabled(shouldEnable);
        }

        /// <summary>
        /// Cycles one to four dots after the localized pairing text, 0.3 seconds each, until
        /// StopCoroutine ends it.
        /// </summary>
        private IEnumerator ConnectingAnimation()
        {
            while (true)
            {
                _connectionLabel.text = LanguageProcessor.GetString("PAIRING") + ".";
                yield return new WaitForSeconds(AnimationDelay);
                _connectionLabel.text = LanguageProcessor.GetString("PAIRING") + "..";
                yield return new WaitForSeconds(AnimationDelay);
                _connectionLabel.text = LanguageProcessor.GetString("PAIRING") + "...";
                yield return new WaitForSeconds(AnimationDelay);
                _connectionLabel.text = LanguageProcessor.GetString("PAIRING") + "....";
                yield return new WaitForSeconds(AnimationDelay);
            }
        }
    }
}
