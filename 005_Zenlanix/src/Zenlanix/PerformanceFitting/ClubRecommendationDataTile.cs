/*
 * Displays one recommendation metric, chosen in the inspector through _recommendationParameter, as
 * a number plus a unit text. PopulateTile takes a value in the currently selected units and
 * normalises it into _unitValue: metres for carry and total, mph for ball speed. SetParameter then
 * formats that value for the selected units. The tile listens to NotifyUnitSystemChange from Awake
 * until OnDestroy, so a change of units re-runs SetParameter on the stored base value and the
 * figure is converted, not just relabelled.
 */
using System;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;


namespace Zenlanix.PerformanceFitting
{
    public class ClubRecommendationDataTile : MonoBehaviour
    {
        [SerializeField] 
        private TMP_Text _value;
        [SerializeField] 
        private TMP_Text _unit;
        
        
        [SerializeField] 
        private ClubRecommendationParameters _recommendationParameter;

        /// <summary>
        /// Holds the base value: metres for carry and total, mph for ball speed, and the raw value
        /// for launch angle and spin.
        /// </summary>
        private float _unitValue;
        
        private const string Yards = "YDS";
        private const string Meters = "M";
        private const string Mph = "MPH";
        private const string Kph = "KPH";
        private const string Degrees = "Degrees";
        private const string Rpm = "RPM";
        private const string DecimalFormat = "0.0";
        private const string WholeNumberFormat = "0";

        #region Unity
        private void Awake()
        {
            // Subscribing in Awake rather than OnEnable means a hidden tile still follows unit
            // changes. OnDestroy removes the handler, so the settings object keeps no destroyed
            // tile.
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RepopulateTile;
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RepopulateTile;
        }
        
        #endregion

        public void PopulateTile(float value, bool isWholeNumber = false)
        {
            // Values arrive in the selected units; carry and total are kept in metres and ball
            // speed in mph, as their parameters name, so a unit change shows them converted.
            _unitValue = value;
            if ((_recommendationParameter == ClubRecommendationParameters.CarryM || _recommendationParameter == ClubRecommendationParameters.TotalM)
                && ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
            {
                // For example, 100 yards entered under imperial is stored here as about 91.44 m,
                // and SetParameter turns it back into 100.0 YDS.
                _unitValue = FSXMath.UnitConversion.YDS2M(value);
            }
            else if (_recommendationParameter == ClubRecommendationParameters.BallSpeedMph
                && ServiceLocator.Instance.UnitDisplaySettings.SelectedSpeedUnits == UnitSystem.Metric)
            {
                // For example, 160 KPH entered under metric is stored as about 99.4 mph and shown
                // again as 160.0 KPH.
                _unitValue = FSXMath.UnitConversion.KPH2MPH(value);
            }
            SetParameter();
        }
        private void SetParameter()
        {
            // Launch angle and spin are shown as given in either unit system. Any parameter
            // without a case throws ArgumentOutOfRangeException, so a tile set in the inspector to
            // an unhandled value fails on its first populate or unit change.
            switch (_recommendationParameter)
            {
                case ClubRecommendationParameters.CarryM:
                    // Distances are kept in metres and converted to yards for imperial display.
                    if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
                    {
                        _unit.text = Yards;
                        _value.text = FSXMath.UnitConversion.M2YDS(_unitValue).ToString(DecimalFormat);
                        return;
                    }
                    _unit.text = Meters;
                    _value.text = _unitValue.ToString(DecimalFormat);
                    return;
                case ClubRecommendationParameters.TotalM:
                    if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
                    {
                        _unit.text = Yards;
                        _value.text = FSXMath.UnitConversion.M2YDS(_unitValue).ToString(DecimalFormat);
                        return;
                    }
                    _unit.text = Meters;
                    _value.text = _unitValue.ToString(DecimalFormat);
                    return;
                case ClubRecommendationParameters.BallSpeedMph:
                    if (ServiceLocator.Instance.UnitDisplaySettings.SelectedSpeedUnits == UnitSystem.Imperial)
                    {
                        _unit.text = Mph;
                        _value.text = _unitValue.ToString(DecimalFormat);
                        return;
                    }
              
                    
                    // Speed is kept in mph and is converted only for metric display.
                    _unit.text = Kph;
                    var kph = FSXMath.UnitConversion.MPH2KPH(_unitValue);
                    _value.text = kph.ToString(DecimalFormat);
      
                    return;
                case ClubRecommendationParameters.LaunchAngleDeg:
                    _unit.text = Degrees;
                    _value.text = _unitValue.ToString(DecimalFormat);
                    return;
                case ClubRecommendationParameters.SpinRateRpm:
                    _unit.text = Rpm;
                    // Spin is rounded to a whole number, so 2650.6 shows as 2651.
                    _value.text = _unitValue.ToString(WholeNumberFormat);
                    return;
                default:
                    throw  new ArgumentOutOfRangeException();
            }   
        }
        
        private void RepopulateTile(UnitSystem system)
        {
           // SetParameter sets both texts again. It reads the selected units from the settings,
           // not from the system argument.
           _value.text = _unitValue.ToString(DecimalFormat);
           SetParameter();
        }
    }
}
