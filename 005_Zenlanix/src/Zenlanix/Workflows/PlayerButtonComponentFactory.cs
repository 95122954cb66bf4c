/*
 * Creates player buttons from a prefab through the Zenject container, so each new instance gets
 * its dependencies injected and sits under the given parent.
 */
using Zenject;
using UnityEngine;

namespace Zenlanix.Workflows
{
    public class PlayerButtonComponentFactory : PlaceholderFactory<GameObject,Transform, GameObject>
    {
        private DiContainer _container;
        
        public PlayerButtonComponentFactory(DiContainer container)
        {
            _container = container;
        }

        public override GameObject Create(GameObject prefab,  Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent);
        }
    }
}
