using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

public static class CSVReader
{

    /// <summary>
    /// Flattens the grid row by row; a 2 by 3 grid puts cell [1,2] at index 1*3+2 = 5.
    /// </summary>
    public static async Task<string[]> GetArray(string path)
    {
        var lines = await Get2DArray(path);
        if (lines == null) { return null; }
        int numX = lines.GetUpperBound(0) + 1;
        int numY = lines.GetUpperBound(1) + 1;

        string[] arr = new string[numX * numY];
        for (int i = 0; i < numX; i++)
        {
            for (int j = 0; j < numY; j++)
            {
                arr[i * numY + j] = lines[i, j];
            }
        }
        return arr;
    }

    public static async Task<string[,]> Get2DArray(string path)
    {
        string file = ReadFileFromPath(path);
        // An unreadable or empty file returns null, because ReadFileFromPath logs errors and
        // returns an empty string.
        if (string.IsNullOrEmpty(file)) { return null; }
        return await GetCSVGrid(file);
    }

    public static async Task<string[,]> Get2DArrayFromDataString(string data)
    {
        if (string.IsNullOrEmpty(data)) { return null; }
        return await GetCSVGrid(data);
    }

    public static string ReadFileFromPath(string path)
    {
        string r = "";
        try
        {
            var readStream = new System.IO.StreamReader(path);
            if (readStream != null)
            {
                r = readStream.ReadToEnd();
                readStream.Close();
                readStream.Dispose();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("StreamReader Exception : " + e);
        }
        return r;
    }

    private static async Task<string[,]> GetCSVGrid(string csvText)
    {
        // Split the csvText by new lines
        // Trim new lines and remove empty results
        string[] lines = csvText.Split(new char[] { '\n' }).Where(x => !string.IsNullOrEmpty(x.Trim())).ToArray();
        int maxLineCount = 0; // We need to know how wide our 2D grid should be, this is the max cell count of all the lines

        // List of all the lines, which will be further split into cells
        List<string[]> listLines = new List<string[]>();

        for (int x = 0; x < lines.Length; x++)
        {
            // For each line, gather all the individual cells
            string[] lineSplit = GetCSVLine(lines[x]);

            // A trailing ';' makes an empty last cell, which is removed so it does not widen the
            // grid.
            if (string.IsNullOrEmpty(lineSplit[lineSplit.Length - 1]))
            {
                Array.Resize(ref lineSplit, lineSplit.Length - 1);
            }

            listLines.Add(lineSplit);

            // Find the highest count, so everything gets the same amount
            // it may result in some extra, unused space on narrower lines, but its better than imbalanced lines
            maxLineCount = Mathf.Max(maxLineCount, lineSplit.Length);
        }

        // Shorter rows leave their extra cells null, not empty.
        string[,] outputGrid = new string[lines.Length, maxLineCount];
        for (int y = 0; y < lines.Length; y++)
        {
            // For each line, get the collection that contains the cells
            // For each cell, store it in the grid array
            string[] currentLine = listLines[y];
            for (int x = 0; x < currentLine.Length; x++)
            {
                outputGrid[y, x] = currentLine[x].ToString();
                // Turns the doubled quotes inside a quoted field back into single quotes.
                outputGrid[y, x] = outputGrid[y, x].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    /* RFC 4180 format
    Fields containing line breaks (CRLF), double quotes, and commas should be enclosed in double-quotes.
    If double-quotes are used to enclose fields, then a double-quote appearing inside a field must be 
    escaped by preceding it with another double quote.
    */
    private static string[] GetCSVLine(string mLine)
    {
        // Cells are split on ';' rather than comma; a quoted cell keeps semicolons and doubled
        // quotes inside it.
        return (from Match m in Regex.Matches(mLine, "(((?<x>(?=[;\\r\\n]+))|\"(?<x>([^\"]|\"\")+)\"|(?<x>[^;\\r\\n]+));?)", RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }

}
