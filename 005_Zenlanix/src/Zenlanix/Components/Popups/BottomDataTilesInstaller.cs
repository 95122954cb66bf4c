/*
 * Zenject installer that binds the coordinator and exposes the serialized view controller instance
 * for injection.
 */
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class BottomDataTilesInstaller : PrefabInstallerBase
    {
        [SerializeField] BottomDataTilesController _viewController;

        public override void InstallBindings()
        {
            BindCoordinator<BottomDataTilesCoordinator>();

            Container.Bind<BottomDataTilesController>().FromInstance(_viewController);
        }

        protected void OnValidate()
        {
            // Fills _viewController from a component on the same GameObject.
            TryGetComponent(out _viewController);
        }
    }
}
