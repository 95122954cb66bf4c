/*
 * Persists club view settings for each container and writes them to ClubConfig JSON. GetClubConfig
 * looks up a ClubConfig by container id. When none exists, it builds one with a default view order
 * and every view toggle on, then adds it to the list. The caller therefore gets the stored
 * instance, and later edits to it are what gets saved. Deserialize lets the save library read the
 * file back as this concrete type. Top, Side, Face and Spin hold the per-metric toggles nested
 * inside each ClubConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "ClubConfigDataModel-", menuName = "Zenlanix/Saving/ClubConfigDataModel")]
    public class ClubConfigDataModel : SaveDataModel
    {
        const string FileName = "ClubConfig";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public List<ClubConfig> ClubConfigs;

        /// <summary>
        /// Creates the list on demand because a fresh asset or a file without the key can leave it
        /// null. Matching is exact string equality, and Find returns the first match. Calls that
        /// omit id all share one entry.
        /// </summary>
        public ClubConfig GetClubConfig(string id = "")
        {
            if (ClubConfigs == null)
            {
                ClubConfigs = new List<ClubConfig>();
            }

            var output = ClubConfigs.Find(config => { return config.ContainerId == id; });
            if (output == null)
            {
                output = new ClubConfig();
                output.ContainerId = id;

                // New entries get this order. The four view toggles still start true from their
                // field initializers.
                output.OrderedViews = new List<ClubSubView>()
                {
                    ClubSubView.Top,
                    ClubSubView.Spin,
                    ClubSubView.Side,
                    ClubSubView.Impact
                };

                // Adding before returning means a second call with the same id finds this entry
                // instead of building another.
                ClubConfigs.Add(output);
            }

            return output;
        }

        /// <summary>
        /// SaveLibrary.ReadJson calls this. The as cast yields null for any other result type, and
        /// SaveLibrary then falls back to the asset.
        /// </summary>
        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(ClubConfigDataModel)) as ClubConfigDataModel;
        }
    }

    [Serializable]
    public class ClubConfig
    {
        public string ContainerId;

        /// <summary>
        /// Has no initializer, so it stays null unless GetClubConfig or the JSON file fills it.
        /// </summary>
        [Header("View Order")]
        public List<ClubSubView> OrderedViews;

        [Header("Views")]
        public bool Top = true;
        public bool Side = true;
        public bool Spin = true;
        public bool Impact = true;

        /// <summary>
        /// One settings object per view. Each is created with the ClubConfig, so they are not null
        /// on new entries.
        /// </summary>
        public Top top = new Top();
        public Side side = new Side();
        public Face face = new Face();
        public Spin spin = new Spin();
    }

    [Serializable]
    public class Top
    {
        /// <summary>
        /// faceToTarget is the only Top toggle that defaults to off.
        /// </summary>
        public bool faceToTarget = false;
        public bool path = true;
        public bool spinAxis = true;
        public bool pushPull = true;
    }

    [Serializable]
    public class Side
    {
        public bool angleOfAttack = true;
        public bool loft = true;
        public bool launchAngle = true;
        public bool totalSpin = true;
    }

    [Serializable]
    public class Face
    {
        // VImpact, HImpact, Lie
        public bool vImpact = true;
        public bool hImpact = true;
        public bool lie = true;
    }
    [Serializable]
    public class Spin
    {
        public bool spinAxis = true;
        public bool totalSpin = true;
    }  
}
