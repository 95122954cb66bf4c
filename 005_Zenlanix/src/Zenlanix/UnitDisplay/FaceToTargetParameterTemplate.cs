/*
 * Displays the club's face-to-target angle in degrees without conversion, requiring the Prem level
 * and full club tracking; a shot with no club data yields (0, false).
 */
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class FaceToTargetParameterTemplate : ParameterTemplate
    {
        public FaceToTargetParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.FaceToTarget;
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
                shotValue = clubData.FaceToTarget_DEG;
                // The 1000-degree magnitude check runs on the angle itself alongside IsGoodData,
                // so readings such as 1500 or -1500 are flagged bad.
                isShotDataGood = Mathf.Abs(shotValue) < 1000f && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
