/*
 * Reports the ball's total spin in RPM from normalized or raw ball data, with no conversion; the
 * constructor sets the lock level to None before deriving the feature from it.
 */
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    public class TotalSpinParameterTemplate : ParameterTemplate
    {
        public TotalSpinParameterTemplate(DisplayInfo displayInfo, INormalizationSessionDataSource normalizationSessionDataSource) : base(displayInfo, normalizationSessionDataSource)
        {
            _lockLevel = PRIBEVIO.SubscriptionInfo.SubscriptionLevel.None;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.TotalSpin;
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
            // Normalized data applies only when the group is normalized and the normalization
            // source is present with its mode on; otherwise BallData is read.
            var ballData = shot.ShotGroup.IsGroupNormalized() && normalizationModeOn ?  shot.BallNormalizationData : shot.BallData;
            
            if (ballData != null)
            {
                shotValue = ballData.TotalSpin_RPM;
                // Spin must have been processed for the value to count as good, so any reading
                // taken before processing is flagged bad whatever its size.
                isShotDataGood = shot.SpinProcessed && IsGoodData(shotValue);
            }

            return (shotValue, isShotDataGood);
        }
    }
}
