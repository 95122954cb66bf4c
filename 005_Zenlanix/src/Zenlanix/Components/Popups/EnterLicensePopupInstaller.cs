/*
 * Registers the popup's coordinator, a data aggregator as a non-lazy singleton, and the serialized
 * view controller as an instance bound to itself and its interfaces.
 */
using UnityEngine;
using Zenject;

namespace Zenlanix.Components.Popups
{
    public class EnterLicensePopupInstaller : PrefabInstallerBase
    {
        [SerializeField] private EnterLicensePopupController _viewController;
        
        public override void InstallBindings()
        {
            BindCoordinator<EnterLicensePopupCoordinator>();
            
            Container.BindInterfacesAndSelfTo<EnterLicensePopupDataAggregator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EnterLicensePopupController>().FromInstance(_viewController);
        }
        
        /// <summary>
        /// In the editor, fills the view field from a controller component on the same GameObject.
        /// </summary>
        protected void OnValidate()
        {
            TryGetComponent(out _viewController);
        }
    }
}
