/*
 * Fills a shaft record from one row of a CSV table parsed into a two-dimensional array, taking the
 * headers from row 0. For each column, ConvertRow looks up the property whose AttributeName equals
 * the header and copies or converts the cell in the requested row. All five mapped properties are
 * strings, so each cell is stored as text; the int and float branches apply only to properties of
 * those types.
 */
using Scripts.Data.PerformanceFittingData;
using System;
using System.Globalization;
using System.Reflection;

namespace Assets.Scripts.Zenlanix.PerformanceFitting.Data
{
    public class PerformanceFittingShaftData
    {
        private const string Comma = ",";

        private const string Dot = ".";

        private const string Format = "en-US";

        /// <summary>
        /// The header must read "Id(PK)" exactly, parentheses included, for the ID to be filled.
        /// </summary>
        [AttributeName("Id(PK)")]
        public string ShaftId { get; set; }

        /// <summary>
        /// Header names and property names differ: the "Club" column fills ClubBrandId and "Brand"
        /// fills ShaftBrand.
        /// </summary>
        [AttributeName("Club")]
        public string ClubBrandId { get; set; }

        [AttributeName("Brand")]
        public string ShaftBrand { get; set; }

        [AttributeName("Model")]
        public string Model { get; set; }

        [AttributeName("Flex")]
        public string Flex { get; set; }

        public void ConvertRow(string[,] data, int index)
        {
            // Columns are found by header, so reordering columns in the file does not change the
            // result; a blank header skips its column.
            for (int i = 0; i < data.GetLength(1); i++)
            {
                if (!String.IsNullOrEmpty(data[0, i]))
                {
                    var prop = GetPropertyByAttrName(data[0, i]);
                    if (prop != null)
                    {
                        if (prop.PropertyType == typeof(string))
                        {
                            // The cell's string is stored unchanged, whatever it holds.
                            prop.SetValue(this, data[index, i]);
                        }
                        else if (prop.PropertyType == typeof(int))
                        {
                            try
                            {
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
                                    // Commas become dots before en-US parsing, so "2,75" gives
                                    // 2.75.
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
            // Returns the first property whose AttributeName matches; with no match it returns
            // null and ConvertRow ignores the column.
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
