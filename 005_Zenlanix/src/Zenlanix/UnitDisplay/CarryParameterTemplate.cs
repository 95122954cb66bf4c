/*
 * Reads a shot's carry distance and converts it into the user's chosen distance unit through
 * DistanceParameterTemplate.ConvertValue. The ball data is the normalized set when the group is
 * normalized and normalization mode is on; otherwise it is the raw set.
 */
using SelmeDex.Models;
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// CarryParameterTemplate class provides template for calculating desired metrics
    /// defined as "Carry".
    /// </summary>
    public class CarryParameterTemplate : DistanceParameterTemplate
    {
        #region Constructors

        public CarryParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo, normalizationSessionDataSource ) {
            _parameter = ShotParameter.Carry ;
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

            // The null-conditional chain treats a missing data source as normalization off.
            var isNormalizationMode = _normalizationSessionDataSource?.IsNormalizationModeOn ?? false;
            var ballDataToUse = shot.ShotGroup.IsGroupNormalized() && isNormalizationMode ? shot.BallNormalizationData : shot.BallData;

            if (ballDataToUse != null)
            {
                value = ballDataToUse.FlightCarryDistance_M;
                // ConvertValue looks up the selected unit by _parameter, so the constructor must
                // have set it to Carry first; a unit with no matching case leaves the value
                // unchanged.
                value = ConvertValue(value);
                isDataGood = IsGoodData(value);
            }

            return (value , isDataGood);
        }
        #endregion
    }
}
