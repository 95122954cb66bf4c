/*
 * Reads the club's closure rate for a shot, locked at PRO. The feature is set directly to full
 * club tracking rather than through the lock-level mapping. There is no unit conversion, and the
 * value counts as good only if its magnitude is under 8000 and it passes IsGoodData.
 */
using Zenlanix.PLM.Features;
using PRIBEVIO;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClosingRateParameterTemplate class provides template for calculating desired metrics
    /// defined as "Closing Rate".
    /// </summary>
    public class ClosingRateParameterTemplate : ParameterTemplate
    {
        #region Constructors
        public ClosingRateParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo )
        {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            // Because SetFeatureFromLockLevel is not called, IsRestricted checks full club
            // tracking instead of the gold shot parameter feature.
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ClosingRate;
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
            var clubData = shot.ClubData;

            if (clubData != null) {
                value = clubData.ClosureRate_DEGS;
                // For example, -7999.5 passes the bound, while 8000 or -8200 is marked not good.
                isDataGood = ( Mathf.Abs( value ) < 8000f ) && IsGoodData( value );
            }

            return (value , isDataGood);
        }
        #endregion
    }
}
