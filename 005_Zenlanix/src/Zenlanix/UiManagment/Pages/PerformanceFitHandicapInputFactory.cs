/*
 * A Zenject factory that instantiates prefabs under a given parent through the DI container, so
 * the new objects' components receive injected dependencies.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFitHandicapInputFactory : PlaceholderFactory<GameObject, Transform, GameObject>
    {
        private DiContainer _container;

        public PerformanceFitHandicapInputFactory(DiContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Replaces the placeholder factory's default creation with DiContainer.InstantiatePrefab.
        /// </summary>
        public override GameObject Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent);
        }
    }
}
