/*
 * Connects the average popup's view controller to the data aggregator and to app events. Once the
 * view's container exists and reports initialized, it subscribes to category and theme changes:
 * categories go to the view, and theme changes swap its stylesheet. Toggle selections from the
 * view become saved choices through SetChosenAverage. Close requests from the view, from the
 * settings opening or from any view selection are all forwarded on one subject. Setup does nothing
 * while the signature-fit workflow state is active; otherwise it passes the model to the view and
 * reports the panel shown, and Cleanup reports it hidden.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine.UIElements;
using UniRx;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.Base;
using Zenlanix.EventSystem;
using Zenlanix.Global.Settings;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu.AveragePanel;
using Zenlanix.UiManagment;
using FSXPro;
using Zenject;

namespace Zenlanix.Components.Popups
{
    public class AveragePanelPopupCoordinator : PrefabCoordinatorBase
    {
        
        /// <summary>
        /// Fires for the view's close request and for the external view events.
        /// </summary>
        private Subject<Unit> _onCloseSelectedSubject = new Subject<Unit>();
        public IObservable<Unit> OnCloseSelectedObservable => _onCloseSelectedSubject.AsObservable();

        private readonly AveragePanelPopupController _viewController;
        private readonly AveragePanelDataAggregator _dataAggregator;
        private readonly ThemeCoordinator _themeCoordinator;
        
        private UiManager _uiManager;
        
        public AveragePanelPopupCoordinator(
            CanvasSortingOrderController sortingOrderController, 
            AveragePanelPopupController viewController,
            AveragePanelDataAggregator dataAggregator,
            ThemeCoordinator themeCoordinator,
            InjectionCoordinator injectionCoordinator
            ) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _dataAggregator = dataAggregator;
            _themeCoordinator = themeCoordinator;
            // The event hooks and _uiManager become available only in Injection; Setup and Cleanup
            // use _uiManager.
            injectionCoordinator.Inject<FSXProInitializer, UiManager>(Injection);
            
            // The container may not exist yet at construction. ObserveEveryValueChanged polls the
            // property, and each non-null value subscribes to that container's initialization.
            _viewController.ObserveEveryValueChanged(x => x.Container)
                .Subscribe(container =>
                {
                    if (container == null)
                        return;
                    
                    _viewController.Container.OnInitialized().Subscribe(x =>
                    {
                        OnViewControllerInitialized();
                    }).AddTo(_disposables);
                }).AddTo(_disposables);

            _viewController.OnCloseSelectedObservable.Subscribe(x =>
            {
                _onCloseSelectedSubject.OnNext();
            }).AddTo(_disposables);
        }
        
        private void Injection(FSXProInitializer initializer, UiManager uiManager)
        {
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent += OnExternalViewLoaded;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += OnExternalViewLoadedWithString;
            _uiManager = uiManager;
        }
        
        public override void Setup(PrefabModelBase model)
        {
            // Returning here also skips base.Setup, so the view gets no model and no selection
            // handler.
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                return;
            }
            
            base.Setup(model);
            
            _viewController.SetData(model);
            // Each selection from the view is saved through OnAverageSelected.
            _viewController.OnSelectedButtonChangeObservable.Subscribe(OnAverageSelected).AddTo(_disposables);
            _uiManager.OnShowComponentView("AveragesPanel");
        }
        
        private void OnExternalViewLoaded()
        {
            _onCloseSelectedSubject.OnNext();
        }
        
        private void OnExternalViewLoadedWithString(string guid)
        {
            _onCloseSelectedSubject.OnNext();
        }
        
        /// <summary>
        /// Swaps the previous stylesheet for the current one; a null model is ignored.
        /// </summary>
        private void OnThemeChange(ThemeChangeEventModel model)
        {
            if (model == null) return;
            _viewController.Container.styleSheets.Remove(model.PreviousStyleSheet);
            _viewController.Container.styleSheets.Add(model.CurrentStyleSheet);
        }
        
        private void OnAverageSelected(AveragePanelToggleController button)
        {
            _dataAggregator.SetChosenAverage(button.ShotParameter);
        }
        
        /// <summary>
        /// The aggregator's subject is a behavior subject, so this subscription immediately
        /// delivers the latest categories, or null if none are built yet.
        /// </summary>
        private void OnViewControllerInitialized()
        {
            _dataAggregator.OnCategoriesReceivedObservable
                .Subscribe(OnCategoriesReceived)
                .AddTo(_disposables);

            _themeCoordinator.OnThemeChangeObservable.
                Subscribe(OnThemeChange)
                .AddTo(_disposables);
        }
        
        private void OnCategoriesReceived(Dictionary<string, AveragePanelDataModel> models)
        {
            // Null is the aggregator subject's initial value, sent before any categories exist.
            if (models == null) 
                return;
            
            _viewController.SetCategoryData(models);
        }
        
        /// <summary>
        /// Detaches the event handlers, runs base cleanup, then tells the UI manager the panel is
        /// hidden.
        /// </summary>
        protected override void Cleanup()
        {
            EventManager.Instance.GetEvent<OnSettingsOpenEvent>().simpleEvent -= OnExternalViewLoaded;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= OnExternalViewLoadedWithString;
            
            base.Cleanup();
            _uiManager.OnHideComponentView("AveragesPanel");
        }
    }
}
