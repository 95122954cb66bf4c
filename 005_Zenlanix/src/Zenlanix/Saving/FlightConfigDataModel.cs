/*
 * Saves flight view settings for each container to FlightConfig JSON. GetFlightConfig returns the
 * stored FlightConfig for a container id. When none exists, it creates and registers one with
 * field defaults, so edits to the returned object are the ones that get persisted. Deserialize
 * reads the file back as this type for the save library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenlanix.Components.FlightView;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "FlightConfigDataModel-", menuName = "Zenlanix/Saving/FlightConfigDataModel")]
    public class FlightConfigDataModel : SaveDataModel
    {
        const string FileName = "FlightConfig";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public List<FlightConfig> FlightConfigs;

        public FlightConfig GetFlightConfig(string id = "")
        {
            if (FlightConfigs == null)
            {
                FlightConfigs = new List<FlightConfig>();
            }

            // Exact id match, first match wins. New entries get no setup beyond the id, so their
            // toggles are on and the multiplier is 1.
            var output = FlightConfigs.Find(config => { return config.ContainerId == id; });
            if (output == null)
            {
                output = new FlightConfig();
                output.ContainerId = id;
                FlightConfigs.Add(output);
            }

            return output;
        }

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            // A null result from the as cast makes SaveLibrary use the asset instead.
            return jsonSerializer.Deserialize(file, typeof(FlightConfigDataModel)) as FlightConfigDataModel;
        }
    }

    [Serializable]
    public class FlightConfig
    {
        public string ContainerId;
        /// <summary>
        /// New entries leave this at the enum's default value.
        /// </summary>
        public FlightViewType type;

        [Header("Toggles")]
        public bool tracers = true;
        public bool gridLines = true;
        public bool dispersionCircles = true;
        public bool standardDeviationEllipse = true;
        public float standardDeviationMultiplier = 1f;

    }
}
