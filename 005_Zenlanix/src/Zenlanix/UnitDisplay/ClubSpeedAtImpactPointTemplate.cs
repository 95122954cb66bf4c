/*
 * Reads club speed at impact from a shot's club data, converts it with the speed base's
 * ConvertValue, then bounds and checks it. Only the parameter is set in the constructor.
 */
using Zenlanix.PLM.Features;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClubSpeedAtImpactPointTemplate class provides template for calculating desired metrics
    /// defined as "Club Speed at Impact".
    /// </summary>
    public class ClubSpeedAtImpactPointTemplate : SpeedParameterTemplate
    {
		#region Constructors
        public ClubSpeedAtImpactPointTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _parameter = ShotParameter.ClubSpeedImpactPoint;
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
                value = clubData.ClubSpeedAtImpact_MS;
                // Conversion comes first, so the 1000 bound below applies to the converted number
                // and its effect depends on the selected unit.
                value = ConvertValue( value );
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }

            // Without club data the result is 0 and not good.
            return (value , isDataGood);
        }

        #endregion Public Methods
    }
}
