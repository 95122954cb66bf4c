/*
 * Parses a CSV text asset from Resources once, in the constructor, into a two-level dictionary of
 * (float, float) pairs that GetConfigurationParameter then only reads. Data rows come in pairs:
 * one row's cells give each pair's first float, and the next row's cells give its second.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class RandomShotConfiguration
{
    private Dictionary<string, Dictionary<string, (float,float)>> Configurations;
    private const string DriverName = "Dr";
    private const string TextAssetString = "Simulator Automation Values";
    public RandomShotConfiguration()
    {
        ReadFromCSVData();
    }
    protected void ReadFromCSVData()
    {
        Configurations = new Dictionary<string, Dictionary<string, (float, float)>>();
        // Creates the inner dictionary on first use of an outer key; a repeated inner key makes
        // Add throw.
        void AddToDictionary(string club, string parameter, float min, float max)
        {
            if (Configurations.ContainsKey(club))
            {

                Configurations[club].Add(parameter, (min, max));
            }
            else
            {
                var newClub = new Dictionary<string, (float, float)>();
                newClub.Add(parameter, (min, max));
                Configurations.Add(club, newClub);
            }
        }
        string[] textFileRows; 
        string[] columnHeaders;
        // get file
        var csvFileTextAsset = Resources.Load<TextAsset>(TextAssetString);
        // get lines
        textFileRows = csvFileTextAsset.text.Split('\n');
        // column names
        columnHeaders = textFileRows[0].Split(',');
        // changed last name driver to a short version
        columnHeaders[columnHeaders.Length - 1] = DriverName; 
        // foreach row pair: a value row followed by its range row
        for(int club = 1; club + 1 < textFileRows.Length; club+=2)
        {
            // With a header, four data rows and a trailing empty line (six entries), rows 1–2 and
            // 3–4 are read and the loop stops at 5, so an unpaired last line is skipped.
            string[] clubArray = textFileRows[club].Split(','),
                clubRange = textFileRows[club + 1].Split(',');
            var clubName = clubArray[0];
            // for each club column
            for (int parameter = 2; parameter < columnHeaders.Length; parameter++)
            {
                // Headers from index 2 become outer keys and column 0 of the row becomes the inner
                // key.
                var propertyName = columnHeaders[parameter];
                // An unparsable cell leaves 0 instead of throwing.
                float.TryParse(clubArray[parameter], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float min);
                float.TryParse(clubRange[parameter], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float max);
                
                AddToDictionary(propertyName, clubName, min, max);

            }
        }
    }

    /**
     * get an average value and a gaussian range value.
     */
    public (float, float) GetConfigurationParameter(string club, string parameter)
    {
        (float, float) value = (0, 0);
        if (Configurations.ContainsKey(club) && Configurations[club].ContainsKey(parameter))
            value =  Configurations[club][parameter];
        // Unknown keys give (0, 0), the same as cells that failed to parse.
        return value;
    }

}
