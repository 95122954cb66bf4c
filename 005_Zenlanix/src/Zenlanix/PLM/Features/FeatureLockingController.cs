/*
 * Answers two questions for a feature: which subscription level unlocks it, and whether it is tied
 * to the connected device. Both lookups scan the entries of the PLMFeatureLock table built in the
 * constructor and stop at the first entry whose list contains the feature.
 */
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.PLM.Features;
using UnityEngine;

namespace Zenlanix.PLM.Features
{
    public class FeatureLockingController : IFeatureLockingController
    {
        IFeatureLock featureLock;
        
        public FeatureLockingController()
        {
            featureLock = new PLMFeatureLock();
        }

        public SubscriptionInfo.SubscriptionLevel GetFeatureUnlock(FeatureType feature)
        {
            // The first matching entry wins, so a feature listed in two entries takes the earlier
            // entry's level. A feature in no entry gets Unknown, the same result as a feature in
            // an entry tagged Unknown.
            foreach (FeatureLockData data in featureLock.SubscriptionFeatures)
            {
                if (data.features.Contains(feature))
                    return data.subscription;
            }
            return SubscriptionInfo.SubscriptionLevel.Unknown;
        }

        public bool GetFeatureDeviceRestriction(FeatureType feature)
        {
            foreach (FeatureLockData data in featureLock.SubscriptionFeatures)
            {
                if (data.features.Contains(feature))
                    return data.deviceRestricted;
            }
            return false;
        }
    }

    public class FeatureLockData
    {
        public SubscriptionInfo.SubscriptionLevel subscription;
        public bool deviceRestricted;
    
        public List<FeatureType> features;
    }
}
