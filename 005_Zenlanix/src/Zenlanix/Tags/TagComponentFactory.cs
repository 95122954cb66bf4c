/*
 * Zenject factory that instantiates a prefab under a parent through the DI container, which
 * injects the new object, and returns its TagComponent.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Tags
{
    public class TagComponentFactory : PlaceholderFactory<GameObject, Transform, TagComponent>
    {
        private DiContainer _container;
        public TagComponentFactory(DiContainer container)
        {
            _container = container;
        }

        public override TagComponent Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefabForComponent<TagComponent>(prefab, parent);
        }
    }
}
