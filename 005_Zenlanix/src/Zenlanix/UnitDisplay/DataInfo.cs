/// <summary>
/// Holds a value with the DisplayInfo for it.
/// </summary>

using Zenlanix.Coordinators;

namespace Zenlanix.UnitDisplay
{

    public class DataInfo
    {
        #region delegates
        /// <summary>
        /// Optional formatter. When supplied, it replaces the DisplayInfoToolsCoordinator lookup in
        /// DisplayValue for every parameter except Efficiency.
        /// </summary>
        public delegate string GetDisplayValue(DataInfo info);

        #endregion

        #region properties
        DisplayInfo _displayInfo;
        float _displayValue;
        ShotParameter _parameterType;
        CalculationType _calculationType;
        /// <summary>
        /// _valueSet marks that _displayValue holds real data, and _valueLocked hides a value even
        /// when it is set; either one makes DisplayValue return the dash.
        /// </summary>
        bool _valueSet;
        bool _valueLocked;
        #endregion

        private GetDisplayValue OnMethodGetDisplayValue;

        #region Constructors

        /// <summary>
        /// Leaves _displayInfo null and no formatter, so GetName, GetUnit, IsGroupParameter and
        /// ToString need an instance built by one of the other constructors.
        /// </summary>
        public DataInfo()
        {
            _displayInfo = null;
            _calculationType = CalculationType.Shot;
            _parameterType = ShotParameter.None;
            _displayValue = 0f;
            _valueSet = false;
        }
        /// <summary>
        /// Without a formatter, DisplayValue falls back to DisplayInfoToolsCoordinator for
        /// parameters other than Efficiency.
        /// </summary>
        public DataInfo(DisplayInfo info, float value, ShotParameter param, CalculationType calc, bool set, bool locked = false)
        {
            _displayInfo = info;
            _calculationType = calc;
            _parameterType = param;
            _displayValue = value;
            _valueSet = set;
            _valueLocked = locked;
        }
        public DataInfo(DisplayInfo info, float value, ShotParameter param, CalculationType calc, bool set, bool locked, GetDisplayValue getDisplayValue)
        {
            _displayInfo = info;
            _calculationType = calc;
            _parameterType = param;
            _displayValue = value;
            _valueSet = set;
            _valueLocked = locked;
            OnMethodGetDisplayValue = getDisplayValue;
        }
        #endregion

        #region public methods
        public DisplayInfo GetDisplayInfo()
        {
            return _displayInfo;
        }

        public ShotParameter GetParameter()
        {
            return _parameterType;
        }

        public bool IsGroupParameter()
        {
            return _displayInfo.GroupParameter;
        }

        /// <summary>
        /// Returns displayed value as a string.
        /// </summary>
        /// <returns></returns>
        public string DisplayValue()
        {
            // The order of checks matters: unset or locked data shows the dash before the
            // Efficiency or formatter branches are reached.
            if (!_valueSet || _valueLocked)
            {
                return "-";
            }

            // Set, unlocked Efficiency values use two decimals regardless of the formatter or the
            // DisplayInfo rounding, so 1.5 is shown as "1.50".
            if (_parameterType == ShotParameter.Efficiency)
            {
                return _displayValue.ToString("0.00");
            }

            if (OnMethodGetDisplayValue == null)
            {
                return DisplayInfoToolsCoordinator.GetDisplayInfoForParameter(this);
            }
            else
            {
                return OnMethodGetDisplayValue(this);
            }
        }
        
        public bool IsValueSet
        {
            get { return _valueSet; }
        }

        public bool IsValueLocked
        {
            get { return _valueLocked; }
        }

        public string GetName()
        {
            return _displayInfo.Name;
        }

        public string GetUnit()
        {
            return _displayInfo.Unit;
        }

        /// <summary>
        /// Changes only the stored calculation type; the DisplayInfo, the value and the set and
        /// locked flags are untouched.
        /// </summary>
        public void SetCalculation(CalculationType calc)
        {
            _calculationType = calc;
        }

        public float GetValue()
        {
            return _displayValue;
        }

        public override string ToString()
        {
            return string.Format("DataInfo: {0} {1} {2}", _displayInfo.Name, _displayValue, _displayInfo.Unit);
        }
        #endregion
    }

}
