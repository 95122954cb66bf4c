/*
 * Reports the ball's launch elevation in degrees, choosing normalized ball data only when
 * normalization mode is on and the shot's group is normalized.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class LaunchAngleParameterTemplate : ParameterTemplate
    {
        public LaunchAngleParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : base(displayInfo, normalizationSessionDataSource)
        {
            _parameter = ShotParameter.LaunchAngle;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            float shotValue = 0;
            bool isShotDataGood = false;

            var settings = ServiceLocator.Instance.UnitDisplaySettings;

            settings.IsPlayerRightHanded();

            bool normalizationModeOn = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn;
            // When either condition fails, raw BallData is used; if the chosen data is null the
            // result stays (0, false). The angle gets no unit conversion.
            var ballData = shot.ShotGroup.IsGroupNormalized() && normalizationModeOn ? shot.BallNormalizationData : shot.BallData;
            
            if (ballData != null)
            {
                shotValue = ballData.Elevation_DEG;
                isShotDataGood = IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
