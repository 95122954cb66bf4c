/*
 * Fills one ClubsSuggestionData from one row of a string grid whose row 0 holds column headers.
 * ConvertRow matches each header to a property through its AttributeName, using
 * GetPropertyByAttrName, and converts the cell in the requested row to that property's type.
 * Columns with an empty header or no matching attribute are skipped.
 */
using System;
using System.Reflection;
using Assets.Scripts.Data.PerformanceFittingData;
using Zenlanix.Tools;
using UnityEngine;

namespace Scripts.Data.PerformanceFittingData
{
    public class ClubsSuggestionData : IConvertable
    {
        /// <summary>
        /// The float branch uses comma, dot and the en-US culture to accept comma decimals; the
        /// bool branch uses yesValue and noValue.
        /// </summary>
        const string comma = ",";
        const string dot = ".";
        const string culturalType = "en-US";
        const string yesValue = "yes";
        const string noValue = "no";
        [AttributeName("Id")]
        public string ClubHeadId { get; set; }
        [AttributeName("YearManufactured")]
        public int YearManufactured { get; set; }
        [AttributeName("Type")]
        public string ClubType { get; set; } // type of club : driver, wood, iron , wedge, putter, hybrid
        [AttributeName("Brand")]
        public string Brand { get; set; }
        [AttributeName("Model")]
        public string Model { get; set; }
        [AttributeName("StatedLoft")]
        public float Loft { get; set; }
        [AttributeName("Family")]
        public string Family { get; set; }
        [AttributeName("IsAvailableLeftHanded")]
        public bool IsLeftHanded { get; set; }
        [AttributeName("IsAvailableRightHanded")]
        public bool IsRightHanded { get; set; }
        /// <summary>
        /// index is the data row and must lie within the grid's first dimension; row 0 is only read
        /// as headers. A cell that fails to convert is logged and stored as 0 or false. A bool cell
        /// holding yes or no is rewritten in the caller's grid.
        /// </summary>
        public void ConvertRow(string[,] data, int index)
        {
            for (int i = 0; i < data.GetLength(1); i++)
            {
                if (string.IsNullOrEmpty(data[0, i])) continue;
                // The reflection lookup runs again for every column on every call.
                PropertyInfo clubProperty = GetPropertyByAttrName(data[0, i]);
                if (clubProperty != null)
                {
                    if (clubProperty.PropertyType == typeof(string))
                    {
                        clubProperty.SetValue(this, data[index, i]);
                    }
                    else if (clubProperty.PropertyType == typeof(int))
                    {
                        try
                        {
                            // An empty cell becomes 0; int.Parse uses the current culture, and any
                            // parse failure lands in the catch below.
                            clubProperty.SetValue(this, string.IsNullOrEmpty(data[index, i]) ? 0 : int.Parse(data[index, i]));
                        }
                        catch
                        {
                            Zenlanix.Tools.Logger.LogError("Can't parse value of int");
                            clubProperty.SetValue(this, 0);
                        }
                    }
                    else if (clubProperty.PropertyType == typeof(bool))
                    {
                        try
                        {
                            // Case-insensitive yes or no is rewritten to the bool's string form,
                            // e.g. "Yes" becomes "True", so bool.Parse accepts it; a null cell
                            // throws here and is stored as false by the catch.
                            if (data[index, i].ToLower() == yesValue)
                            {
                                data[index, i] = true.ToString();
                            }
                            else
                            {
                                if (data[index, i].ToLower() == noValue)
                                {
                                    data[index, i] = false.ToString();
                                }
                            }
                            // An empty cell gives false without calling bool.Parse.
                            clubProperty.SetValue(this, !string.IsNullOrEmpty(data[index, i]) && bool.Parse(data[index, i]));
                        }
                        catch
                        {
                            Debug.LogError("Can't parse value of int");
                            clubProperty.SetValue(this, false);
                        }
                    }
                    else if (clubProperty.PropertyType == typeof(float))
                    {
                        try
                        {
                            string cellValue = data[index, i];
                            if (string.IsNullOrEmpty(cellValue))
                            {
                                clubProperty.SetValue(this, 0);
                                // continue skips the parse for this column and moves to the next
                                // header.
                                continue;
                            }
                            float value = 0;
                            // E.g. "10,5" becomes "10.5" and parses as 10.5 under en-US rules,
                            // whatever the device's culture.
                            if (cellValue.Contains(comma))
                            {
                                cellValue = cellValue.Replace(comma, dot);
                            }
                            var ci = new System.Globalization.CultureInfo(culturalType);
                            value = float.Parse(cellValue, System.Globalization.NumberStyles.Float, ci);
                            clubProperty.SetValue(this, value);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("Can't parse value of float " + e.Message + " " + data[index, i] + " index " + index.ToString());
                            clubProperty.SetValue(this, 0);
                        }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Scans public properties and their attributes, returning the first property whose
        /// AttributeName name equals the header exactly, case-sensitive, or null when none matches.
        /// </summary>
        private PropertyInfo GetPropertyByAttrName(string name)
        {
            PropertyInfo res = null;
            var type = GetType();
            // find the property decorated with an attribute with a specific name
            foreach (var property in type.GetProperties())
            {
                foreach (var attributeData in property.GetCustomAttributes(true))
                {
                    var data = attributeData as AttributeName;
                    if (data != null && data.name == name)
                    {
                        res = property;
                        return res;
                    }
                }
            }
            return res;
        }
    }
}
