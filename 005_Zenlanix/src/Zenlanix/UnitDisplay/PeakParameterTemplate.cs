/*
 * Reports the ball's maximum flight height as a display distance, choosing normalized ball data
 * when the group is normalized and normalization mode is on, and raw ball data otherwise.
 */
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using static PRIBEVIO.SubscriptionInfo;

namespace Zenlanix.UnitDisplay
{
    public class PeakParameterTemplate : DistanceParameterTemplate
    {
        public PeakParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) 
            : base(displayInfo, normalizationSessionDataSource)
        {
            _parameter = ShotParameter.Peak;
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
            var ballData = shot.ShotGroup.IsGroupNormalized() && normalizationModeOn ?  shot.BallNormalizationData : shot.BallData;
            if (ballData != null)
            {
                // The stored value is in metres and goes through ConvertValue before IsGoodData,
                // so validity is judged on the converted figure; missing ball data leaves (0,
                // false).
                shotValue = ballData.FlightMaxHeight_M;
                shotValue = ConvertValue(shotValue);
                isShotDataGood = IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
