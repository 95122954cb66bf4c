/*
 * Produces the A-Range value for a shot from its whole shot group, not from the shot alone. The
 * constructor sets the PRO lock level before SetFeatureFromLockLevel reads it, which maps PRO to
 * the gold shot parameter feature. GetShotValue then passes the group to the ellipse calculator.
 */
using System.Linq;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ARangeParameterTemplate class provides template for calculating desired metrics
    /// defined as "A-Range".
    /// </summary>
    public class ARangeParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public ARangeParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo, normalizationSessionDataSource) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.ARange;
        }

        #endregion Constructors
        #region Public Methods
        public override (float value, bool isDataGood) GetShotValue(PerformanceShot shot)
        {
            if ( shot == null ) {
                throw new System.NullReferenceException( $"Shot was Null in {ToString()}" );
            }

            float value = 0f;
            bool isDataGood = false;

            // If fewer than three shots in the group are enabled, for example two of five, the
            // value stays 0 and is reported as not good.
            if (shot.ShotGroup.Shots.Count(x=>x.Enabled) >= 3)
            {
                // Normalized data is requested only when a data source exists, normalization mode
                // is on and the group itself is normalized.
                var isNormalizationMode = _normalizationSessionDataSource != null && (_normalizationSessionDataSource.IsNormalizationModeOn && shot.ShotGroup.IsGroupNormalized());

                value = ServiceLocator.Instance.ViewDataFactory.EllipseCalculator.CalculateRange(shot.ShotGroup, isNormalizationMode);
                isDataGood = IsGoodData(value);
            }

            return (value , isDataGood);
        }
        #endregion
    }
}
