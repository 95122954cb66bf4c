/*
 * Picks the calibration service base URL once, at construction, from the config file in the newest
 * calibration folder for today's date. Folder names are probed upward from index 1 until one is
 * missing, and the last existing one is read. The file's ServerEndpoint text then selects a dev,
 * test or production URL. Any read or parse failure is logged and swallowed, so construction does
 * not throw. ServiceBaseUrl stays null when no file is found or the file deserializes to null.
 */
using System;
using System.Linq;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Sockets;

namespace CydeRel.Services
{
    /// <summary>
    /// Reads the server endpoint from the calibration configuration file
    /// </summary>
    public class HttpServiceConfiguration : IHttpServiceConfiguration
    {
        #region For Setting Endpoints



        private const string ProductionServiceMainUrl = 
            "https://calibration.example/";
            
        private const string TestServiceTestUrl = 
            "https://calibration-staging.example/";

        private const string DevServiceTestUrl = "http://calibration-dev.example/HawkCal/";

        private const string DevTextValue = "dev";
        private const string TestTextValue = "test";
        private const string ProdTextValue = "prod";

        /// <summary>
        /// Used by DetermineSeverEndpoint when the configured endpoint text is empty or matches
        /// none of the three keywords.
        /// </summary>
        private string defaultServiceUrl = TestServiceTestUrl;

        #endregion For Setting Endpoints

        /// <summary>
        /// Configuration constructor
        /// </summary>
        public HttpServiceConfiguration()
        {
            // Does file I/O inside the constructor; the URL is fixed from then on, since its
            // setter is private.
            ReadConfigurationFile();
        }

        /// <summary>
        /// Base Service URL
        /// </summary>
        public string ServiceBaseUrl { get; private set; }

        private void ReadConfigurationFile()
        {
            try
            {
                // start with most recent
                var folderPrefix = UniversalConstantMembers.CalibrationFolderName;
                // Uses today's local date, so folders from earlier days are never searched.
                var folderSuffix = DateTime.Now.ToString(UniversalConstantMembers.CalibrationFileDateFormat);

                var index = 1;
                // Walks indices 1, 2, 3 and so on until a folder is missing, then steps back one;
                // if _1 and _2 exist, _3 is missing and _2 is read. If _1 is missing, index 0 is
                // tried.
                while (true)
                {
                    var nameOfFolderToUse = string.Format("{0}{1}_{2}", folderPrefix, folderSuffix, index);

                    if (!Directory.Exists(Path.Combine(Application.persistentDataPath, nameOfFolderToUse)))
                    {
                        index--;
                        nameOfFolderToUse = string.Format("{0}{1}_{2}", folderPrefix, folderSuffix, index);

                        string jsonParentPath = Path.Combine(Path.Combine(Application.persistentDataPath,
                            @nameOfFolderToUse), UniversalConstantMembers.ConfigFileName);

                        // A missing file or a null model leaves ServiceBaseUrl unset.
                        if (File.Exists(jsonParentPath))
                        {
                            var configFileModel =
                                JsonConvert.DeserializeObject<ConfigurationDataModel>(File.ReadAllText(jsonParentPath));

                            if (configFileModel != null)
                            {
                                DetermineSeverEndpoint(configFileModel.ServerEndpoint);

                                LogProcessor.Log($"{nameof(HttpServiceConfiguration)}", $"Config file read: server endpoint = " +
                                             $"{ServiceBaseUrl}" + $" => {jsonParentPath}", isError: false);
                            } 
                        }
                        return;
                    }
                    
                    index++;
                }
            }
            catch (Exception e)
            {
                LogProcessor.Log($"{nameof(HttpServiceConfiguration)}", $"Failed get config file: " + $"{e.Message}",
                    isError: false);
            }
        }


        /// <summary>
        /// Matching is trimmed and case-insensitive, so " PROD " selects the production URL; null,
        /// empty or unknown text leaves the default test URL set in the first line.
        /// </summary>
        private void DetermineSeverEndpoint(string val)
        {
            ServiceBaseUrl = defaultServiceUrl;
            
            if (!string.IsNullOrEmpty(val))
            {
                var trimmedLowerCase = val.ToLower().Trim();

                if (trimmedLowerCase == DevTextValue)
                {
                    ServiceBaseUrl = DevServiceTestUrl;
                }
                else if (trimmedLowerCase == TestTextValue)
                {
                    ServiceBaseUrl = TestServiceTestUrl;
                }
                else if (trimmedLowerCase == ProdTextValue)
                {
                    ServiceBaseUrl = ProductionServiceMainUrl;
                }
            }
        }
    }
}
