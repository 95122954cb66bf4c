/*
 * Builds one club record from a row of a two-dimensional CSV table whose row 0 holds column
 * headers. ConvertRow walks every column, matches the header text to a property's AttributeName,
 * and converts the cell in the chosen row to that property's type, so column order in the file
 * does not matter. Headers that match no property are skipped, and properties with no matching
 * column keep their defaults.
 */
using Scripts.Data.PerformanceFittingData;
using System;
using System.Globalization;
using System.Reflection;

namespace Assets.Scripts.Zenlanix.PerformanceFitting.Data
{
    public class PerformanceFittingClubsData
    {
        private const string Comma = ",";

        private const string Dot = ".";

        private const string Format = "en-US";

        [AttributeName("Id")]
        public string ClubId { get; set; }

        [AttributeName("ClubHead_Id")]
        public string ClubHeadId { get; set; }

        [AttributeName("Shaft_Id")]
        public string ShaftId { get; set; }

        [AttributeName("Grip_Id")]
        public string GripId { get; set; }

        [AttributeName("YearManufactured")]
        public int YearManufactured { get; set; }

        [AttributeName("Brand")]
        public string Brand { get; set; }

        [AttributeName("Class")]
        public string Class { get; set; }

        public void ConvertRow(string[,] data, int index)
        {
            // GetLength(1) is the column count; the caller must pass an index below GetLength(0),
            // and index 0 would copy the header text itself.
            for (int i = 0; i < data.GetLength(1); i++)
            {
                if (!String.IsNullOrEmpty(data[0, i]))
                {
                    // Matching is exact and case-sensitive, so a header "brand" would not fill
                    // Brand; with two columns of the same header the later one wins.
                    var prop = GetPropertyByAttrName(data[0, i]);
                    if (prop != null)
                    {
                        if (prop.PropertyType == typeof(string))
                        {
                            // The cell's string is stored unchanged.
                            prop.SetValue(this, data[index, i]);
                        }
                        else if (prop.PropertyType == typeof(int))
                        {
                            try
                            {
                                // Empty or unparsable text becomes 0: "" gives 0, "abc" makes
                                // int.Parse throw and the catch stores 0, and "12" gives 12.
                                prop.SetValue(this, String.IsNullOrEmpty(data[index, i]) ? 0 : int.Parse(data[index, i]));
                            }
                            catch
                            {
                                prop.SetValue(this, 0);
                            }
                        }
                        else if (prop.PropertyType == typeof(float))
                        {
                            try
                            {
                                string strData = data[index, i];
                                if (String.IsNullOrEmpty(strData))
                                {
                                    prop.SetValue(this, 0);
                                }
                                else
                                {
                                    // A decimal comma is turned into a dot so "1,5" and "1.5" both
                                    // parse as 1.5 under the en-US culture.
                                    if (strData.Contains(Comma))
                                    {
                                        strData = strData.Replace(Comma, Dot);
                                    }
                                    float number = 0;
                                    var cult = new CultureInfo(Format);
                                    number = float.Parse(strData, NumberStyles.Float, cult);
                                    prop.SetValue(this, number);
                                }
                            }
                            catch (Exception)
                            {
                                prop.SetValue(this, 0);
                            }
                        }
                    }
                }
            }
        }

        private PropertyInfo GetPropertyByAttrName(String name)
        {
            PropertyInfo prop = null;
            // Every call scans all public properties and their attributes, so converting a table
            // costs a scan per cell; the first match wins.
            foreach (var propertyInfo in this.GetType().GetProperties())
            {
                foreach (var attribute in propertyInfo.GetCustomAttributes(true))
                {
                    AttributeName authAttribute = attribute as AttributeName;
                    if (authAttribute != null)
                    {
                        if (authAttribute.name == name)
                        {
                            prop = propertyInfo;
                            return prop;
                        }
                    }
                }
            }

            return prop;
        }
    }
}
