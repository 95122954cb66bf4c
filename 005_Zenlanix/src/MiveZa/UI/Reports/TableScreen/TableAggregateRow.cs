/*
 * Fills an aggregate table row with one italic cell per shot parameter. The cells show either the
 * group's averages or its standard deviations prefixed with "±", and the method also sets the
 * label text and the colors. The row remembers which of the two it last showed, along with the
 * group and columns, so UpdateAggregateValues can redraw it after the data changes. Each redraw
 * removes every cell except the first child, which is the label, and inserts new cells right after
 * it.
 */
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;

namespace MiveZa.UI.Reports.TableScreen
{
    public class
        TableAggregateRow : TableBaseRow
    {
        
        [SerializeField] private TMP_Text label;
        [SerializeField] private TextSwapComponent labelSwapComponent;
        [SerializeField] private GameObject tableItem;
        [SerializeField] private Color averageTextColor;
        [SerializeField] private TMP_FontAsset aggFont;

        /// <summary>
        /// This is true after SetAverageValues and false after SetAccuracyValues; SetValues leaves
        /// it unchanged.
        /// </summary>
        private bool isAverage;
        const string DefaultAverageText = "Average";
        const string DefaultAccuracyText = "Accuracy";
        public void ClearRow() {
            // Must start at 1 so it doesn't destroy the Label Text component on start
            int remainingChildren = rowLayout.transform.childCount;
            // Starting at index 1 keeps child 0, the label. For example, with a label and three
            // cells, children 1 to 3 are destroyed.
            for (int x = 1; x < remainingChildren; ++x)
            {
                Destroy(rowLayout.transform.GetChild(x).gameObject);
            }
        }
        public void UpdateAggregateValues()
        {
            // One of the Set methods must have run first, because shotGroup and columns are stored
            // only there.
            if (isAverage)
            {
                SetAverageValues(shotGroup, columns);
            }
            else
            {
                SetAccuracyValues(shotGroup, columns);
            }
        }
        public override void SetAverageValues(ShotGroup group, List<ShotParameter> parameters) {
            isAverage = true;
            shotGroup = group;
            columns = parameters;         
            ClearRow();
            label.alignment = TextAlignmentOptions.Midline;
            labelSwapComponent.SetDefaultText(DefaultAverageText);
            // Add Aggregate Info
            for (int i = 0; i < parameters.Count; i++) {
                var parameter = parameters[i];         
                GameObject cell = Instantiate(tableItem, rowLayout.transform);
                // Index i + 1 keeps the label at position 0, so column 0 goes to position 1,
                // column 1 to position 2, and so on.
                cell.transform.SetSiblingIndex(i + 1);

                var dispInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(group, parameter, CalculationType.Average);
                dispInfo.SetCalculation(CalculationType.Average);
                var stringValue = dispInfo.DisplayValue();
                
                var text = cell.GetComponentInChildren<TMP_Text>();
                text.text = stringValue;
                text.font= aggFont;
                text.fontStyle = FontStyles.Italic;

            }
            SetAllTextColour(averageTextColor);

            // The background uses the last entry in rowColors, so rowColors must not be empty.
            SetRowBackgroundColor(rowColors[rowColors.Length-1]);
        }
        
        public override void SetAccuracyValues(ShotGroup group, List<ShotParameter> parameters) {
            isAverage = false;
            shotGroup = group;
            columns = parameters;
            ClearRow();
            label.alignment = TextAlignmentOptions.Midline;
            labelSwapComponent.SetDefaultText(DefaultAccuracyText);
            // Add Aggregate Info
            for (int i = 0; i < parameters.Count; i++) {
                var parameter = parameters[i];         
                GameObject cell = Instantiate(tableItem, rowLayout.transform);
                cell.transform.SetSiblingIndex(i + 1);

                var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
                var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(group, parameter, CalculationType.StdDev);
                dataInfo.SetCalculation(CalculationType.StdDev);
                // The standard deviation is formatted with the parameter's Rounding setting
                // instead of DisplayValue, and then gets the ± prefix.
                var stringValue = dataInfo.GetValue().ToString(displayInfo.Rounding);
                // Add the + - 
                var withPlusMinus = "±" + stringValue;
                var text = cell.GetComponentInChildren<TMP_Text>();
                text.text = withPlusMinus;
                text.font= aggFont;
                text.fontStyle = FontStyles.Italic;
            }            
            
            SetAllTextColour(averageTextColor);          
            SetRowBackgroundColor(rowColors[rowColors.Length-1]);
        }
        
        /// <summary>
        /// Fills the cells with any calculation type but does not store the group, columns or mode,
        /// so a later UpdateAggregateValues redraws the last average or accuracy setup instead. It
        /// reads the text component from the cell object itself rather than from a child, and it
        /// leaves the label and colors unchanged.
        /// </summary>
        public void SetValues(ShotGroup group, List<ShotParameter> parameters, CalculationType calcType)
        {
            ClearRow();
            
            for (int i = 0; i < parameters.Count; i++) {
                var parameter = parameters[i];         
                GameObject cell = Instantiate(tableItem, rowLayout.transform);
                cell.transform.SetSiblingIndex(i + 1);
                    
                var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
                var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(group, parameter, calcType);
                dataInfo.SetCalculation(calcType);
                var stringValue = dataInfo.DisplayValue();
                
                var text = cell.GetComponent<TMP_Text>();
                text.text = stringValue;
                text.font= aggFont;
                text.fontStyle = FontStyles.Italic;
            }
        }

    }
}
