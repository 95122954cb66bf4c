/*
 * Zenject factory that instantiates a camera prefab under a parent through the DiContainer, so the
 * instance's components get injected, and returns the root's Camera component, or null if there is
 * none.
 */
namespace Zenlanix.CameraManagment
{
    using UnityEngine;
    using Zenject;

    public class CamerasFactory : PlaceholderFactory<GameObject, Transform, Camera>
    {
        private DiContainer _container;

        public CamerasFactory(DiContainer container) => _container = container;

        public override Camera Create(GameObject prefab, Transform parent)
        {
            return _container.InstantiatePrefab(prefab, parent).GetComponent<Camera>();
        }
    }
}
