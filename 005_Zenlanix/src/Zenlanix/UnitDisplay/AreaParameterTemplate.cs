using FSXMath;
using Zenlanix.PLM.Features;
using UnityEngine;
using Zenlanix.Repositories;
using ClientServices;
using TMPro;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// AreaParameterTemplate class provides template for calculating desired metrics
    /// defined as "Area".
    /// </summary>
    public class AreaParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public AreaParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {}

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Takes a parameter value and returns a converted float value.
        /// </summary>
        /// <param name="parameterValue">The float value to convert.</param>
        /// <returns>Returns the converted float value.</returns>
        public override float ConvertValue( float parameterValue ) {
            // Values arrive in square metres; any unit other than square feet or square yards
            // returns them unchanged.
            var convertedValue = parameterValue;
            // The unit is looked up per call, so a change in unit settings takes effect on the
            // next conversion.
            var selectedUnit = ( AreaUnits )ServiceLocator.Instance.UnitDisplaySettings.GetSelectedParameterUnits( _parameter );
            switch ( selectedUnit ) {
                case AreaUnits.SqFt: {
                        convertedValue = convertedValue.M2SqFT();
                        break;
                    }
                case AreaUnits.SqYds: {
                        convertedValue = convertedValue.M2SqYDS();
                        break;
                    }
            }

            return convertedValue;
        }
        #endregion
    }
}
