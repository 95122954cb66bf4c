/*
 * Describes the settings for a view as an asset, pairing a display name and description with the
 * prefab that presents those settings; ConfiguredView refers to one of these.
 */
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "ConfiguredViewSettings-", menuName = "Zenlanix/Workflows/ConfiguredViewSettings")]
    public class ConfiguredViewSettings : DataModel, IDescription
    {
        [SerializeField, TextArea]
        private string settingsName;
        [SerializeField, TextArea]
        private string settingsDescription;

        [SerializeField]
        private GameObject settingsPrefab;

        public string GetName()
        {
            return settingsName;
        }

        public string GetDescription()
        {
            return settingsDescription;
        }

        public GameObject GetSettingsPrefab => settingsPrefab;
    }
}
