using Zenlanix.PLM.Features;
using UnityEngine;
using PRIBEVIO;

namespace Zenlanix.UnitDisplay
{
    /// <summary>
    /// ClubLieParameterTemplate class provides template for calculating desired metrics
    /// defined as "Club Lie".
    /// </summary>
    public class ClubLieParameterTemplate : ParameterTemplate
    {
        #region Private Static Fields

        private const string Negative = " DN";
        private const string Positive = " UP";

        #endregion Private Static Fields

        #region Constructors
        public ClubLieParameterTemplate( DisplayInfo displayInfo ) : base( displayInfo ) {
            _lockLevel = SubscriptionInfo.SubscriptionLevel.PRO;
            _feature = FeatureType.FullClubTracking;
            _parameter = ShotParameter.ClubLie;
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
                value = clubData.Lie_DEG;
                // Magnitudes of 1000 degrees or more are treated as invalid.
                isDataGood = ( Mathf.Abs( value ) < 1000f ) && IsGoodData( value );
            }

            return (value , isDataGood);
        }

        /// <summary>
        /// Takes a DataInfo and returns its display string.
        /// </summary>
        /// <param name="info">The DataInfo to display.</param>
        /// <returns>Returns the display string, marked by the selected polarity.</returns>
        public override string GetDisplayValue(DataInfo info) {
            float value = info.GetValue();
            string data = value.ToString( info.GetDisplayInfo().Rounding );

            if (this.DisplayInfo.Polar) {
                if ( ServiceLocator.Instance.UnitDisplaySettings.SelectedPolarity == Polarity.LR ) {
                    // Comparing against "0" stops a value that rounds to zero from getting a
                    // suffix.
                    if ( ( value < 0 ) && ( data != "0" ) ) {
                        // Removing the first character drops the minus sign before the suffix is
                        // added.
                        data = data.Remove( 0 , 1 ) + Negative; // Remove the negative symbol and add "DN" to end of value
                    } else if ( ( value > 0 ) && ( data != "0" ) ) {
                        data += Positive; // Add "UP" to end of value
                    }
                } else {
                    if ( ( value > 0 ) && ( data != "0" ) ) { // If value is positive, add a "+" sign to the data string
                        data = data.Insert( 0 , "+" );
                    }
                }
            }
            return data;
        }

        #endregion Public Methods
    }
}
