/*
 * Links the main menu controller to its prefab model. The constructor passes the sorting-order
 * controller and the view to the base class. Setup stores the model, hands it to the view through
 * SetData, and registers this coordinator as the view's action handler.
 */
using Zenlanix.Components.Popups;
using Zenlanix.Coordinators;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.UiData;
using Tools.Screens;
using UnityEngine;
using Analytics = Segment.Analytics.Analytics;

namespace Zenlanix.Components.Popups
{
    public class MainMenuCoordinator: PrefabCoordinatorBase, IMainMenuActionHandler
    {
        private readonly MainMenuController _viewController;
        private MainMenuModel _model;
        public MainMenuCoordinator(CanvasSortingOrderController sortingOrderController,
            MainMenuController viewController) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
        }

        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
            // The as cast gives null when the model is some other type.
            _model = model as MainMenuModel;
            _viewController.SetData(model);
            _viewController.SetActionHandler(this);
        }
    }
}
