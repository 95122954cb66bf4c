/*
 * Zenject bindings for the add-device popup prefab: the coordinator, a single eagerly created
 * aggregator, and the serialized view controller instance.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.Popups
{
    public class AddDevicePopupInstaller : PrefabInstallerBase
    {
        [SerializeField]
        private AddDevicePopupController _viewController;

        public override void InstallBindings()
        {
            this.BindCoordinator<AddDevicePopupCoordinator>();
            Container.BindInterfacesAndSelfTo<AddDevicePopupDataAggregator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AddDevicePopupController>().FromInstance(_viewController);
        }
        
        protected void OnValidate()
        {
            // Fills the view field from a controller on the same GameObject, and sets it to null
            // if there is none.
            TryGetComponent(out _viewController);
        }
    }
}
