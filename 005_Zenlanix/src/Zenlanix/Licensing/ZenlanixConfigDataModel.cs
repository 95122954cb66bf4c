/*
 * Keeps the application's settings (server address and port, product license key and language) in
 * static fields backed by a JSON file named Config in the parent of the Unity data folder. The
 * first accessor call loads that file into a cached node and copies its settings into the fields;
 * if the file is absent, a new one is written holding the current field defaults. Setters update
 * both the field and the node, then save the whole node through SaveProcessor.
 */
using Zenlanix.Networking;
using Zenlanix.Tools;
using System;
using System.IO;
using UnityEngine;

namespace Zenlanix.Licensing
{
    public static class ZenlanixConfigDataModel
    {
        /// <summary>
        /// These are defaults used when no config file exists, and GetConfigFile overwrites them
        /// with the file's values when it loads one.
        /// </summary>
        private static string _serverFSXLive = Routing.GetServerEndpoint();
        private static string _serverPortFSXLive = Routing.serverPortFSXLive;
        private static string _productLicenseKey = string.Empty;
        private static string _currentLanguage = "English";

        private static string _fileLocation = "/Config";
        /// <summary>
        /// While this is null, every getter and setter goes through GetConfigFile first, so the
        /// file is read or created before any field is returned.
        /// </summary>
        private static SimpleJSON.JSONNode _zenlanixConfig = null;

        public static SimpleJSON.JSONNode GetConfigFile()
        {
            if (_zenlanixConfig != null)
            {
                return _zenlanixConfig;
            }

            string filePath = "";


            filePath = Directory.GetParent(Application.dataPath)?.ToString() + _fileLocation;

            if (File.Exists(filePath))
            {
                _zenlanixConfig = SimpleJSON.JSON.Parse(File.ReadAllText(filePath));

                // Loading replaces the Routing defaults, so values in the file take precedence
                // over the built-in server settings.
                _serverFSXLive = ((string)_zenlanixConfig["settings"]["urlFSXLive"]);
                _serverPortFSXLive = ((string)_zenlanixConfig["settings"]["portFSXLive"]);
                _productLicenseKey = ((string)_zenlanixConfig["settings"]["productLicenseKey"]);
                _currentLanguage = ((string)_zenlanixConfig["settings"]["language"]);
            }
            else
            {
                CreateConfigFile();
            }

            return _zenlanixConfig;
        }

        public static void SetLanguage(string newLanguage)
        {
            if (_zenlanixConfig == null)
            {
                _zenlanixConfig = GetConfigFile();
            }

            _currentLanguage = newLanguage;
            // The whole cached node is saved, not just this key, so any other in-memory changes to
            // it are written as well.
            _zenlanixConfig["settings"]["language"] = _currentLanguage;
            SaveProcessor.SaveFile(_zenlanixConfig, _fileLocation);
        }

        public static string GetLanguage()
        {
            if (_zenlanixConfig == null)
            {
                _zenlanixConfig = GetConfigFile();
            }

            // This holds the file's value after loading, or "English" when a new file was created.
            return _currentLanguage;
        }

        public static string GetProductLicenseKey()
        {
            if (_zenlanixConfig == null)
            {
                _zenlanixConfig = GetConfigFile();
            }

            return _productLicenseKey;
        }

        public static void SetProductLicenseKey(string newLicense)
        {
            if (_zenlanixConfig == null)
            {
                _zenlanixConfig = GetConfigFile();
            }

            _productLicenseKey = newLicense;
            _zenlanixConfig["settings"]["productLicenseKey"] = _productLicenseKey;
            SaveProcessor.SaveFile(_zenlanixConfig, _fileLocation);
        }

        private static SimpleJSON.JSONNode CreateConfigFile()
        {
            try
            {
                string filePath = "";

                // This is the same path GetConfigFile checks, built here with FullName and a
                // literal instead of _fileLocation.
                filePath = Directory.GetParent(Application.dataPath).FullName + "/Config";
                
                var fs = File.Create(filePath);

                // Add some text to file    
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    // An empty JSON object is written so that the parse below yields a node, and
                    // the assignments after it fill in the settings entries.
                    sw.Write("{ }");
                    sw.Flush();
                    sw.Close();
                }

                fs.Close();

                _zenlanixConfig = SimpleJSON.JSON.Parse(File.ReadAllText(filePath));

                _zenlanixConfig["settings"]["urlFSXLive"] = _serverFSXLive;
                _zenlanixConfig["settings"]["portFSXLive"] = _serverPortFSXLive;
                _zenlanixConfig["settings"]["productLicenseKey"] = _productLicenseKey;
                _zenlanixConfig["settings"]["language"] = _currentLanguage;

                // The file now holds "{ }", so SaveProcessor finds a non-empty base file and
                // replaces it with the filled node, keeping the earlier content as the backup.
                SaveProcessor.SaveFile(_zenlanixConfig, _fileLocation);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and null is returned, and GetConfigFile then
                // returns whatever _zenlanixConfig held at that point.
                Zenlanix.Tools.Logger.LogError(ex);
                Zenlanix.Tools.Logger.LogError("Config could not be created.");

                return null;
            }

            return _zenlanixConfig;
        }
    }
}
