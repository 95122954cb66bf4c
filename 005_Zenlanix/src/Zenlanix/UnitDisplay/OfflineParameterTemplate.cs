/*
 * Reports the ball's flight offline distance, converting the stored metres into the selected
 * display units. It reads normalized data when the group is normalized and normalization mode is
 * on.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class OfflineParameterTemplate : DistanceParameterTemplate
    {
        public OfflineParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) 
            : base(displayInfo, normalizationSessionDataSource)
        {
            _parameter = ShotParameter.Offline;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if (shot == null)
            {
                throw new System.NullReferenceException("Shot was Null in " + ToString());
            }

            
            float shotValue = 0;
            bool isShotDataGood = false;

            bool normalizationModeOn = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn;
            var ballData = shot.ShotGroup.IsGroupNormalized() && normalizationModeOn ? shot.BallNormalizationData : shot.BallData;
            
            if (ballData != null)
            {
                shotValue = ballData.FlightOfflineDistance_M;
                shotValue = ConvertValue(shotValue);
                // The sign of the offline value is kept through conversion, and a zero result can
                // still be good, unlike in the total offline template.
                isShotDataGood = IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
