/*
 * Holds the contract for subscription state. It covers reading and setting the current level, with
 * shortcut setters and level checks alongside the general setter. It gates features, either as a
 * yes-or-no answer or as the level tied to a feature. It derives a best level from a details
 * provider and fetches a device's subscription info asynchronously. Level changes are exposed
 * through an event that takes the new level, for code that must react when access rights move.
 */
using System.Threading.Tasks;
using PRIBEVIO;
using Zenlanix.PLM.Features;
using UnityEngine;
using static PRIBEVIO.SubscriptionInfo.SubscriptionLevel;

namespace Zenlanix.PLM.Subscription
{
    public interface ISubscriptionManager
    {
        event System.Action<SubscriptionInfo.SubscriptionLevel> OnSubscriptionChanged;
        void SetIsLoggedInWithLicenseKey(bool b);
        SubscriptionInfo.SubscriptionLevel GetSubscriptionLevel();
        string GetSubscriptionUsername();
        void SetSubscriptionLevel(SubscriptionInfo.SubscriptionLevel level);
        void SetBasic();
        void SetSilver();
        void SetGold();
        void SetUnlocked();
        bool IsBasic();
        bool IsSilver();
        bool IsSilverOrBetter();
        bool IsGold();
        bool IsGoldOrBetter();
        bool IsUnlimited();
        bool IsBasicSilverOrGold();
        bool IsDeviceRestricted(FeatureType feature);
        bool FeatureLocked(FeatureType feature);
        SubscriptionInfo.SubscriptionLevel FeatureLockedData(FeatureType feature);
        bool ShouldLock(SubscriptionInfo.SubscriptionLevel level);
        SubscriptionInfo.SubscriptionLevel CalculateBestSubscriptionLevel(ISubscriptionDetailsProvider subscriptionDetailsProvider);
        Task<SubscriptionInfo> GetDeviceSubscriptionInfoAsync(Device device);
        
    }
}
