/*
 * Connects the add-device setup controller to the rest of the popup system. Setup passes the model
 * to the controller and then calls SetActionHandler with this coordinator, the injection
 * coordinator and both factories; that call wires the buttons and leaves the controller hidden at
 * step one. ShowPopup, HidePopup and the explicit IAddDeviceSetupActions.Setup only forward to the
 * controller.
 */
using Zenlanix.Tools;
using Zenlanix.UI.Base.Factory;
namespace Zenlanix.Components.Popups
{
    public class AddDeviceSetupCoordinator :
        PrefabCoordinatorBase, IAddDeviceSetupActionHandler, IAddDeviceSetupActions
    {
        private readonly AddDeviceSetupController _viewController;

        private AddDeviceSetupModel _model;
        private DeviceSelectorControllerFactory _deviceSelectorControllerFactory;
        private InjectionCoordinator _injectionCoordinator;

        private PrefabLoader _prefabLoader;
        private PrefabLoaderFactory _prefabLoaderFactory;
        private INoLicenseActions _noLicenseActions;

        public AddDeviceSetupCoordinator(
            CanvasSortingOrderController sortingOrderController,
            AddDeviceSetupController viewController,
            InjectionCoordinator injectionCoordinator,
            PrefabLoader prefabLoader,
            PrefabLoaderFactory prefabLoaderFactory,
            DeviceSelectorControllerFactory deviceSelectorControllerFactory) 
            : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _prefabLoader = prefabLoader;
            _prefabLoaderFactory = prefabLoaderFactory;
            _deviceSelectorControllerFactory = deviceSelectorControllerFactory;
            _injectionCoordinator = injectionCoordinator;
        }

        public void HidePopup()
        {
            _viewController.HidePopup();
        }

        /// <summary>
        /// Order of calls: base setup, then the model, then the action handler and services, after
        /// which the controller is ready to be shown.
        /// </summary>
        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
            _model = model as AddDeviceSetupModel;
            _viewController.SetData(model);
            _viewController.SetActionHandler(this, _injectionCoordinator, _prefabLoaderFactory, _deviceSelectorControllerFactory);
        }

        public void ShowPopup()
        {
            _viewController.ShowPopup();
        }
        
        /// <summary>
        /// Explicit implementation, reachable only through IAddDeviceSetupActions; the given
        /// actions are what the controller calls when Back is pressed on step one.
        /// </summary>
        void IAddDeviceSetupActions.Setup(IAddDeviceActions addDeviceActions)
        {
            _viewController.Setup(addDeviceActions);
        }
    }
}
