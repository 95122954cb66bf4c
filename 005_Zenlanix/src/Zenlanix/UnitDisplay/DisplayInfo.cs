/*
 * Describes how one shot parameter is labelled and formatted: its name, unit text, category,
 * rounding format, polar and group flags, and calculation type. Every property is fixed at
 * construction except the unit text.
 */
using UnityEngine;

namespace Zenlanix.UnitDisplay
{
    //this holds the data to identify the unit of a parameter.
    public class DisplayInfo
    {
        #region properties
        public string Name { get; private set; }
        public string Unit { get; private set; }

        public CategoryInfo Category { get; private set; }

        public string Rounding { get; private set; }

        public bool Polar { get; private set; }

        public bool GroupParameter { get; private set; }

        public CalculationType CalculationType { get; private set; }
        #endregion

        #region constructors
        /// <summary>
        /// Leaves Category and Rounding null, both flags false, and CalculationType at its enum
        /// default.
        /// </summary>
        public DisplayInfo(string name, string unit)
        {
            Name = name;
            Unit = unit;
        }

        public DisplayInfo(string name, string unit, CategoryInfo category)
        {
            Name = name;
            Unit = unit;
            Category = category;
            GroupParameter = false;
            Rounding = "F1";
            Polar = false;
            CalculationType = CalculationType.Shot;


        }

        /// <summary>
        /// Rounding is a numeric format string passed to ToString, so with the default "F1" a value
        /// of 12.34 is shown as "12.3".
        /// </summary>
        public DisplayInfo(string name, string unit, CategoryInfo category, bool isPolar = false, string rounding = "F1", bool isGroup = false, CalculationType calcType = CalculationType.Shot)
        {
            Name = name;
            Unit = unit;
            Category = category;
            Rounding = rounding;
            Polar = isPolar;
            GroupParameter = isGroup;
            CalculationType = calcType;
        }
        #endregion

        #region public methods

        /// <summary>
        /// The only way to change a property after creation; DataInfo.GetUnit reads Unit through
        /// its reference, so it picks up the new text.
        /// </summary>
        public void SetUnitText(string unit)
        {
            Unit = unit;
        }
        #endregion
    }
}
