/*
 * Displays a shot's face-to-path angle, gated by the Prem lock level and the full club tracking
 * feature. The constructor sets the feature directly instead of deriving it from the lock level.
 */
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class FaceToPathParameterTemplate : ParameterTemplate
    {
        public FaceToPathParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.FaceToPath;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            var clubData = shot.ClubData;
            if (clubData != null)
            {
                float clubPath = clubData.ClubPath_DEG;
                // The shown value comes from the shot itself, but validity is judged on the club
                // path reading: a path of 1000 degrees or more marks the result bad whatever
                // FaceToPath holds.
                shotValue = shot.FaceToPath;
                isShotDataGood = Mathf.Abs(clubPath) < 1000f && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
