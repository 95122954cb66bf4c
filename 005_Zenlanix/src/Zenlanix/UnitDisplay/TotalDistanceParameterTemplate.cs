/*
 * Reports the ball's total flight distance in display units, choosing normalized ball data when
 * the group is normalized and normalization mode is on.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class TotalDistanceParameterTemplate : DistanceParameterTemplate
    {
        public TotalDistanceParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : base(displayInfo, normalizationSessionDataSource)
        {
            _parameter = ShotParameter.TotalDistance;
        }

        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            float shotValue = 0;
            bool isShotDataGood = false;

            // A null shot, or a shot without a group, returns (0, false) instead of throwing,
            // unlike most sibling templates.
            if (shot == null || shot.ShotGroup == null)
            {
                return (shotValue, isShotDataGood);
            }

            bool normalizationModeOn = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn;
            var ballData = shot.ShotGroup.IsGroupNormalized() && normalizationModeOn ?  shot.BallNormalizationData : shot.BallData;

            if (ballData != null)
            {
                shotValue = ballData.FlightTotalDistance_M;
                shotValue = ConvertValue(shotValue);
                // A converted distance of exactly 0 is treated as no data, so a shot with zero
                // total distance is never marked good.
                isShotDataGood = shotValue != 0 && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
