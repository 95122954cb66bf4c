/*
 * Tracks the user's subscription level and recomputes it whenever a device connects or
 * disconnects. On connect, a GC3 or PLM device not logged in by license key gets the highest of
 * three candidates: the cloud lookup, the device's own subscription info and, with several live
 * connections, the current level. Any other device gets Enhanced. Each change through
 * SetSubscriptionLevel is stored at once and announced later on the Unity main thread. Feature
 * checks combine that level with FeatureLockingController's table, and level comparisons rely on
 * the numeric order of SubscriptionLevel.
 */
using Zenlanix.PLM.Features;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Tools;
using PRIBEVIO;
using System;
using System.Threading.Tasks;
using Zenlanix.EventSystem;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Networking.Data;
using AOT;
using SytaTra.Models;
using Newtonsoft.Json;

namespace Zenlanix.PLM.Subscription
{
    public class PLMSubscriptionManager : ISubscriptionManager
    {
        public event Action<SubscriptionInfo.SubscriptionLevel> OnSubscriptionChanged;
        
        private IDeviceConnectionHandler _deviceConnectionHandler;
        
        private SubscriptionInfo.SubscriptionLevel _userSubscriptionLevel;
        private string _subscriptionUsername;

        private const int TimeoutMilliseconds = 5000;

        /// <summary>
        /// True while the last device used to set the level was a GC3 or PLM. IsDeviceRestricted
        /// reads this flag, and a disconnect restores it from player prefs.
        /// </summary>
        private bool _isGC3OrPLM;
        /// <summary>
        /// When set, connect events skip the device and cloud lookups and grant Enhanced.
        /// </summary>
        private bool _isLoggedInWithLicenseKey = false;

        public PLMSubscriptionManager(SDKFacade sdkFacade)
        {
            sdkFacade.OnDeviceConnected += OnDeviceConnectedAsync;
            sdkFacade.OnDeviceDisconnected += OnDeviceDisconnected;
            // The connection handler is fetched once here, so ServiceLocator must already hold it
            // when this manager is built.
            _deviceConnectionHandler = ServiceLocator.Instance.DeviceConnectionHandler;

        }

        public SubscriptionInfo.SubscriptionLevel GetSubscriptionLevel()
        {
            return _userSubscriptionLevel;
        }

        public string GetSubscriptionUsername()
        {
            return _subscriptionUsername;
        }
        
        public void SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel level)
        {
            _userSubscriptionLevel = level;
            // The queued action reads the field when it runs, not the argument, so two quick calls
            // both announce whichever level was set last.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                OnSubscriptionChanged?.Invoke(_userSubscriptionLevel);    
            });
        }

        public void SetBasic()
        {
            _userSubscriptionLevel = SubscriptionInfo.SubscriptionLevel.Basic;
        }
        
        public void SetSilver()
        {
            _userSubscriptionLevel = SubscriptionInfo.SubscriptionLevel.Silver;
        }

        public void SetGold()
        {
            _userSubscriptionLevel = SubscriptionInfo.SubscriptionLevel.Gold;
        }

        public void SetUnlocked()
        {
            _userSubscriptionLevel = SubscriptionInfo.SubscriptionLevel.Enhanced;
        }

        public bool IsBasic()
        {
            return _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Basic;
        }
        
        public bool IsSilver()
        {
            return _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Silver;
        }

        public bool IsSilverOrBetter()
        {
            return (int)_userSubscriptionLevel >= (int)SubscriptionInfo.SubscriptionLevel.Silver;
        }

        public bool IsGold()
        {
            return _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Gold;
        }

        public bool IsGoldOrBetter()
        {
            return (int)_userSubscriptionLevel >= (int)SubscriptionInfo.SubscriptionLevel.Gold;
        }

        public bool IsUnlimited()
        {
            return _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Enhanced;
        }

        public bool IsBasicSilverOrGold()
        {
            return _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Basic ||
                   _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Silver ||
                   _userSubscriptionLevel == SubscriptionInfo.SubscriptionLevel.Gold;
        }

        /// <summary>
        /// Returns true only when the feature's table entry is device-restricted and the last
        /// connected device was a GC3 or PLM. Features not in the table are never restricted.
        /// </summary>
        public bool IsDeviceRestricted(FeatureType feature)
        {
            if (!ServiceLocator.Instance.FeatureLockingController.GetFeatureDeviceRestriction(feature))
                return false;
            
            return _isGC3OrPLM;
        }
        public bool ShouldLock(SubscriptionInfo.SubscriptionLevel level)
        {
            return (int)_userSubscriptionLevel < (int)level;
        }

        /// <summary>
        /// Starts from the base subscription and raises it to any trial that has not expired by
        /// local time and whose level has a larger enum value. For example, a Silver base with a
        /// Gold trial expiring tomorrow gives Gold if Gold ranks higher, and falls back to Silver
        /// once the trial expires. A null provider, such as a failed device query, yields Unknown.
        /// </summary>
        public SubscriptionInfo.SubscriptionLevel CalculateBestSubscriptionLevel(ISubscriptionDetailsProvider subscriptionDetailsProvider)
        {
            if (subscriptionDetailsProvider != null)
            {
                SubscriptionInfo.SubscriptionLevel level = subscriptionDetailsProvider.Subscription.SubscriptionLevel;

                foreach (var trial in subscriptionDetailsProvider.SubscriptionTrials)
                {
                    SubscriptionInfo.SubscriptionLevel trialLevel = trial.SubscriptionLevel;
                    if (DateTime.Now < trial.Expiration && (int)trialLevel > (int)level)
                        level = trialLevel;
                }

                return level;
            }
            return SubscriptionInfo.SubscriptionLevel.Unknown;
        }

        public bool FeatureLocked(FeatureType feature)
        {
            return GetSubscriptionLevel() < ServiceLocator.Instance.FeatureLockingController.GetFeatureUnlock(feature);

        }

        public SubscriptionInfo.SubscriptionLevel FeatureLockedData(FeatureType feature)
        {
            return ServiceLocator.Instance.FeatureLockingController.GetFeatureUnlock(feature);
        }

        public void SetIsLoggedInWithLicenseKey(bool b)
        {
            _isLoggedInWithLicenseKey = b;
        }

        /// <summary>
        /// Any failure is swallowed and returns null, so callers must handle null. This includes a
        /// null reply, which is turned into an exception so it is logged the same way.
        /// </summary>
        public async Task<SubscriptionInfo> GetDeviceSubscriptionInfoAsync(Device device)
        {
            try
            {
                var subscriptionInfoTask = device.GetSubscriptionInfoAsync();

                var subscriptionInfo = await subscriptionInfoTask;

                if (subscriptionInfo == null)
                {
                    throw new NullReferenceException("Subscription Info queried from device came back null!");
                }

                return subscriptionInfo;
            }
            catch (Exception e)
            {
                Logger.Log($"Exception in Subscription Manager: {e}");
                return null;
            }
        }

        /// <summary>
        /// Runs as an async void event handler, so the SDK does not wait for it, and the level is
        /// set only after both device queries finish.
        /// </summary>
        private async void OnDeviceConnectedAsync(PRIBEVIODeviceInfo deviceInfo)
        {
            object deviceObject = deviceInfo.DeviceObject;
            SubscriptionInfo.SubscriptionLevel finalSubscriptionLevel;
            
            // Only GC3 or PLM devices without a license-key login have their subscription looked
            // up; every other case is granted Enhanced.
            if (deviceObject is Device device && SDKFacade.IsGC3OrPLM(device.Name) && !_isLoggedInWithLicenseKey)
            {
                _isGC3OrPLM = true;

                finalSubscriptionLevel =
                    await FindHighestSubscriptionLevelAsync(device, checkLiveSubscriptions: true);

                // The device is queried a second time here only to read the username of its first
                // registration. A null reply or no registrations leaves the previous username in
                // place.
                SubscriptionInfo deviceSubInfo = await GetDeviceSubscriptionInfoAsync(device);
            
                if ((deviceSubInfo != null) && (deviceSubInfo.Registrations.Count > 0))
                {
                    _subscriptionUsername = deviceSubInfo.Registrations[0].Username;
                }
            }
            else
            {
                finalSubscriptionLevel = SubscriptionInfo.SubscriptionLevel.Enhanced;
                _isGC3OrPLM = false;
            }

            PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefsKeys.DeviceSubscriptionLevel, (int)finalSubscriptionLevel);

            SetSubscriptionLevel(finalSubscriptionLevel);
        }

        private void OnDeviceDisconnected(object sender, EventArgs deviceArgs)
        {
            // Work is queued to the main thread. The flag is first reset from the stored
            // IsLoggedInWithDevice pref, then set to true if a GC3 or PLM device is still
            // connected.
            UnityMainThreadDispatcher.Instance().Enqueue(async () =>
            {
                _isGC3OrPLM = PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.IsLoggedInWithDevice) == 1;
                
                int deviceConnectionCount = _deviceConnectionHandler.GetLiveConnectionTypes().Count;
                // With no live connection left, the level and username stay as they were.
                if (deviceConnectionCount > 0)
                {
                    if (_deviceConnectionHandler.GetConnectedDevice().DeviceObject is Device disconnectDevice && SDKFacade.IsGC3OrPLM(disconnectDevice.Name))
                    {
                        _isGC3OrPLM = true;
                        // Passing false leaves the current level out of the candidates, so a level
                        // raised by the departed device is not carried over.
                        SetSubscriptionLevel(await FindHighestSubscriptionLevelAsync(disconnectDevice, checkLiveSubscriptions: false));
                    }
                    else
                    {
                        SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel.Enhanced);
                    }
                }
            });
        }

        /// <summary>
        /// Asks the network manager for the device's cloud subscription using the ID and key from
        /// the device key exchange. It then decrypts the Base64 DeviceSubscription payload with
        /// AES-256, using the session key and the returned SessionID, parses the UTF-8 text and
        /// picks the best level with trials applied.
        /// </summary>
        private async Task<SubscriptionInfo.SubscriptionLevel> GetCloudSubscriptionLevelAsync(Device device)
        {
            string deviceId = device.DeviceKeyExchange.DeviceID;
            string deviceKey = device.DeviceKeyExchange.DeviceKey;
            byte[] sessionKey = device.DeviceKeyExchange.SessionKey;
            
            // Guid.Parse runs outside the try, so an ID that is not a GUID throws to the caller,
            // where FindHighestSubscriptionLevelAsync catches and logs it.
            var deviceCredentials = new SytaTra.Models.Subscription.GetSubscriptionDataParams
            {
                DeviceID = Guid.Parse(deviceId),
                DeviceKey = deviceKey
            };
            
            try
            {
                var cloudSubInfo = await ServiceLocator.Instance.NetworkManager.GetSubscriptionDataAsync(deviceCredentials);

                // The SessionID GUID is written as hex digits with its dashes removed, then
                // converted to bytes for the decryptor.
                byte[] sessionIdBytes = LicenseAPI.hexToBinary(cloudSubInfo.SessionID.ToString().Replace("-", ""));

                byte[] encryptedBytes = Convert.FromBase64String(cloudSubInfo.DeviceSubscription);

                KeyExchangeAndAesWrapper.Aes256Decryptor decryptor =
                    new KeyExchangeAndAesWrapper.Aes256Decryptor(sessionKey, sessionIdBytes);

                byte[] decryptedBytes = decryptor.Decrypt(encryptedBytes);

                CloudSubscriptionInfo info = new CloudSubscriptionInfo(System.Text.Encoding.UTF8.GetString(decryptedBytes));

                return CalculateBestSubscriptionLevel(info);
            }
            catch (Exception e)
            {
              // Any network, decode or decryption failure is logged and reported as Unknown.
              Logger.LogError($"Attempting to get cloud subscription resulted in an error: {e}");
              return SubscriptionInfo.SubscriptionLevel.Unknown;
            }
        }
        
        /// <summary>
        /// Collects candidate levels and returns the largest by enum value. The cloud level is
        /// included only when the internet check succeeds, even if the lookup then fails and leaves
        /// Unknown. The device's own level is always added, so the list is never empty. The current
        /// level joins only when live subscriptions are checked and more than one connection is
        /// live.
        /// </summary>
        private async Task<SubscriptionInfo.SubscriptionLevel> FindHighestSubscriptionLevelAsync(Device device, bool checkLiveSubscriptions)
        {
            SubscriptionInfo.SubscriptionLevel mqqtResultLevel = SubscriptionInfo.SubscriptionLevel.Unknown;
            bool mqttSuccess = false;

            try
            {
                // An exception thrown here is the only failure signal; it marks the session as
                // offline and skips the cloud lookup.
                await ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync();
                mqttSuccess = true;
            }
            catch
            {
                mqttSuccess = false;
            }
            
            if (mqttSuccess)
            {
                try
                {
                    mqqtResultLevel = await GetCloudSubscriptionLevelAsync(device);
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }

            var getSubscriptionLevelTask = GetDeviceSubscriptionInfoAsync(device);

            var info = await getSubscriptionLevelTask;

            var subscriptionLevels = new List<SubscriptionInfo.SubscriptionLevel>();
            
            if (mqttSuccess)
                subscriptionLevels.Add(mqqtResultLevel);
            
            subscriptionLevels.Add(CalculateBestSubscriptionLevel(info));

            if (checkLiveSubscriptions)
            {
                if (_deviceConnectionHandler.GetLiveConnectionTypes().Count > 1)
                {
                    subscriptionLevels.Add(_userSubscriptionLevel);
                }
            }

            return subscriptionLevels.Max();
        }
    }
}
