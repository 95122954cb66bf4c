/*
 * Counts how many enabled shots in a target-practice group finished within their target radius,
 * and shows that count over the group's enabled-shot total, for example 3 with unit text "/5".
 * GetShotValue writes the unit text into DisplayInfo as a side effect. GetDisplayValue formats the
 * count with the display's rounding setting. Each on-target check asks the view data factory for
 * that shot's distance-to-target value.
 */
using System.Linq;
using Zenlanix.Components.TargetPractice;

namespace Zenlanix.UnitDisplay
{
    public class GreensInRegulationParameterTemplate : ParameterTemplate
    {
        public GreensInRegulationParameterTemplate(DisplayInfo displayInfo) : base(displayInfo)
        {
            _parameter = ShotParameter.GreensInReg;
        }
        
        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;
            
            if (shot.UsesTargetPractice)
            {
                var shots = shot.ShotGroup.Shots.Where(s => s.Enabled);
                int shotCount = shots.Count();
                shotValue = shots.Where(s => CheckIsOnTarget(s)).Count();
                DisplayInfo.SetUnitText($"/{shotCount}");
                isShotDataGood = true;
            }
            else
            {
                // Outside target practice the unit text becomes "/-" and the count stays 0 with
                // isDataGood false.
                DisplayInfo.SetUnitText("/-");
            }

            return (shotValue, isShotDataGood);
        }
        public override string GetDisplayValue(DataInfo info)
        {
            return info.GetValue().ToString(info.GetDisplayInfo().Rounding);
        }

        private bool CheckIsOnTarget(PerformanceShot shot)
        {
            var targetRadius = shot.IsStatic ? shot.TargetRadius : shot.RandomizedRadius;
            var shotValue = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot,
                ShotParameter.DistanceToTarget).GetValue();
            // The distance comes back in display units, so when imperial is selected it is turned
            // back to metric before being compared with the radius. Example: a radius of 5 and a
            // metric distance of 4.2 count as on target, and exactly 5 also counts.
            shotValue = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial ?
                FSXMath.UnitConversion.ImperialToMetric(shotValue) : shotValue;
            return shotValue <= targetRadius;
        }
    }
}
