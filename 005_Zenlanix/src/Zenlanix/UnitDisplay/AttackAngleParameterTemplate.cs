using SelmeDex.Models;
using Zenlanix.PLM.Features;
using UnityEngine;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// AttackAngleParameterTemplate class provides template for calculating desired metrics
    /// defined as "Attack Angle".
    /// </summary>
    public class AttackAngleParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public AttackAngleParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo )
        {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.Basic;
            SetFeatureFromLockLevel();
            _parameter = ShotParameter.AttackAngle;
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

            SelmeDex.Models.ClubData clubData = shot.ClubData;
            if ( clubData != null ) {
                value = clubData.AngleOfAttack_DEG;
                // Magnitudes of 1000 degrees or more are rejected as implausible.
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }

            return (value , isDataGood);
        }

        /// <summary>
        /// Takes a DataInfo and returns its display string.
        /// </summary>
        /// <param name="info">The DataInfo to display.</param>
        /// <returns>Returns the display string, with a "+" sign for positive values.</returns>
        public override string GetDisplayValue(DataInfo info) {
            float value = info.GetValue();
            // Rounding is a numeric format string taken from the display info.
            string data = value.ToString( info.GetDisplayInfo().Rounding );
            if ( value > 0 ) { // If value is positive, add a "+" sign to the data string
                data = data.Insert( 0 , "+" );
            }
            return data;
        }

        #endregion Public Methods
    }
}
