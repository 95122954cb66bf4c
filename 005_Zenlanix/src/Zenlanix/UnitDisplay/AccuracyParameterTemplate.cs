/*
 * Produces the Accuracy value for a shot, taken from the ellipse calculator's precision routine
 * over the shot's group. The PRO lock level is assigned before SetFeatureFromLockLevel so that the
 * gold feature is chosen. No unit conversion is applied.
 */
using System.Linq;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// AccuracyParameterTemplate class provides template for calculating desired metrics
    /// defined as "Accuracy".
    /// </summary>
    public class AccuracyParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public AccuracyParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.Accuracy;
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

            // Three enabled shots are the minimum; below that the method returns 0 and not good
            // without calling the calculator.
            if (shot.ShotGroup.Shots.Count(x=>x.Enabled) >= 3)
            {
                // A null data source counts as normalization off, and normalized mode also needs
                // the group to report itself normalized.
                var isNormalizationMode = _normalizationSessionDataSource != null && (_normalizationSessionDataSource.IsNormalizationModeOn && shot.ShotGroup.IsGroupNormalized());

                value = ServiceLocator.Instance.ViewDataFactory.EllipseCalculator.CalculatePrecision(shot.ShotGroup, isNormalizationMode);
                isDataGood = IsGoodData(value);
            }

            return (value , isDataGood);
        }
        #endregion

    }
}
