/*
 * Presents one device slot by turning the view model's connection-state events and subscription
 * changes into calls on the slot view. OnViewStart subscribes both handlers and replays the
 * model's current DeviceSlotArgs, so the view matches the present state at once; OnViewDestroy
 * removes the same handlers and must pair with it. A click on the action button is routed by the
 * current connection state. SetDescription maps a description's device model, link type and
 * handedness onto view calls. SlotViewStateArgs is the event payload carrying state, description,
 * slot type and auto-connect flag.
 */
using System;
using PRIBEVIO;
using Zenlanix.UiManagment;
using SDK = Zenlanix.SDK;
using Zenlanix.EventSystem;

namespace DeviceConnections
{
    // Purpose: This class should handle the logic and type checking for all PRIBEVIO.ConnectionType and PRIBEVIO.DeviceType types.
    public class SlotViewPresenter
    {

        #region Construct
        /// <summary>
        /// Keeps the view and model for the presenter's whole life; neither is checked for null
        /// here, so both must be set before OnViewStart runs.
        /// </summary>
        public SlotViewPresenter(ISlotView view, ISlotViewModel model)
        {
            _view = view;
            _model = model;
        }
        #endregion

        #region Public Methods
        #region Lifecycle Events
        public void OnViewStart()
        {
            _model.DeviceStateChange += OnDeviceState;
            var subscriptionManager = ServiceLocator.Instance.SubscriptionManager;
            subscriptionManager.OnSubscriptionChanged += OnSubscriptionChange;
            // Calls the handler directly with the model's current args, so a view that starts
            // after the last state change still shows that state.
            OnDeviceState(this, _model.DeviceSlotArgs);
        }

        public void OnViewDestroy()
        {
            // Removes exactly the handlers added in OnViewStart; without this the model and the
            // subscription manager would keep calling into this presenter after its view is gone.
            _model.DeviceStateChange -= OnDeviceState;
            var subscriptionManager = ServiceLocator.Instance.SubscriptionManager;
            subscriptionManager.OnSubscriptionChanged -= OnSubscriptionChange;
        }
        #endregion

        public void OnThisIsMyDeviceEnabled(bool isEnabled)
        {
            _model.EnableThisIsMyDevice(isEnabled);
        }

        /// <summary>
        /// Being async void, nothing awaits this method, so every exception, including the one
        /// thrown for a click while connecting and any thrown by the awaited disconnect, is caught
        /// and logged below instead of escaping.
        /// </summary>
        public async void OnActionClickedAsync()
        {
            try
            {
                switch (_model.GetConnectionState())
                {
                    case DeviceConnectionState.CONNECTING:
                        throw new Exception("can't click while connecting!");
                    case DeviceConnectionState.FAILED:
                        // After a failure the click only reopens search, without the auto-connect
                        // event that the disconnected case sends first.
                        _view.ShowSearch();
                        break;
                    case DeviceConnectionState.DISCONNECTED:
                        Zenlanix.EventSystem.EventManager.Instance.Invoke<OnDisableAutoConnect>();
                        _view.ShowSearch();
                        break;
                    case DeviceConnectionState.CONNECTED:
                        // The view flag and the stored pref change only after the disconnect
                        // completes; if it throws, the catch logs it and both are left as they
                        // were.
                        await _model.DisconnectDeviceAsync();
                        _view.SetThisIsMyDevice(false);
                        PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, -1);
                        break;
                    case DeviceConnectionState.DISCONNECTING:
                        // do nothing
                        break;
                    default:
                        // Reached only by an enum value none of the cases above names; the
                        // exception is logged by the catch below, not rethrown.
                        throw new Exception($"Unsupported connection state: {_model.GetConnectionState()}");
                }
           }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
        }

        public void OnSetShowHandedness(bool isShown)
        {
            // Stored on the model first because HandleHandednessViews reads the flag from there,
            // then handedness is redrawn for the slot type in the model's current args.
            _model.ShowHandedness = isShown;
            HandleHandednessViews(_model.DeviceSlotArgs.SlotType);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// FAILED shows the failure and re-arms search only when no auto-connect is under way, but
        /// in every case sets the action button to its next text. DISCONNECTED branches on whether
        /// this is the model's first state notification and on IsAutoConnecting, so an
        /// auto-connecting slot still shows the connecting layout and device details.
        /// </summary>
        private void OnDeviceState(object sender, SlotViewStateArgs args)
        {
            switch (args.ConnectionState)
            {
                case DeviceConnectionState.CONNECTING:
                    _view.SetSearchEnabled(false);
                    break;
                case DeviceConnectionState.FAILED:
                    if (!args.IsAutoConnecting)
                    {
                        _view.ShowFailed();
                        _view.SetActionButtonAsSearch();
                        _view.SetSearchEnabled(true);
                    }
                    _view.SetActionButtonToNextText(true);
                    break;
                case DeviceConnectionState.DISCONNECTED:
                    if (_model.IsFirstStateChange()) // on first state notification
                    {
                        if (args.IsAutoConnecting) // Auto Connecting TRUE
                        {
                            _view.ShowConnecting();
                            // SetDescription throws for an unlisted connection type or handedness,
                            // and that exception is not caught in this handler, so the calls after
                            // it would not run.
                            SetDescription(args);
                            _view.SetSearchEnabled(false);
                            _view.SetActionButtonAsSearch();
                        }
                        else // Auto Connecting FALSE
                        {
                            _view.ShowDisconnected();
                            _view.SetActionButtonAsSearch();
                            _view.ShowNoDevice();
                            _view.SetSearchEnabled(true);
                        }
                    }
                    else // on all other state notifications (if connected slot has disconnected)
                    {
                        // args.Description is read without a null check, so any disconnect
                        // notification after the first must carry a description.
                        Zenlanix.Tools.Logger.Log($"Slot Presenter - IsNotFirstStateChange - thisIsMyDevice ={args.Description.ThisIsMyDevice}");

                        if (args.IsAutoConnecting) // Auto Connecting TRUE
                        {
                            _view.ShowConnecting();
                            SetDescription(args);
                            // Unlike the first notification, which keeps search disabled while
                            // auto-connecting, a later disconnect followed by auto-connect leaves
                            // search enabled.
                            _view.SetSearchEnabled(true);
                        }
                        else  // Auto Connecting FALSE
                        {
                            _view.ShowDisconnected();
                            _view.SetActionButtonAsSearch();
                            _view.SetSearchEnabled(true);
                        }
                    }
                    _view.SetActionButtonToNextText(false);
                    break;
                case DeviceConnectionState.CONNECTED:
                    _view.ShowConnected();
                    SetDescription(args);
                    _view.SetActionButtonAsDisconnect();
                    _view.SetActionButtonToNextText(true);
                    break;
                case DeviceConnectionState.DISCONNECTING:
                    _view.ShowDisconnecting();
                    _view.SetActionButtonToNextText(false);
                    break;
                // Unknown states change nothing on the view but are still logged below.
                default:
                    break;
            }
            Zenlanix.Tools.Logger.Log("StateChanged " + args.ConnectionState.ToString());
        }

        private void OnSubscriptionChange(SubscriptionInfo.SubscriptionLevel subscriptionInfo)
        {
            _view.ShowSubscription(subscriptionInfo);
        }

        /// <summary>
        /// Picks one model panel, then one link-type icon, then the handedness view, and finally
        /// calls ShowDescription before RevealDescription.
        /// </summary>
        private void SetDescription(SlotViewStateArgs args)
        {
            switch (args.Description.DeviceModel)
            {
                case SDK.SDKDataModel.DeviceType.GC2:
                    if (args.Description.HMTConnected)
                    {
                        _view.ShowGC2WithHmt();
                    }
                    else
                    {
                        _view.ShowGC2NoHmt();
                    }
                    break;
                case SDK.SDKDataModel.DeviceType.GCQuad:
                    _view.ShowGCQ();
                    break;
                case SDK.SDKDataModel.DeviceType.QuadMax:
                    _view.ShowQuadMax();
                    break;
                case SDK.SDKDataModel.DeviceType.GCHawk:
                    _view.ShowGCH();
                    break;
                case SDK.SDKDataModel.DeviceType.Falcon:
                    _view.ShowFalcon();
                    break;
                // Two device models share one check: a ModelVariant equal to LaunchProText after
                // lower-casing gets its own panel, so a variant differing only in letter case
                // still matches, while any other variant, an empty one included, gets the default
                // panel.
                case SDK.SDKDataModel.DeviceType.GC3:
                case SDK.SDKDataModel.DeviceType.LaunchPro:
                    if(args.Description.ModelVariant.ToLower() == LaunchProText)
                    {
                        _view.ShowLaunchPro();
                    }
                    else
                    {
                        _view.ShowGC3();
                    }
                    break;
                case SDK.SDKDataModel.DeviceType.GC3S:
                    _view.ShowGC3S();
                    break;
                case SDK.SDKDataModel.DeviceType.LPi:
                    _view.ShowLPi();
                    break;
                // Any model without its own case falls back to the same panel as the non-matching
                // variant above instead of raising an error.
                default:
                    _view.ShowGC3();
                    break;
            }

            switch (args.Description.ConnectionType)
            {
                case ConnectionType.USB:
                    _view.ShowUSB();
                    break;
                case ConnectionType.Ethernet:
                    _view.ShowEthernet();
                    break;
                // Hotspot and Wifi share one icon; an unlisted type throws, which also skips the
                // handedness and description steps that follow.
                case ConnectionType.Hotspot:
                case ConnectionType.Wifi:
                    _view.ShowWifi();
                    break;
                case ConnectionType.BLUETOOTH:
                    _view.ShowBluetooth();
                    break;
                default: 
                    throw new Exception($"Unsupported connection type: {args.Description.ConnectionType}");
            }

            HandleHandednessViews(args.Description.SlotType);

            _view.ShowDescription(args.Description);
            _view.RevealDescription();
        }

        /// <summary>
        /// Throws for a slot type other than Left, Right or Dual only while ShowHandedness is true;
        /// with it false, any slot type just hides the handedness views.
        /// </summary>
        private void HandleHandednessViews(SDK.SDKDataModel.ConnectionType slotType)
        {
            if (_model.ShowHandedness)
            {
                switch (slotType)
                {
                    case SDK.SDKDataModel.ConnectionType.Left:
                        _view.ShowLeft();
                        break;
                    case SDK.SDKDataModel.ConnectionType.Right:
                        _view.ShowRight();
                        break;
                    case SDK.SDKDataModel.ConnectionType.Dual:
                        _view.ShowDual();
                        break;
                    default:
                        throw new Exception($"Unsupported handedness: {slotType}");
                }
            }
            else
            {
                _view.HideHandedness();
            }
        }
        #endregion

        #region Variables
        private readonly ISlotView _view;
        private readonly ISlotViewModel _model;

        /// <summary>
        /// Compared against the lower-cased ModelVariant, so it has to stay lower-case itself or
        /// the match can never succeed.
        /// </summary>
        private const string LaunchProText = "launchpro";
        #endregion
    }

    /// <summary>
    /// SlotType here is kept apart from Description.SlotType: OnSetShowHandedness reads this one,
    /// while SetDescription reads the description's.
    /// </summary>
    public class SlotViewStateArgs
    {
        public DeviceConnectionState ConnectionState;
        public SlotDescription Description;
        public SDK.SDKDataModel.ConnectionType SlotType;
        public bool IsAutoConnecting;

        public SlotViewStateArgs(DeviceConnectionState connectionState, SlotDescription description, SDK.SDKDataModel.ConnectionType slotType, bool isAutoConnecting)
        {
            ConnectionState = connectionState;
            Description = description;
            SlotType = slotType;
            IsAutoConnecting = isAutoConnecting;
        }
    }
}
