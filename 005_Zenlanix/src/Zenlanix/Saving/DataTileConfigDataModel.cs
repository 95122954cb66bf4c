/*
 * Stores the shot parameter lists for data tiles, one per container, in DataTileConfig JSON, and
 * serves them through the ShotParameterConfigDataModel GetConfig contract. GetConfig finds or
 * creates an entry by container id, and new entries start with an empty parameter list.
 * SetPerformanceFittingParameters overwrites an existing entry's list with a fixed set of nine
 * parameters. Deserialize skips reading the file when the LogOut player pref is set and returns
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlayerPrefUtils;
using Zenlanix.UnitDisplay;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "DataTileConfigDataModel-", menuName = "Zenlanix/Saving/DataTileConfigDataModel")]
    public class DataTileConfigDataModel : ShotParameterConfigDataModel
    {
        const string SecondScreenId = "SecondScreen";
        const string FileName = "DataTileConfig";
        public override string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public List<DataTileConfig> TileConfigs;

        /// <summary>
        /// Find-or-create by exact id, and the first match wins. The new DataTileConfig is added
        /// before it is returned, so later calls get the same stored object.
        /// </summary>
        public override ParameterConfig GetConfig(string id = "")
        {
            if (TileConfigs == null)
            {
                TileConfigs = new List<DataTileConfig>();
            }

            var output = TileConfigs.Find(config => { return config.ContainerId == id; });
            if (output == null)
            {
                output = new DataTileConfig();
                output.ContainerId = id;

                if (id == SecondScreenId)
                {
                    output.parameters = new List<ShotParameter>();
                }
                else
                {
                    output.parameters = new List<ShotParameter>();
                }

                TileConfigs.Add(output);
            }

            return output;
        }

        /// <summary>
        /// Uses TileConfigs and the entry for id directly, with no lazy creation, so GetConfig must
        /// have created that entry first. Replaces the whole list rather than merging, so any
        /// parameters already chosen for that container are discarded.
        /// </summary>
        public void SetPerformanceFittingParameters(string id = "")
        {
            var output = TileConfigs.Find(config => { return config.ContainerId == id; });
            output.parameters = new List<ShotParameter>
                {
                    ShotParameter.BallSpeed,
                    ShotParameter.ClubSpeed,
                    ShotParameter.Efficiency,
                    ShotParameter.LaunchAngle,
                    ShotParameter.TotalSpin,
                    ShotParameter.Carry,
                    ShotParameter.TotalDistance,
                    ShotParameter.Offline,
                    ShotParameter.DispersionArea
                };
        }

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            // With the LogOut flag set this returns null without reading the stream, and
            // SaveLibrary.Initialize then keeps the asset's own values instead of the saved tiles.
            if(StaticAsyncPlayerPrefs.GetBool(Pref.LogOut.ToString()))
                return null;
            else
                return jsonSerializer.Deserialize(file, typeof(DataTileConfigDataModel)) as DataTileConfigDataModel;
        }
    }

    [Serializable]
    public class DataTileConfig : ParameterConfig
    {
        /// <summary>
        /// When a saved entry lacks these keys, Json.NET leaves the initializer value of true in
        /// place.
        /// </summary>
        public bool isDisplayAverageAndAccuracyOn = true;
        public bool isTileViewEnabled = true;
    }
}
