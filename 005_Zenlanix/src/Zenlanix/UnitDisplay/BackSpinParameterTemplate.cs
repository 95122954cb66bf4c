/*
 * Reads a shot's back spin at the Basic lock level, with no unit conversion. GetShotValue uses the
 * normalized ball data only when normalization mode is on and the shot's group is normalized,
 * otherwise the raw ball data. It marks the value good only if the shot's SpinProcessed flag is
 * set and the number passes IsGoodData.
 */
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// BackSpinParameterTemplate class provides template for calculating desired metrics
    /// defined as "Back Spin".
    /// </summary>
    public class BackSpinParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public BackSpinParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.Basic;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.BackSpin;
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

            // A missing data source counts as normalization off.
            var isNormalizationMode = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn;
            var ballDataToUse = shot.ShotGroup.IsGroupNormalized() && isNormalizationMode ? shot.BallNormalizationData : shot.BallData;

            // If the selected ball data is null, for example in a normalized group whose shot has
            // no normalization data, the result is 0 and not good; the raw data is not tried
            // instead.
            if ( ballDataToUse != null) {
                value = ballDataToUse.BackSpin_RPM;
                // A finite spin still counts as not good until SpinProcessed is true.
                isDataGood = shot.SpinProcessed && IsGoodData( value );
            }

            return (value , isDataGood);
        }

        #endregion Public Methods
    }
}
