/*
 * Registers the no-license popup's coordinator, data aggregator and scene controller in the
 * popup's dependency container.
 */
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class NoLicensePopupInstaller : PrefabInstallerBase
    {
        [SerializeField] private NoLicensePopupController _viewController;

        public override void InstallBindings()
        {
            BindCoordinator<NoLicensePopupCoordinator>();
            
            // The aggregator is bound as a single instance and created eagerly by NonLazy, instead
            // of on first request.
            Container.BindInterfacesAndSelfTo<NoLicensePopupDataAggregator>().AsSingle().NonLazy();
            // The controller is bound to the component already in the scene rather than to a newly
            // created one, so _viewController must be set.
            Container.BindInterfacesAndSelfTo<NoLicensePopupController>().FromInstance(_viewController);
        }
        
        /// <summary>
        /// Unity calls OnValidate in the editor, which fills _viewController from a controller on
        /// the same GameObject. If there is none, TryGetComponent leaves the field null.
        /// </summary>
        protected void OnValidate()
        {
            TryGetComponent(out _viewController); 
        }
    }
}
