/*
 * Derives a curve distance from a shot's ball data by comparing the landing direction with the
 * launch azimuth, then converts it to the selected distance unit. The ball data is normalized or
 * raw under the same rule as the other ball templates.
 */
using SelmeDex.Models;
using System;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// CurveParameterTemplate class provides template for calculating desired metrics
    /// defined as "Curve".
    /// </summary>
    public class CurveParameterTemplate : DistanceParameterTemplate
    {
        #region Constructors

        public CurveParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource) {
            _parameter = ShotParameter.Curve;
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

            var isNormalizationMode = _normalizationSessionDataSource != null && _normalizationSessionDataSource.IsNormalizationModeOn;
            var ballDataToUse = shot.ShotGroup.IsGroupNormalized() && isNormalizationMode ? shot.BallNormalizationData : shot.BallData;

            if (ballDataToUse != null) {

                // alpha is the landing direction angle in radians. Asin returns NaN when the
                // offline-to-carry ratio lies outside [-1, 1], which includes a zero carry with a
                // nonzero offline.
                float alpha = Mathf.Asin( ballDataToUse.FlightOfflineDistance_M / ballDataToUse.FlightCarryDistance_M );
                // Azimuth is stored in degrees and converted to radians so it can be subtracted
                // from alpha.
                float azimuth = ballDataToUse.Azimuth_DEG * Mathf.Deg2Rad;
                // Example: offline 10 and carry 100 give alpha ≈ 0.1002; an azimuth of 2° is ≈
                // 0.0349, so sin(0.0653) × 100 ≈ 6.52.
                float curveDistance = Mathf.Sin( alpha - azimuth ) * ballDataToUse.FlightCarryDistance_M;
                // The result is measured in the same unit as carry, so the distance base's unit
                // conversion applies.
                value = ConvertValue( curveDistance );
                isDataGood = IsGoodData( value );
            }

            return (value , isDataGood);
        }
        #endregion
    }
}
