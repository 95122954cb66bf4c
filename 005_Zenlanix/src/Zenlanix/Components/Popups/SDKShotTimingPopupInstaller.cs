/*
 * Binds the popup's coordinator and its view controller into the Zenject container, and OnValidate
 * refills the serialized controller reference from the same GameObject whenever the editor
 * validates the component.
 */
using Zenlanix.Base;
using Zenject;

namespace Zenlanix.Components.Popups
{
    public class SDKShotTimingPopupInstaller : PrefabInstallerBase
    {
        [UnityEngine.SerializeField]
        private SDKShotTimingPopupController _viewController;

        public override void InstallBindings()
        {
            this.BindCoordinator<SDKShotTimingPopupCoordinator>();
            Container.Bind<SDKShotTimingPopupController>().FromInstance(_viewController);
        }

        protected void OnValidate()
        {
            TryGetComponent(out _viewController);
        }
    }
}
