/*
 * Save model with no fields of its own, written as TestJsonName JSON. It shows the least a
 * subclass supplies: a file name and a Deserialize that returns its own type.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Zenlanix.Saving
{
    [CreateAssetMenu(fileName = "TestDataModel-", menuName = "Zenlanix/Saving/TestDataModel")]
    public class TestDataModel : SaveDataModel
    {
        const string FileName = "TestJsonName";
        override public string PersistentJsonFileName
        {
            get { return FileName; }
        }

        public override SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file)
        {
            return jsonSerializer.Deserialize(file, typeof(TestDataModel)) as TestDataModel;
        }
    }
}
