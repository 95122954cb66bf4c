/*
 * Connects the no-license popup controller to the prefab system and acts as its INoLicenseActions
 * handler. The constructor receives its dependencies, Setup hands the model to the controller and
 * then calls SetActionHandler with this coordinator, and ShowPopup and HidePopup pass straight
 * through to the controller.
 */
using Zenlanix.Tools;

namespace Zenlanix.Components.Popups
{
    public class NoLicensePopupCoordinator : PrefabCoordinatorBase, INoLicenseActions
    {
        private readonly NoLicensePopupController _viewController;
        private InjectionCoordinator _injectionCoordinator;
        private NoLicensePopupModel _model;
        private EnterLicensePopupCoordinator _enterLicensePopupCoordinator;
        private AddDevicePopupCoordinator _addDevicePopupCoordinator;
        private PrefabLoader _prefabLoader;

        public NoLicensePopupCoordinator(CanvasSortingOrderController sortingOrderController, NoLicensePopupController viewController, InjectionCoordinator injectionCoordinator, PrefabLoader prefabLoader)
            : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _injectionCoordinator = injectionCoordinator;
            _prefabLoader = prefabLoader;
        }

        /// <summary>
        /// The order matters: base setup runs first, and SetActionHandler runs last because it
        /// wires the UI and triggers prefab loads that need the handler. If the model is not a
        /// NoLicensePopupModel, _model becomes null from the as cast.
        /// </summary>
        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);

            _model = model as NoLicensePopupModel;

            _viewController.SetData(model);
            _viewController.SetActionHandler(this, _injectionCoordinator, _prefabLoader);
        }

        public void HidePopup()
        {
            _viewController.HidePopup();
        }

        public void ShowPopup()
        {
            _viewController.ShowPopup();
        }
    }
}
