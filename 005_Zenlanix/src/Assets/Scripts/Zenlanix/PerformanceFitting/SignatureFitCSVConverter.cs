/*
 * Loads three encrypted CSV files from the persistent data folder, decrypts them and turns their
 * rows into arrays of heads, clubs and shaft records. The constructor reads and decrypts all three
 * files at once, so it throws if any file is missing. Each Convert method parses its text into a
 * two-dimensional array with CSVReader, skips the header row and lets a new record fill itself
 * from each remaining row. Any exception during conversion is logged and turns into a null result
 * instead of propagating.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Scripts.Data.PerformanceFittingData;
using Zenlanix.Data.Encryption;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data;
using UnityEngine;
using Assets.Scripts.Data.PerformanceFitting;

namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public class SignatureFitCSVConverter
    {
        private const string DirectoryPath = "/PerformanceFitting/";

        private const string HeadsPath = "PerformanceFittingHeads.csv";

        private const string ClubsPath = "PerformanceFittingClubs.csv";

        private const string ShaftPath = "PerformanceFittingShafts.csv";

        /// <summary>
        /// Row 0 of each table holds the headers, so conversion starts at row 1; a header-only file
        /// yields an empty array.
        /// </summary>
        private const int HeaderSkip = 1;

        private string _dataString = "";

        private string _clubsData = "";

        private string _shaftData = "";

        public SignatureFitCSVConverter()
        {
            _dataString = GetHeadsData();
            _clubsData = GetClubsData();
            _shaftData = GetShaftData();
        }

        /// <summary>
        /// Convert a raw data from CSV to the ClubsSuggestionData array class.
        /// </summary>
        /// <returns>ClubsSuggestionData array.</returns>
        public async Task<ClubsSuggestionData[]> ConvertSuggestionDataAsync()
        {
            try
            {
                // The heads text comes through GetRawData, while clubs and shafts use their fields
                // directly; either way it is text decrypted in the constructor.
                var rowData = await GetArrayFromString(GetRawData());
                var rowCount = rowData.GetLength(0);
                var dataList = new List<ClubsSuggestionData>();
                
                for (var i = HeaderSkip; i < rowCount; i++)
                {
                    var performance = new ClubsSuggestionData();
                    // The whole array is passed with the row index because the record reads its
                    // column names from row 0.
                    performance.ConvertRow(rowData, i);
                    dataList.Add(performance);
                }
                return dataList.ToArray();
            }
            catch (Exception e)
            {
                // Only the message is logged and the method returns null, so callers must check
                // for null rather than catch.
                Debug.Log(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Convert a raw data from CSV to the PerformanceFittingClubs data array class
        /// </summary>
        /// <returns>PerformanceFittingClubsData array.</returns>
        public async Task<PerformanceFittingClubsData[]> ConvertClubsDataAsync()
        {
            try
            {
                var rowData = await GetArrayFromString(_clubsData);
                var rowCount = rowData.GetLength(0);
                var dataList = new List<PerformanceFittingClubsData>();
                
                for (var i = HeaderSkip; i < rowCount; i++)
                {
                    var performance = new PerformanceFittingClubsData();
                    performance.ConvertRow(rowData, i);
                    dataList.Add(performance);
                }
                return dataList.ToArray();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            return null;
        }

        /// <summary>
        /// Convert a raw data from CSV to the PerformanceFittingShaft data array class
        /// </summary>
        /// <returns>PerformanceFittingShaftData array.</returns>
        public async Task<PerformanceFittingShaftData[]> ConvertShaftDataAsync()
        {
            try
            {
                var rowData = await GetArrayFromString(_shaftData);
                var rowCount = rowData.GetLength(0);
                var dataList = new List<PerformanceFittingShaftData>();
                
                for (var i = HeaderSkip; i < rowCount; i++)
                {
                    var performance = new PerformanceFittingShaftData();
                    performance.ConvertRow(rowData, i);
                    dataList.Add(performance);
                }
                return dataList.ToArray();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            return null;
        }

        public string GetRawData()
        {
            return _dataString;
        }

        public async Task<string[,]> GetArrayFromString(string data)
        {
            // Rows come back as the first dimension and columns as the second, which is how the
            // loops above read GetLength(0) and each record reads its cells.
            return await CSVReader.Get2DArrayFromDataString(data);
        }

        private string GetHeadsData()
        {
            return ReadDataFromFile(HeadsPath);
        }

        private string GetClubsData()
        {
            return ReadDataFromFile(ClubsPath);
        }

        private string GetShaftData()
        {            
            return ReadDataFromFile(ShaftPath);
        }

        private string ReadDataFromFile(string fileName)
        {
            // For example, the clubs file resolves to
            // persistentDataPath/PerformanceFitting/PerformanceFittingClubs.csv.
            var path = Application.persistentDataPath + DirectoryPath + fileName;
            if (File.Exists(path))
            {
                var pswd = File.ReadAllText(path);
                EncryptionController encryption = new EncryptionController();
                // The file holds encrypted text, which DecryptBlob turns back into the plain CSV
                // text later given to CSVReader.
                return encryption.DecryptBlob(pswd);
            }
            throw new FileNotFoundException("File with heads data not found. Path: " + path);
        }
    }
}
