/*
 * Shows a shot's horizontal face impact position as a display distance. It is scaled from
 * millimetres by the shared conversion value, then by ConvertValue, and its sign is flipped at the
 * end.
 */
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class ImpactLatParameterTemplate : DistanceParameterTemplate
    {
        public ImpactLatParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ImpactLat;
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
                shotValue = clubData.FaceImpactHorizontal_MM / FSXMath.UnitLibrary.MMConversionValue;
                shotValue = ConvertValue(shotValue);
                // The range and IsGoodData checks run before the sign flip. Since the range check
                // uses the absolute value, the flip only changes what is shown: a converted 0.4 is
                // displayed as -0.4.
                isShotDataGood = Mathf.Abs(shotValue) < 1000f && IsGoodData(shotValue);
                shotValue *= -1;
            }

            return (shotValue, isShotDataGood);
        }
    }
}
