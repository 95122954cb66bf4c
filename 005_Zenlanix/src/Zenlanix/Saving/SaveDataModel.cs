/*
 * Abstract base for saved data: each subclass names its persistent JSON file and rebuilds an
 * instance from a reader using a given serializer.
 */
using System.IO;
using Zenlanix.Tools;
using Newtonsoft.Json;

namespace Zenlanix.Saving
{
    public abstract class SaveDataModel : DataModel
    {   
        public static System.Action OnVariablesChanged;
        
        public abstract string PersistentJsonFileName { get; }
        public abstract SaveDataModel Deserialize(JsonSerializer jsonSerializer, StreamReader file);
    }
}
