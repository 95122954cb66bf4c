/*
 * Reads the club speed from a shot's club data and converts it through the inherited ConvertValue
 * before validating it. The constructor sets only the parameter.
 */
using Zenlanix.PLM.Features;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClubSpeedParameterTemplate class provides template for calculating desired metrics
    /// defined as "Club Speed".
    /// </summary>
    public class ClubSpeedParameterTemplate : SpeedParameterTemplate
    {
		#region Constructors
        public ClubSpeedParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _parameter = ShotParameter.ClubSpeed;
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
            // A shot with no club data returns 0 and not good.
            if (clubData != null) {
                value = clubData.ClubSpeed_MS;
                value = ConvertValue( value );
                // The bound is checked after conversion, so whether a value passes can depend on
                // the unit chosen.
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }

            return (value , isDataGood);
        }

        #endregion Public Methods
    }
}
