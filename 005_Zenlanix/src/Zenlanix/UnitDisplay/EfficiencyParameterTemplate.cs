/*
 * Shows the club data's efficiency value for one shot without unit conversion, and returns (0,
 * false) when the shot has no club data.
 */
using Zenlanix.PLM.Features;
using static PRIBEVIO.SubscriptionInfo;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class EfficiencyParameterTemplate : ParameterTemplate
    {
        public EfficiencyParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _parameter = ShotParameter.Efficiency;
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
                float clubSpeed = clubData.ClubSpeed_MS;
                shotValue = clubData.Efficiency;
                // The value counts as good only if the club speed magnitude is under 1000. An
                // extreme speed reading therefore invalidates efficiency even when the efficiency
                // itself passes IsGoodData.
                isShotDataGood = Mathf.Abs(clubSpeed) < 1000f && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
