// Base asset of workflows, views, report modules and save data, found by its GUID key.
using System;
using UnityEngine;

namespace Zenlanix.Tools
{
    public class DataModel : ScriptableObject, IGuid, IMongoModel
    {
        [SerializeField]
        private string stringKey = string.Empty;

        private Guid guidKey;

        /// <summary>
        /// Reads the GUID from the key set on the asset; an unparsable key gives Guid.Empty.
        /// </summary>
        public virtual void Initialize()
        {
            Guid.TryParse(stringKey, out guidKey);
        }

        public string GetKey()
        {
            return stringKey;
        }

        public Guid GetGuidKey()
        {
            if (guidKey == Guid.Empty)
            {
                Guid.TryParse(stringKey, out guidKey);
            }
            return guidKey;
        }

        public void SetGuidKey(Guid guid)
        {
            stringKey = guid.ToString();
            guidKey = guid;
        }
    }
}
