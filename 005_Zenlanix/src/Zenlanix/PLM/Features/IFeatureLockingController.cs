/*
 * Answers, for each feature type, which subscription level unlocks it and whether a device
 * restriction applies.
 */
using static PRIBEVIO.SubscriptionInfo;

using UnityEngine;
using Zenlanix.Global;
using Zenject;
using UnityEngine.SceneManagement;
using UniRx;

namespace Zenlanix.PLM.Features
{
    public interface IFeatureLockingController
    {
        SubscriptionLevel GetFeatureUnlock(FeatureType feature);
        bool GetFeatureDeviceRestriction(FeatureType feature);
    }

}
