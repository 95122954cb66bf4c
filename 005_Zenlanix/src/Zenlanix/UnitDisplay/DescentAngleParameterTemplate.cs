/*
 * Computes a shot's descent angle from the last step of its projectile path. No lock level is set
 * here, and the feature keeps its basic initializer. With normalization mode on, the normalized
 * position list is used when it has entries; otherwise the raw positions are used.
 */
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;
using System.Linq;
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// DescentAngleParameterTemplate class provides template for calculating desired metrics
    /// defined as "Descent Angle".
    /// </summary>
    public class DescentAngleParameterTemplate : ParameterTemplate
    {
        #region Constructors

        public DescentAngleParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource) {
            _parameter = ShotParameter.DescentAngle;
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
            // A null or empty normalized list falls back to the raw positions. This choice does
            // not check whether the group is normalized.
            var positions = isNormalizationMode ? 
                (shot.ProjectilePositionsNormalization == null || shot.ProjectilePositionsNormalization.Count == 0 ? shot.ProjectilePositions : shot.ProjectilePositionsNormalization)
                : shot.ProjectilePositions;

            if (positions != null) {
                // Vector3.Angle gives the unsigned angle in degrees between the final segment and
                // Vector3.forward. Example: a last step of (0, -1, 1) gives 45, however long the
                // step is.
                value = Vector3.Angle( (positions.Last() - positions[positions.Count - 2]) , Vector3.forward );
                isDataGood = IsGoodData( value );
            }

            return (value , isDataGood);
        }

        #endregion Public Methods
    }
}
