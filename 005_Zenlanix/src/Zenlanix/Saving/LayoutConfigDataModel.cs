/*
 * Holds the saved layout as LayoutConfig JSON: a container quantity, the list of view guids,
 * splitter positions and two UI state values. SplitterPosition is a serializable pair of floats
 * kept in that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [Serializable]
    public class SplitterPosition
    {
       [SerializeField] public float x;
        [SerializeField] public float y;

        public SplitterPosition(float X, float Y)
        {
            x = X;
            y = Y;
        }
    }

    [CreateAssetMenu(fileName = "LayoutConfigDataModel-", menuName = "Zenlanix/Saving/LayoutConfigDataModel")]
    public class LayoutConfigDataModel : SaveDataModel
    {
        const string FileName = "LayoutConfig";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        [Header("Containers")]
        public int quantity;
        public List<string> viewGuids;

        [Header("Splitters")]
        public List<SplitterPosition> SplitterPositions;

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(LayoutConfigDataModel)) as LayoutConfigDataModel;
        }

        /// <summary>
        /// Declared after Deserialize but saved like the other public fields. The shot tree starts
        /// expanded and the drag position starts at 0.
        /// </summary>
        public bool shotTreeExpanded = true;
        public float DataTileDragComponentYPosition = 0;
    }
}
