/*
 * Checks that a connected device's registered subscriber matches the user who is logging in, and
 * on a match switches from the device connection popup to the main menu. SetupConnectionEvent
 * stores the login data and sets a persistent logged-in-with-device flag.
 * HandleDeviceConnectionAsync then reads the subscription of Tee or Tee5 devices.
 * VerifySubscriptionDeviceUser and CheckPlayer run on Unity's main thread to pick a registered
 * user and compare names. The flag and the stored data both have to be set before a device is
 * handled, otherwise verification only logs an error.
 */
using System.Linq;
using Zenlanix.Saving;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using Zenlanix.UiManagment.UiData;
using PRIBEVIO;
using PlayerPrefUtils;

namespace Zenlanix.UiManagment.Pages
{
    public class SearchDialogPage : BasePage
    {
        /// <summary>
        /// Login data from the non-settings setup path; stays null when setup only came from
        /// settings.
        /// </summary>
        DeviceConnectionUiData _uiData;

        /// <summary>
        /// Read from player prefs on every access; only a stored 1 counts as true, and a missing
        /// value counts as 0.
        /// </summary>
        bool _isLoggedInWithDevice => PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 0) == 1;
        public SearchDialogPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
            
        }

        /// <summary>
        /// When called from settings (the default), nothing is stored and the flag is left as it
        /// was, so later verification depends on earlier state.
        /// </summary>
        public void SetupConnectionEvent(bool isSettings = true, DeviceConnectionUiData data = null)
        {
            if (!isSettings)
            {
                _uiData = data;
                PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice, 1);
            }
            
            Logger.Log($"SearchDialogPage : SETUP CONNECTION : fromSettings = {isSettings}, uidata set? = {_uiData}--{_uiData?.LoginCallback?.Method.Name}");            
        }
        
        public async void HandleDeviceConnectionAsync (PRIBEVIODeviceInfo pribevioDeviceInfo)
        {
            Device device = (Device)pribevioDeviceInfo.DeviceObject;

            // Only Tee and Tee5 devices are checked. A null subscription or a level of None ends
            // the flow without a message, and other device types are only logged.
            if(pribevioDeviceInfo.PRIBEVIODeviceType == DeviceType.Tee || pribevioDeviceInfo.PRIBEVIODeviceType == DeviceType.Tee5)
            {
                SubscriptionInfo si = await device.GetSubscriptionInfoAsync();
                if (si != null && si.Subscription.SubscriptionLevel != SubscriptionInfo.SubscriptionLevel.None)
                {
                    VerifySubscriptionDeviceUser(si);                    
                }
            }
            else
            {
                Logger.Log($"SearchDialogPage is responding to a device with no subscription info {device}");
            }
        }
        
        public void VerifySubscriptionDeviceUser (SubscriptionInfo subscriptionInfo)
        {
            // Prefers the registration marked as primary subscriber and falls back to the first
            // one; if there is none, it logs an error and nothing else happens.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
                                                         {
                                                             if (_isLoggedInWithDevice && _uiData != null)
                                                             {
                                                                 Logger.Log("SearchDialogPage : RUNNING CONNECTION TASK...");
                                                                 var registeredUser = subscriptionInfo.Registrations.FirstOrDefault(x => x.IsPrimarySubscriber);
                                                                 if(registeredUser == null)
                                                                 {
                                                                     registeredUser = subscriptionInfo.Registrations.FirstOrDefault();
                                                                 }

                                                                 if (registeredUser != null)
                                                                 {
                                                                     CheckPlayer(registeredUser.Username);
                                                                 }
                                                                 else
                                                                 {
                                                                     Logger.LogError($"SearchDialogPage : NO REGISTERED USER FOUND");
                                                                 }
                                                             }
                                                             else
                                                             {
                                                                 Logger.LogError($"ERROR: SearchDialogPage : isLoggedInWithDevice=true? == {_isLoggedInWithDevice}... and UiData!=null? == {_uiData}...");
                                                             }
                                                         });
        }

        void CheckPlayer (string usernameFromDevice)
        {
            // Accepts the device username if it matches, ignoring case, either the name typed at
            // login or the stored player's FSXLiveUsername looked up by that username; the typed
            // name is checked first. Any other case shows a User Mismatch popup and leaves the
            // current page as it is.
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
                                                         {
                                                             var player = await _dataSystemFacade.FetchPlayerByUsernameAsync(usernameFromDevice);
                                                             string logInName = _uiData?.Username;
                                                             string existingName = player?.FSXLiveUsername;
                                                             if (string.Equals(logInName, usernameFromDevice, System.StringComparison.OrdinalIgnoreCase))
                                                             {
                                                                 InvokeLogin(_uiData.Username);
                                                             }
                                                             else if(string.Equals(existingName, usernameFromDevice, System.StringComparison.OrdinalIgnoreCase))
                                                             {
                                                                 InvokeLogin(existingName);                                                                 
                                                             }
                                                             else
                                                             {
                                                                 _uiManager
                                                                             .CreatePage<InformationPopup>()
                                                                             .SetMessageData("User Mismatch", $"The registered user '{usernameFromDevice}' does not match the input username '{logInName}'");
                                                                 Logger.LogError($"SearchDialogPage : {usernameFromDevice} does not match log in = {logInName} or existing = {existingName}");
                                                             }
                                                         });
        }

        void InvokeLogin (string user)
        {
            // Hides the device connection popup, then shows the main menu popup.
            _uiManager.HidePopup<PLMDeviceConnectionPage>();
            _uiManager.ShowPopup<MainMenuPage>();
        }
    }
}
