/*
 * Connects the add-device popup view to the prefab framework and acts as its action handler. Setup
 * stores the model, passes it to the view and then calls SetActionHandler, where the view does its
 * wiring and loading. ShowPopup and HidePopup just forward to the view.
 */
using Zenlanix.Base;
using Zenlanix.Tools;
using QuickEye.UIToolkit;
using UnityEngine;

namespace Zenlanix.Components.Popups
{
    public class AddDevicePopupCoordinator : PrefabCoordinatorBase, IAddDevicePopupActionHandler, IAddDeviceActions
    {
        private AddDevicePopupController _viewController;
        private InjectionCoordinator _injectionCoordinator;
        private AddDevicePopupModel _model;
        private INoLicenseActions _noLicenseActions;
        private PrefabLoader _prefabLoader;
        
        public AddDevicePopupCoordinator(CanvasSortingOrderController sortingOrderController, AddDevicePopupController viewController, InjectionCoordinator injectionCoordinator,  PrefabLoader prefabLoader) : 
            base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _prefabLoader = prefabLoader;
            _injectionCoordinator = injectionCoordinator;
        }

        public void HidePopup()
        {
            _viewController.HidePopup();
        }

        /// <summary>
        /// base.Setup runs first. The cast yields null if a model of another type is passed.
        /// </summary>
        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
            _model = model as AddDevicePopupModel;
            _viewController.SetData(model);
            _viewController.SetActionHandler(this, _injectionCoordinator, _prefabLoader);
        }

        public void ShowPopup()
        {
            _viewController.ShowPopup();
        }

        /// <summary>
        /// Explicit implementation, so this Setup stays separate from the prefab Setup override. It
        /// forwards to the view.
        /// </summary>
        void IAddDeviceActions.Setup(INoLicenseActions noLicenseActions)
        {
            _viewController.Setup(noLicenseActions);
        }
    }
}
