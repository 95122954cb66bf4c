/*
 * Reports the shot's spin axis in degrees. It uses the normalized spin axis when a normalization
 * source exists, its mode is on and the group is normalized, and the raw spin axis otherwise.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class SpinAxisParameterTemplate : ParameterTemplate
    {
        public SpinAxisParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : base(displayInfo, normalizationSessionDataSource)
        {
            _lockLevel = PRIBEVIO.SubscriptionInfo.SubscriptionLevel.None;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.SpinAxis;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }
            
            float shotValue = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn && shot.ShotGroup.IsGroupNormalized()
                ? shot.SpinAxisDegreesNormalization
                : shot.SpinAxisDegrees;
            // Unlike the ball-data templates, a value is always produced; the flag stays false
            // until spin has been processed and IsGoodData accepts the angle.
            bool isShotDataGood = shot.SpinProcessed && IsGoodData(shotValue);

            return (shotValue, isShotDataGood);
        }
    }
}
