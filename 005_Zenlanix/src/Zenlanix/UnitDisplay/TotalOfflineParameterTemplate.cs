/*
 * Reports the ball's total offline distance, converted from stored metres to the selected display
 * units. It uses normalized ball data when the group is normalized and normalization mode is on.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class TotalOfflineParameterTemplate : DistanceParameterTemplate
    {
        public TotalOfflineParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) 
            : base(displayInfo, normalizationSessionDataSource)
        {
            _parameter = ShotParameter.TotalOffline;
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
                shotValue = ballData.FlightTotalOfflineDistance_M;
                shotValue = ConvertValue(shotValue);
                // The value is signed, so negative results pass this check; only an exact zero is
                // rejected here, before IsGoodData is consulted.
                isShotDataGood = shotValue != 0 && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
