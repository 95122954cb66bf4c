/*
 * Keeps the table's shot parameter list for each container id in TableConfig JSON. GetConfig finds
 * the entry for an id, or creates one with eight default parameters and adds it to TableConfigs.
 * The returned ParameterConfig is therefore the stored one, and edits to it are saved. Deserialize
 * reads the file back as this type.
 */
using System.Collections.Generic;
using System.IO;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "TableConfigDataModel-", menuName = "Zenlanix/Saving/TableConfigDataModel")]
    public class TableConfigDataModel : ShotParameterConfigDataModel
    {
        const string FileName = "TableConfig";

        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public List<ParameterConfig> TableConfigs;

        public override ParameterConfig GetConfig(string id = "")
        {
            if (TableConfigs == null)
            {
                TableConfigs = new List<ParameterConfig>();
            }

            // Exact id match, and the first entry wins if the file holds duplicates.
            var output = TableConfigs.Find(config => { return config.ContainerId == id; });
            if (output == null)
            {
                output = new ParameterConfig();
                output.ContainerId = id;

                // Default order for new containers only, from club speed first to offline last.
                // Entries loaded from JSON keep their saved list.
                output.parameters = new List<ShotParameter>()
                {
                    ShotParameter.ClubSpeed,
                    ShotParameter.BallSpeed,
                    ShotParameter.Efficiency,
                    ShotParameter.LaunchAngle,
                    ShotParameter.SpinAxis,
                    ShotParameter.TotalSpin,
                    ShotParameter.Carry,
                    ShotParameter.Offline
                };

                TableConfigs.Add(output);
            }

            return output;
        }

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(TableConfigDataModel)) as TableConfigDataModel;
        }
    }
}
