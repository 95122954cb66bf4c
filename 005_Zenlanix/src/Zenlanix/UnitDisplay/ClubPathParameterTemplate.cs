/*
 * Reads the club path angle from a shot's club data at the Basic lock level. The value is not
 * converted; good data needs a magnitude under 1000 plus the IsGoodData checks.
 */
using Zenlanix.PLM.Features;
using PRIBEVIO;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClubPathParameterTemplate class provides template for calculating desired metrics
    /// defined as "Club Path".
    /// </summary>
    public class ClubPathParameterTemplate : ParameterTemplate
    {
        #region Constructors
        public ClubPathParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.Basic;
            // Basic is neither STANDARD nor PRO, so this selects the basic shot parameter feature.
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.ClubPath;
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
            // Missing club data leaves 0 and not good.
            if (clubData != null) {
                value = clubData.ClubPath_DEG;
                // The 1000 bound rejects values such as 1200 even though they are finite.
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }


            return (value , isDataGood);
        }
        #endregion

    }
}
