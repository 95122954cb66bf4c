/*
 * Saves isometric view settings for each container to IsoConfig JSON. GetIsoConfig returns the
 * stored IsoConfig for an id, creating and registering one when none exists, so changes made
 * through the returned object are what gets written. Deserialize reads the file back as this type
 * for the save library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Zenlanix.CameraManagment;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "IsoConfigDataModel-", menuName = "Zenlanix/Saving/IsoConfigDataModel")]
    public class IsoConfigDataModel : SaveDataModel
    {
        const string FileName = "IsoConfig";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public List<IsoConfig> IsoConfigs;

        /// <summary>
        /// Same find-or-create pattern as the other config models. A new entry has every toggle
        /// false, linePosition 0 and angle at the enum default, because IsoConfig has no
        /// initializers.
        /// </summary>
        public IsoConfig GetIsoConfig(string id = "")
        {
            if (IsoConfigs == null)
            {
                IsoConfigs = new List<IsoConfig>();
            }

            var output = IsoConfigs.Find(config => { return config.ContainerId == id; });
            if (output == null)
            {
                output = new IsoConfig();
                output.ContainerId = id;
                IsoConfigs.Add(output);
            }

            return output;
        }

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(IsoConfigDataModel)) as IsoConfigDataModel;
        }
    }

    [Serializable]
    public class IsoConfig
    {
        public string ContainerId;

        [Header("Camera Angle")]
        public IsometricViewType angle;

        [Header("Timing")]
        public bool realtime;

        [Header("Target")]
        public bool target;


        [Header("Toggles")]
        public bool dispersion;
        public bool apexGrid;
        public bool distance;
        public bool offline;
        public bool curve;
        public float linePosition;
    }
}
