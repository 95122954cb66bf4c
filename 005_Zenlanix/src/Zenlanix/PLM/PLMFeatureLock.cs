/*
 * Builds the fixed table that maps each feature to the subscription level that unlocks it and to a
 * device-restriction flag. The constructor fills the list once, in order. FeatureLockingController
 * reads it by taking the first entry that names a feature, so entry order decides the result for
 * any feature listed twice.
 */
using System.Collections.Generic;
using PRIBEVIO;
using Zenlanix.PLM.Features;

namespace Zenlanix.PLM
{
    public class PLMFeatureLock : IFeatureLock
    {
        public List<FeatureLockData> SubscriptionFeatures { get; set; }

        public PLMFeatureLock()
        {
            SubscriptionFeatures = new List<FeatureLockData>();
            InitFeatures();
        }

        private void InitFeatures()
        {
            // Entry tagged Unknown: GetFeatureUnlock reports Unknown for these four features,
            // which is the same result it gives for a feature in no entry at all.
            SubscriptionFeatures.Add(new FeatureLockData()
            {
                subscription = SubscriptionInfo.SubscriptionLevel.Unknown,
                deviceRestricted = false,
                features = new List<FeatureType>()
                {
                    FeatureType.None,
                    FeatureType.GeneralSettings,
                    FeatureType.FlightView,
                    FeatureType.BasicShotParameter
                }
            });

            // Silver entry: FeatureLocked reports these features as locked while the user's level
            // is below Silver in the enum's numeric order.
            SubscriptionFeatures.Add(new FeatureLockData()
            {
                subscription = SubscriptionInfo.SubscriptionLevel.Silver,
                deviceRestricted = false,
                features = new List<FeatureType>()
                {
                    FeatureType.Tags,
                    FeatureType.RangeView,
                    FeatureType.TableView,
                    FeatureType.SessionLoading,
                    FeatureType.Realtime,
                    FeatureType.RoomConfigTool,
                    FeatureType.PlayerManagement,
                    FeatureType.StdDispersion,
                    FeatureType.DisplayAverageAccuracy,
                    FeatureType.SilverShotParameter,
                    FeatureType.ExportToCSV
                }
            });

            SubscriptionFeatures.Add(new FeatureLockData()
            {
                subscription = SubscriptionInfo.SubscriptionLevel.Gold,
                deviceRestricted = false,
                features = new List<FeatureType>()
                {
                    FeatureType.ClubView,
                    FeatureType.MultiMonitor,
                    FeatureType.SecondDisplayOverlays,
                    FeatureType.PersonalBranding,
                    FeatureType.TargetPractice,
                    FeatureType.Dispersion,
                    FeatureType.CustomReporting,
                    FeatureType.GoldShotParameter
                }
            });

            // This is the only entry with deviceRestricted set. FullClubTracking reports Unknown
            // as its unlock level, and IsDeviceRestricted then decides by whether the last
            // connected device was a GC3 or PLM.
            SubscriptionFeatures.Add(new FeatureLockData()
            {
                subscription = SubscriptionInfo.SubscriptionLevel.Unknown,
                deviceRestricted = true,
                features = new List<FeatureType>()
                {
                    FeatureType.FullClubTracking,
                }
            });
        }
    }
}
