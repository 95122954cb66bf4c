/*
 * Links the bottom data tiles view controller to the theme system. It waits until the controller's
 * Container is set and initialized, then subscribes to theme changes and swaps the container's
 * style sheets. Setup passes the model on to the view controller. All subscriptions go into
 * _disposables.
 */
using Zenlanix.Global.Settings;
using UniRx;

namespace Zenlanix.Components.Popups
{
    public class BottomDataTilesCoordinator : PrefabCoordinatorBase
    {
        readonly BottomDataTilesController _viewController;
        readonly ThemeCoordinator _themeCoordinator;

        BottomDataTilesModel _model;

        public BottomDataTilesCoordinator(
            ThemeCoordinator themeCoordinator,
            CanvasSortingOrderController sortingOrderController,
            BottomDataTilesController viewController) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _themeCoordinator = themeCoordinator;

            // Watches Container for changes; each new non-null Container gets its own
            // OnInitialized subscription.
            _viewController
                .ObserveEveryValueChanged(x => x.Container)
                .Subscribe(container =>
                {
                    if (container == null)
                    {
                        return;
                    }

                    _viewController.Container.OnInitialized().Subscribe(OnViewControllerInitialized).AddTo(_disposables);

                }).AddTo(_disposables);
        }

        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
            // The as cast leaves _model null when the model is not a BottomDataTilesModel, but
            // SetData still receives the original model.
            _model = model as BottomDataTilesModel;

            _viewController.SetData(model);
        }

        void OnViewControllerInitialized()
        {
            _themeCoordinator.OnThemeChangeObservable.Subscribe(OnThemeChange).AddTo(_disposables);
        }

        void OnThemeChange(ThemeChangeEventModel model)
        {
            if (model == null)
            {
                return;
            }

            // Removing the previous sheet before adding the current one keeps a single theme sheet
            // applied to the container.
            _viewController.Container.styleSheets.Remove(model.PreviousStyleSheet);
            _viewController.Container.styleSheets.Add(model.CurrentStyleSheet);
        }
    }
}
