/*
 * Wraps a single layout prefab in an asset created from the asset menu and exposes it read-only
 * through GetLayoutPrefab; the prefab is null until it is set in the inspector.
 */
using UnityEngine;

namespace Zenlanix.Workflows
{
    [CreateAssetMenu(fileName = "Layout-", menuName = "Zenlanix/Workflows/Layout")]
    public class Layout : ScriptableObject
    {
        [SerializeField]
        private GameObject layoutPrefab = null;

        public GameObject GetLayoutPrefab => layoutPrefab;
    }
}
