/*
 * Describes a configurable view as an asset. It holds a name and description for display, the
 * prefab that is created for the view, and the settings asset that goes with it.
 */
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "ConfiguredView-", menuName = "Zenlanix/Workflows/ConfiguredView")]
    public class ConfiguredView : DataModel, IDescription
    {
        [SerializeField, TextArea]
        private string viewName;
        [SerializeField, TextArea]
        private string viewDescription;

        [SerializeField]
        private GameObject viewPrefab;
        [SerializeField]
        private ConfiguredViewSettings viewSettings;

        /// <summary>
        /// Read-only accessors that return whatever was assigned in the inspector, which may be
        /// null.
        /// </summary>
        public GameObject GetViewPrefab => viewPrefab;
        public ConfiguredViewSettings GetViewSettings => viewSettings;

        public string GetName()
        {
            return viewName;
        }

        public string GetDescription()
        {
            return viewDescription;
        }

    }
}
