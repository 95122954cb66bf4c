/*
 * Tracks the most recently connected device and reacts to subscription changes for it, and can
 * show a warning whose close button disconnects that device. HandleOnDeviceConnected stores the
 * device info, object and type. HandleOnSubscriptionChanged does nothing until a device object is
 * stored; after that it runs on the Unity main thread, records the level for logged-in clam
 * devices and sets ZaldabexBuild from the device model variant. ShowToDisconnect fills the header
 * and message from GetMessageStrings and shows the popup, and Hide disconnects the stored device
 * before hiding.
 */
using System;
using PRIBEVIO;
using Zenlanix.EventSystem;
using Zenlanix.PLM.Features;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Saving;
using Zenlanix.Tools;
using TMPro;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    /// <summary>
    /// Shown to let the user know a connected device does not have the right subscription level
    /// </summary>
    public class PLMConnectionInfoPopup : BasePage
    {
        /// <summary>
        /// Selects the header and message pair that GetMessageStrings returns; NoneSubscription
        /// also makes ShowToDisconnect raise the upgrade event.
        /// </summary>
        private enum ConnectionMessage
        {
            NoneSubscription,
            LicenseNeeded,
            SubscriptionNeeded,
            GoldExclusive,
        }
        
        /// <summary>
        /// Compared against the lowercased model variant, so it must stay lowercase for a match to
        /// be possible.
        /// </summary>
        private const string LaunchproDeviceName = "launchpro";

        /// <summary>
        /// Last level accepted from a logged-in clam device; a None change never overwrites it.
        /// </summary>
        private SubscriptionInfo.SubscriptionLevel _previousSubscription = SubscriptionInfo.SubscriptionLevel.None;
        
        private TMP_Text _headerText;
        
        private TMP_Text _messageText;
        
        private Button _buttonDisconnect;

        /// <summary>
        /// Device info from the latest connection event; Hide uses it to request disconnection and
        /// then replaces it.
        /// </summary>
        private PRIBEVIODeviceInfo _deviceInfo;
        
        /// <summary>
        /// Set only when the connection event carries a Device and cleared by ShowToDisconnect;
        /// while it is null, subscription changes are ignored.
        /// </summary>
        private Device _deviceObj;

        private DeviceType _deviceType;

        private SettingsDataModel _settingsDataModel;
        
        public PLMConnectionInfoPopup(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        #region Page Methods

        public override void Initialize()
        {
            base.Initialize();

            // The as cast leaves the field null if the model stored under this key is not a
            // SettingsDataModel.
            _settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel("4a8bebcb-535a-4e04-a8e9-33dbdee411e2") as SettingsDataModel;
            _headerText = page.GetComponent<PLMConnectionInfoPopupComponent>().headerText;
            _messageText = page.GetComponent<PLMConnectionInfoPopupComponent>().messageText;
            _buttonDisconnect = page.GetComponent<PLMConnectionInfoPopupComponent>().buttonDisconnect;
            // Closing goes through Hide, so the close button also disconnects the stored device.
            _buttonDisconnect.onClick.AddListener(() => { Hide(); });
            // Connection events fill the device fields that the subscription handler depends on,
            // so a subscription change that arrives before any connection is dropped.
            CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += HandleOnSubscriptionChanged;
        }

        private void HandleOnDeviceConnected(PRIBEVIODeviceInfo obj)
        {
            _deviceInfo = obj;
            // If DeviceObject is not a Device, the previous _deviceObj is kept, while _deviceInfo
            // and _deviceType are still replaced.
            if (obj.DeviceObject is Device device)
            {
                _deviceObj = device;
            }

            _deviceType = obj.PRIBEVIODeviceType;
        }

        private void HandleOnSubscriptionChanged(SubscriptionInfo.SubscriptionLevel sub)
        {
            if (_deviceObj == null)
            {
                //
                // Intialize will have happend before, so we just wait for correct state
                // 
                return;
            }
            
            // The work is queued to the Unity main thread through the dispatcher and runs later,
            // not inside the event call.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                // A missing pref reads as 0, so the level is recorded only when the pref is
                // explicitly 1.
                if (PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 0) == 1)
                {
                    if (_deviceType == DeviceType.DEVICE_CLAM)
                    {
                        switch (sub)
                        {
                            case SubscriptionInfo.SubscriptionLevel.Basic:
                            case SubscriptionInfo.SubscriptionLevel.Silver:
                            case SubscriptionInfo.SubscriptionLevel.Gold:
                                // For example, a Silver change on a logged-in clam device stores
                                // Silver, and a later None change leaves Silver in place.
                                _previousSubscription = sub;
                                break;
                            case SubscriptionInfo.SubscriptionLevel.None:
                                // Don't handle
                                break;
                            default:
                                Logger.LogError($"A subscription level of {sub} is not handled", Logger.LogPrefixEnum.PLMServices);
                                break;
                        }
                    }
                }

                // Runs whatever the login state or device type. A variant of "LaunchPro"
                // lowercases to the constant and sets the flag true; any other variant sets it
                // false.
                if (_deviceObj.Info.ModelVariant.ToLower() == LaunchproDeviceName)
                {
                    _settingsDataModel.ZaldabexBuild = true;
                }

                else
                {
                    _settingsDataModel.ZaldabexBuild = false;
                }
            });
        }

        #endregion Page Methods
        
        /// <summary>
        /// Clearing _deviceObj first turns later subscription changes into no-ops until another
        /// Device connects.
        /// </summary>
        private void ShowToDisconnect(ConnectionMessage connect, string sub="")
        {
            _deviceObj = null;
            //
            // Customize the message and pop the menu
            // 
            var (header, message) = GetMessageStrings(connect, sub);
            _headerText.text = header;
            _messageText.text = message;
            Show();
            
            // The upgrade event fires with the feature type first and then with no argument, in
            // both cases after the popup is shown.
            if (connect == ConnectionMessage.NoneSubscription)
            {
                EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().InvokeObject(FeatureType.UsingNoneSubscription);
                EventManager.Instance.GetEvent<OnLinkSubscriptionUpgradeEvent>().Invoke();
            }
        }

        /// <summary>
        /// Only SubscriptionNeeded uses subscription; with "Gold" the message reads "In order to
        /// use your Gold Subscription Device...". The default branch covers values cast from
        /// outside the enum.
        /// </summary>
        private (string header, string message) GetMessageStrings(ConnectionMessage connect, string subscription="")
        {
            switch (connect)
            {
                case ConnectionMessage.NoneSubscription:
                    return ("Need Subscription", "This device has No Subscription. Please upgrade your device to access FSX Pro.");
                case ConnectionMessage.LicenseNeeded:
                    return ("License Needed", "In order to connect with 'Unlocked' devices, you need an Activated and Validated License key. Sign out to log in with your FSX 2020 License.");
                case ConnectionMessage.SubscriptionNeeded:
                    return ("Log In With Device", "In order to use your "+subscription+" Subscription Device, please sign out, use the Subscription Login, and connect with this device.");
                
                case ConnectionMessage.GoldExclusive:
                    return ("Gold Subscription Needed", "This version of FSX Pro does not support connection with Basic or Silver devices. Look for FSX Pro v1.5.3 for full Launch Pro Subscription support.");             
                default:
                    return ("Error", "Something went wrong...");
            }
        }
        
        public override void Hide()
        {
            //
            // Always disconnect when the user closes a warning
            // 
            if (_deviceInfo.DeviceObject != null)
            {
                // The info is replaced after the disconnection request, so the popup no longer
                // holds the disconnected device's info.
                ServiceLocator.Instance.DeviceConnectionHandler.AttemptDeviceDisconnection(_deviceInfo);
                _deviceInfo = new PRIBEVIODeviceInfo();
            }
            // base.Hide runs whether or not a disconnection was requested.
            base.Hide();
        }
    }
}
