/*
 * Shows a shot's vertical face impact position, scaled from millimetres by the shared conversion
 * value and then converted to the selected distance units; missing club data yields (0, false).
 */
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class ImpactVertParameterTemplate : DistanceParameterTemplate
    {
        public ImpactVertParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _lockLevel = SubscriptionLevel.Prem;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ImpactVert;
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
                shotValue = clubData.FaceImpactVertical_MM / FSXMath.UnitLibrary.MMConversionValue;
                shotValue = ConvertValue(shotValue);
                // Unlike the horizontal impact template, the sign is kept as is; converted values
                // with a magnitude of 1000 or more are marked bad.
                isShotDataGood = Mathf.Abs(shotValue) < 1000f && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
