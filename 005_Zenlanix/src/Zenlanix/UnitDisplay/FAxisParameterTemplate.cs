/*
 * Reads the club's FAxis angle in degrees for one shot, with no unit conversion, and yields (0,
 * false) when there is no club data.
 */
using Zenlanix.PLM.Features;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    public class FAxisParameterTemplate : ParameterTemplate
    {
        public FAxisParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _parameter = ShotParameter.None;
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
                shotValue = clubData.FAxis_DEG;
                // Angles with a magnitude of 1000 or more are rejected along with IsGoodData's
                // check, so a reading of -1200 is reported as not good.
                isShotDataGood = Mathf.Abs(shotValue) < 1000f && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
