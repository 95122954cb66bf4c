/*
 * Reads a shot's ball speed and runs it through ConvertValue before judging it. Only the parameter
 * is set here; everything else comes from the speed base class. Ball data is chosen the same way
 * as in the other ball templates: normalized when the group is normalized and the mode is on, raw
 * otherwise.
 */
using Zenlanix.PLM.Features;
using Zenlanix.Repositories;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// BallSpeedParameterTemplate class provides template for calculating desired metrics
    /// defined as "Ball Speed".
    /// </summary>
    public class BallSpeedParameterTemplate : SpeedParameterTemplate
    {
        #region Constructors
        public BallSpeedParameterTemplate( DisplayInfo displayInfo , INormalizationSessionDataSource normalizationSessionDataSource) : base( displayInfo , normalizationSessionDataSource) {
            // Set before any value is read, so that unit lookups keyed on the parameter find the
            // ball speed setting.
            _parameter = ShotParameter.BallSpeed;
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
                value = ballDataToUse.BallSpeed_MS;
                // The good-data check runs on the converted value, not on the raw field.
                value = ConvertValue( value );
                isDataGood = IsGoodData( value );
            }

            return (value , isDataGood);
        }
        #endregion
    }
}
