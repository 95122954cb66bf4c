using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// AverageGroupParameterTemplate class provides template for calculating desired metrics
    /// using group parameters that are already calculated.
    /// </summary>
    public class AverageGroupParameterTemplate : GroupParameterTemplate
    {
        #region Constructors

        public AverageGroupParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {}

        public AverageGroupParameterTemplate( DisplayInfo displayInfo, ParameterTemplate template ) : base( displayInfo, template ) {}

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Calculates DataInfo of type float using the DataInfo calculated for each shot,
        /// based on the supplementing ParameterTemplate.
        /// </summary>
        /// <param name="allShots">The shots to be calculated on.</param>
        /// <returns>The average value of all valid type float DataInfos calculated.</returns>
        public override DataInfo ProduceDataInfo( List<PerformanceShot> allShots ) {
            // With no shots the result is 0 and marked not good, rather than an error.
            var value = 0f;
            var isDataGood = false;

            // ShotAverage checks for an empty list too, so this guard is redundant but harmless.
            if ( allShots.Count > 0 ) {
                ( value, isDataGood ) = ShotAverage( allShots );
            }

            // The lock flag combines the subscription lock and the device restriction.
            return new DataInfo( DisplayInfo, value, _parameter, _calculationType, isDataGood, IsLocked || IsRestricted, GetDisplayValue );
        }

        #endregion Public Methods

        public void SetShotParameter(ShotParameter parameter)
        {
            _parameter = parameter;
        }

        /// <summary>
        /// Takes sets file of shots and filters out shots that are not enabled. Then calculates the average of the
        /// remaining enabled shots and produces a boolean value if data is good or not.
        /// </summary>
        /// <param name="shots">The set of shots to calculate on.</param>
        /// <returns>The average of the enabled shots.</returns>
        private (float, bool) ShotAverage( List<PerformanceShot> shots ) {

            float value = 0;
            var isDataGood = false;

            if ( shots.Count > 0 ) {
                List<DataInfo> enabledShots = new List<DataInfo>();

                shots.ForEach( shot => {
                    // Throws if functionDataInfo is null, because producedAverage is then read
                    // without a null check.
                    var producedAverage = functionDataInfo?.Invoke( shot );
                    if ( shot.Enabled && producedAverage.IsValueSet && !producedAverage.IsValueLocked) {
                        enabledShots.Add( producedAverage );
                    }
                } );

                if ( enabledShots.Count() > 0 ) {
                    value = enabledShots.Average( data => data.GetValue() );
                    // The average itself is checked again, so an infinite input makes the whole
                    // group not good.
                    isDataGood = IsGoodData( value );
                }
            }

            return (value, isDataGood);
        }
    }
}
