/*
 * Links the license-entry popup view to the rest of the UI. At construction it hands itself to the
 * view as the action handler, and the view then subscribes to its close, cancel and show streams.
 * Calls through the license popup action interface push a value into those subjects, which the
 * view turns into hiding or showing its panel. Setup also forwards left mouse presses to the view.
 */
using System;
using Zenlanix.Global.Settings;
using UniRx;
using UnityEngine;
using Utils;
using static Zenlanix.Global.FeatureFlagController;
using Zenlanix.Tools;

namespace Zenlanix.Components.Popups
{
    public class EnterLicensePopupCoordinator : PrefabCoordinatorBase, IEnterLicenseActionHandler, ILicensePopupActions
    {
        readonly EnterLicensePopupController _viewController;
        EnterLicensePopupModel _model;
        readonly InputCoordinator _inputCoordinator;

        private InjectionCoordinator _injectionCoordinator;
        private PrefabLoader _prefabLoader;

        private INoLicenseActions _noLicenseActions;

        /// <summary>
        /// Each subject exists for the coordinator's lifetime and is exposed only as a read-only
        /// observable below.
        /// </summary>
        private Subject<Unit> _onCloseSubject = new Subject<Unit>();
        private Subject<Unit> _onCancelSubject = new Subject<Unit>();
        private Subject<Unit> _onShowSubject = new Subject<Unit>();

        public EnterLicensePopupCoordinator(CanvasSortingOrderController sortingOrderController, EnterLicensePopupController viewController, InjectionCoordinator injectionCoordinator, 
                                            InputCoordinator inputCoordinator, ThemeCoordinator themeCoordinator, PrefabLoader prefabLoader) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _injectionCoordinator = injectionCoordinator;
            _prefabLoader = prefabLoader;
            _inputCoordinator = inputCoordinator;

            // Runs inside the constructor, so the view's subscriptions exist before any show or
            // hide call can arrive.
            _viewController.Setup(this, _injectionCoordinator, _prefabLoader);
        }

        public IObservable<Unit> OnCloseMenuObservable => _onCloseSubject.AsObservable();
        public IObservable<Unit> OnCancelMenuObservable => _onCancelSubject.AsObservable();
        public IObservable<Unit> OnShowMenuObservable => _onShowSubject.AsObservable();
        
        public override void Setup(PrefabModelBase model)
        {
            base.Setup(model);
            // The cast gives null if a different model type is passed.
            _model = model as EnterLicensePopupModel;

            _viewController.SetData(model);
            _viewController.SetActionHandler(this);

            // Every left mouse press goes to the view's hit test; the subscription is tied to the
            // base class's disposables.
            _inputCoordinator.OnLeftMouseDownObservable.Subscribe(_viewController.OnMouseDown).AddTo(_disposables);
        }

        void ILicensePopupActions.OnHideLicensePopup()
        {
            // Received by the view as a close, which runs its back logic and hides the panel.
            _onCloseSubject.OnNext(Unit.Default);
        }
        
        void ILicensePopupActions.OnShowLicensePopup()
        {
            _onShowSubject.OnNext(Unit.Default);
        }

        void ILicensePopupActions.Setup(INoLicenseActions noLicenseActions)
        {
            // Passes the no-license actions on so the view's back button can reopen that popup.
            _viewController.Setup(noLicenseActions);
        }
    }
}
