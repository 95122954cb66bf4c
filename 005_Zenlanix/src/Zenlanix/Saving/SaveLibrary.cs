/*
 * Registry that loads every save model asset from its JSON file and hands out the live instances
 * by guid. Initialize must run first. For each asset in saveDataModels it reads
 * <persistentDataPath>/<guid>/<FileName>.json through that model's own Deserialize. It stores the
 * loaded object, or the asset itself when the file is absent, Deserialize returns null, or reading
 * throws. GetSaveDataModel serves entries from that dictionary, and WriteJson saves a model back
 * to the same path. The library also listens for subscription changes to set player management on
 * the settings model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "SaveLibrary-", menuName = "Zenlanix/Saving/SaveLibrary")]
    public class SaveLibrary : ScriptableObject
    {
        /// <summary>
        /// Filled only by Initialize and keyed by each model's guid. Entries are replaced, not
        /// duplicated, so two assets sharing a guid leave the later one.
        /// </summary>
        private Dictionary<Guid, SaveDataModel> saveDataModelDictionary = new();

        [SerializeField]
        private SaveDataModel[] saveDataModels;

        /// <summary>
        /// Returns the dictionary entry, which is the loaded instance rather than the asset when a
        /// file was read, and callers cast it to the concrete type. A lookup before Initialize, or
        /// for a guid with no entry, returns null.
        /// </summary>
        public SaveDataModel GetSaveDataModel(string key)
        {
            Guid keyGuid;
            Guid.TryParse(key, out keyGuid);
            SaveDataModel output;
            saveDataModelDictionary.TryGetValue(keyGuid, out output);
            return output;
        }


        /// <summary>
        /// Fetches settings through the service locator's library, so it edits the same instance
        /// that WriteJson would save. Only the Assistant and Coach levels change
        /// enablePlayerManagement. The other named levels leave it as is, and unknown values are
        /// only logged. The change stays in memory, and nothing here writes it to disk.
        /// </summary>
        private void HandleSubscriptionChange(PRIBEVIO.SubscriptionInfo.SubscriptionLevel subscriptionLevel)
        {
            SettingsDataModel settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(
                SystemGuids.SettingsDataModelGuid) as SettingsDataModel; 
            switch (subscriptionLevel)
            {
                case PRIBEVIO.SubscriptionInfo.SubscriptionLevel.None:
                {
                    break;
                }
                case PRIBEVIO.SubscriptionInfo.SubscriptionLevel.Assistant: // Basic 
                {
                    settingsDataModel.enablePlayerManagement = false; // no features 
                    break;
                }
                case PRIBEVIO.SubscriptionInfo.SubscriptionLevel.Coach: // Pro 
                {
                    settingsDataModel.enablePlayerManagement = true; // all features 
                    break;
                }
                case PRIBEVIO.SubscriptionInfo.SubscriptionLevel.LicenseHolder:
                {
                    break;
                }
                case PRIBEVIO.SubscriptionInfo.SubscriptionLevel.ZaldabexCoach:
                {
                    break;
                }
                default:
                    Tools.Logger.LogError($"Unhandled subscription level: {subscriptionLevel}");
                break;
            }
        }

        public void Initialize()
        {
            // The handler is attached before any model loads, and OnDestroy detaches it.
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += HandleSubscriptionChange;
            // Make sure all save data models exists in json, if not create it
            for (int i = 0; i < saveDataModels.Length; i++)
            {
                SaveDataModel newDefaultModel = saveDataModels[i];
                // Called on the asset before ReadJson uses its guid key and file name to build the
                // path.
                newDefaultModel.Initialize();
                try
                {
                    SaveDataModel loadedModel = ReadJson(newDefaultModel);
                    if (loadedModel)
                    {
                        // Copies the asset's guid key onto the deserialized instance, so the
                        // loaded model is stored under the same guid as its asset and later saved
                        // to the same folder.
                        loadedModel.SetGuidKey(newDefaultModel.GetGuidKey());
                        // Remove then Add replaces any existing entry, so repeated Initialize
                        // calls end with the latest model for each guid.
                        if (!saveDataModelDictionary.ContainsKey(loadedModel.GetGuidKey()))
                        {
                            saveDataModelDictionary.Add(loadedModel.GetGuidKey(), loadedModel);
                        }
                        else
                        {
                            saveDataModelDictionary.Remove(loadedModel.GetGuidKey());
                            saveDataModelDictionary.Add(loadedModel.GetGuidKey(), loadedModel);
                        }
                    }
                    else
                    {
                        // ReadJson returned null, either because no file exists yet or because a
                        // Deserialize override declined to read it, so the asset's own values
                        // serve as the model.
                        if (!saveDataModelDictionary.ContainsKey(newDefaultModel.GetGuidKey()))
                            saveDataModelDictionary.Add(newDefaultModel.GetGuidKey(), newDefaultModel);
                        else
                        {
                            saveDataModelDictionary.Remove(newDefaultModel.GetGuidKey());
                            saveDataModelDictionary.Add(newDefaultModel.GetGuidKey(), newDefaultModel);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A read or parse failure for one model is logged and falls back to the asset,
                    // and the loop carries on with the remaining models.
                    Tools.Logger.LogError(e);
                    if (!saveDataModelDictionary.ContainsKey(newDefaultModel.GetGuidKey()))
                        saveDataModelDictionary.Add(newDefaultModel.GetGuidKey(), newDefaultModel);
                    else
                    {
                        saveDataModelDictionary.Remove(newDefaultModel.GetGuidKey());
                        saveDataModelDictionary.Add(newDefaultModel.GetGuidKey(), newDefaultModel);
                    }
                }
            }
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= HandleSubscriptionChange;
        }

        /// <summary>
        /// Writes the Inspector asset instances, after rerunning their Initialize, not the loaded
        /// dictionary entries. Each failure is logged and the loop continues.
        /// </summary>
        private void WriteAllSaveDataModels()
        {
            for (int i = 0; i < saveDataModels.Length; i++)
            {
                SaveDataModel newDefaultModel = saveDataModels[i];
                newDefaultModel.Initialize();
                try
                {
                    WriteJson(newDefaultModel);
                }
                catch (Exception e)
                {
                    Tools.Logger.LogError(e);
                }
            }
        }

        /// <summary>
        /// For example, a model whose guid prints as G and whose file name is Settings goes to
        /// &lt;persistentDataPath&gt;/G/Settings.json. Any old file is deleted first, and the
        /// folder is created if missing. CreateDirectory does nothing when the folder exists. The
        /// whole model is then written as indented JSON, and exceptions are not caught here.
        /// </summary>
        public void WriteJson(SaveDataModel saveDataModel)
        {
            string path = GetFullPath(saveDataModel);
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            Directory.CreateDirectory(GetDirectoryPath(saveDataModel));

            using (StreamWriter file = File.CreateText(path))
            {
                JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TraceWriter = null });
                serializer.Formatting = Formatting.Indented;
                serializer.Serialize(file, saveDataModel);
            }
        }

        /// <summary>
        /// Returns null when no file exists. Otherwise it delegates to the model's Deserialize so
        /// each subclass picks its concrete type, and any IO or JSON exception propagates to
        /// Initialize's catch.
        /// </summary>
        private SaveDataModel ReadJson(SaveDataModel saveDataModel)
        {
            string path = GetFullPath(saveDataModel);
            if (File.Exists(path))
            {
                using (StreamReader file = File.OpenText(path))
                {
                    JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
                    {
                        TraceWriter = null
                    });

                    return saveDataModel.Deserialize(serializer, file);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Joins SavePaths.persistentDataPath, the guid string and the file name with '/'
        /// separators. GetDirectoryPath must stay in step with this, or WriteJson would create a
        /// different folder from the one it writes into.
        /// </summary>
        private string GetFullPath(SaveDataModel saveDataModel)
        {
            string guidKey = saveDataModel.GetGuidKey().ToString();
            string fileName = saveDataModel.PersistentJsonFileName;
            return SavePaths.persistentDataPath + "/" + guidKey + "/" + fileName + ".json";
        }

        private string GetDirectoryPath(SaveDataModel saveDataModel)
        {
            string guidKey = saveDataModel.GetGuidKey().ToString();
            return SavePaths.persistentDataPath + "/" + guidKey;
        }
    }
}
