/*
 * Holds the shared unit conversion for distance parameters. ConvertValue reads the user's selected
 * unit for the current _parameter from the unit display settings and converts a value in meters
 * into yards, millimeters, feet or inches. Subclasses set _parameter and call ConvertValue inside
 * their GetShotValue.
 */
using FSXMath;
using Zenlanix.PLM.Features;
using UnityEngine;
using Zenlanix.Repositories;
using ClientServices;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// DistanceParameterTemplate class provides template for calculating desired metrics
    /// defined as "Distance".
    /// </summary>
    public class DistanceParameterTemplate : ParameterTemplate
    {
        
        #region Constructors

        /// <summary>
        /// Used by ball-data templates that need normalization; the other constructor leaves the
        /// data source null.
        /// </summary>
        public DistanceParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource ) { }
        public DistanceParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {}

        #endregion Constructors
        #region Public Methods

        /// <summary>
        /// Takes a parameter value and returns a converted float value.
        /// </summary>
        /// <param name="parameterValue">The float value to convert.</param>
        /// <returns>Returns the converted float value.</returns>
        public override float ConvertValue( float parameterValue ) {
            var convertedValue = parameterValue;
            // The stored unit selection is cast to DistanceUnits, so the selection for this
            // parameter must be a distance unit.
            var selectedUnit = ( DistanceUnits )ServiceLocator.Instance.UnitDisplaySettings.GetSelectedParameterUnits( _parameter );
            // A unit with no case here, such as meters, returns the input unchanged.
            switch ( selectedUnit ) {
                case DistanceUnits.YDS: {
                        // Example: a carry value of 150 passes through M2YDS when yards are
                        // selected.
                        convertedValue = convertedValue.M2YDS();
                        break;
                    }
                case DistanceUnits.MM: {
                        convertedValue = convertedValue.M2MM();
                        break;
                    }
                case DistanceUnits.FT: {
                        convertedValue = convertedValue.M2FT();
                        break;
                    }
                case DistanceUnits.IN: {
                        convertedValue = convertedValue.M2IN();
                        break;
                    }
            }

            return convertedValue;
        }

        #endregion Public Methods
    }
}
