/*
 * Wraps a panel prefab in an asset created from the asset menu, exposes it through GetPanel, and
 * adds a public isAddToUi flag that can be set in the inspector.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "Panel-", menuName = "Zenlanix/Workflows/Panel")]
    public class Panel : ScriptableObject
    {
        [SerializeField]
        private GameObject panel = null;
        
        public bool isAddToUi;

        public GameObject GetPanel => panel;
    }
}
