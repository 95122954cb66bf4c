/*
 * Zenject installer that binds the popup coordinator and this object's view controller instance.
 */
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class AveragePanelPopupInstaller : PrefabInstallerBase
    {
        [SerializeField] private AveragePanelPopupController _viewController;

        public override void InstallBindings()
        {
            this.BindCoordinator<AveragePanelPopupCoordinator>();
            Container.Bind<AveragePanelPopupController>().FromInstance(_viewController);
        }
        
        /// <summary>
        /// In the editor, fills both serialized references from components on the same GameObject.
        /// </summary>
        protected void OnValidate()
        {
            TryGetComponent(out _viewController);
            TryGetComponent(out _canvasSortingOrderController);
        }
    }
}
