/*
 * Saves the shot parameter used for the shot tree's average, Carry by default, as ShotTreeConfig
 * JSON. Deserialize reads it back as this concrete type, and a null from the as cast makes
 * SaveLibrary keep the asset.
 */
using System.IO;
using Zenlanix.UnitDisplay;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "ShotTreeConfigDataModel-", menuName = "Zenlanix/Saving/ShotTreeConfigDataModel")]
    public class ShotTreeConfigDataModel : SaveDataModel
    {
        const string FileName = "ShotTreeConfig";

        public override string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public SaveLibrary SaveLibrary;
        public ShotParameter AvgParameter = ShotParameter.Carry;

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(ShotTreeConfigDataModel)) as ShotTreeConfigDataModel;
        }
    }
}
