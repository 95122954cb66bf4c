/*
 * Registers with the container the coordinator, one eagerly created data aggregator, and the
 * controller instance assigned on this GameObject.
 */
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class AddDeviceSetupInstaller :
        PrefabInstallerBase
    {
        [SerializeField] private AddDeviceSetupController _viewController;

        public override void InstallBindings()
        {
            BindCoordinator<AddDeviceSetupCoordinator>();
            Container.BindInterfacesAndSelfTo<AddDeviceSetupDataAggregator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AddDeviceSetupController>().FromInstance(_viewController);
        }

        protected void OnValidate()
        {
            // In the editor, fills the controller field from this GameObject's own component.
            TryGetComponent(out _viewController);
        }
    }
}
