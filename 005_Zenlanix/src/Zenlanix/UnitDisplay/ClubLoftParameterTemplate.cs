/*
 * Reads the club loft angle from a shot's club data, locked at PRO and gated on full club
 * tracking. The value is not converted, and it counts as good only when its magnitude is below
 * 1000 and IsGoodData accepts it.
 */
using Zenlanix.PLM.Features;
using UnityEngine;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClubLoftParameterTemplate class provides template for calculating desired metrics
    /// defined as "Club Loft".
    /// </summary>
    public class ClubLoftParameterTemplate : ParameterTemplate
    {
        #region Constructors
        public ClubLoftParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            // The feature is assigned directly, so SetFeatureFromLockLevel must not be added after
            // it or the gold feature would replace this one.
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ClubLoft;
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

            // A shot without club data yields 0 and not good.
            if (clubData != null) {
                value = clubData.Loft_DEG;
                // For example, 45 is good, but 1500 or -1000 is not.
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }


            return (value , isDataGood);
        }
        #endregion
    }
}
