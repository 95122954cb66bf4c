/*
 * Coordinates the session right-hand menu: it decides when the menu is hidden, shown minimized or
 * switched to its flight-view layout, and turns button presses into events, analytics and state
 * updates. Show and hide notifications from the UI manager, scene unloads, global EventManager
 * events and the reports events all end in HideFromScreen, ShowMinimize or the flight-menu calls
 * on the view controller. Button callbacks arrive through the explicit interface implementations,
 * are rebroadcast on subjects, and most go through SendButtonEvent to both outside subscribers and
 * the data aggregator. The main-menu flag, last line position and colour mode are kept between
 * calls. Handlers attached in the constructor are detached in Cleanup.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.EventSystem;
using Zenlanix.Global;
using Zenlanix.Global.Settings;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.Tools.Repositories;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Components.SessionRightMenu
{
    /// <summary>
    /// One instance acts as data source and action handler for every kind of right-menu button, so
    /// the explicit interface implementations further down are where button callbacks enter.
    /// </summary>
    public class SessionRightMenuCoordinator : PrefabCoordinatorBase,
        ISessionRightMenuColorDataSource,
        ISessionRightMenuViewTypeDataSource,
        ISessionRightMenuCamreraTypeDataSource,
        IRightMenuButtonDropdownActionHandler,
        IRightMenuButtonControllerActionHandler,
        IRightMenuButtonControllerDataSource,
        ITargetModeToggleActionHandler,
        IRangeSubMenuButtonActionHandler,
        IRangeSubMenuButtonDataSource,
        IViewSelectionSubMenuButtonActionHandler,
        IViewSelectionSubMenuButtonDataSource,
        IStandardDeviationSubMenuButtonActionHandler,
        IStandardDeviationSubMenuButtonDataSource,
        ILinePositionSubMenuButtonActionHandler,
        ILinePositionSubMenuButtonDataSource,
        ILinePositionControllerDataSource
    {

        /// <summary>
        /// Outside listeners receive each button model that SendButtonEvent forwards.
        /// </summary>
        public IObservable<RightMenuEventModel> OnRightMenuEventObservable => _onRightMenuEventSubject.AsObservable();
        public IObservable<UIColorSettings> OnColorSettingsChangeObservable => _onColorSettingsChangeSubject.AsObservable();

        /// <summary>
        /// Emits one of the SystemGuids view identifiers when the UI manager shows a view with a
        /// known view type.
        /// </summary>
        public IObservable<string> OnViewTypeChangeObservable => _onViewTypeChangeSubject.AsObservable();
        /// <summary>
        /// True means the DownTheLine view was chosen, false any other non-flight view; see the
        /// view-selection handler.
        /// </summary>
        public IObservable<bool> OnCameraTypeChangeObservable => _onCameraTypeChangeSubject.AsObservable();


        /// <summary>
        /// Set while the main menu canvas is up; OnUIManagerHideView ignores every hide
        /// notification except the main menu's own while this is true.
        /// </summary>
        private bool _isMainMenuShowing = false;
        
        private Subject<RightMenuEventModel> _onRightMenuEventSubject = new Subject<RightMenuEventModel>();
        /// <summary>
        /// BehaviorSubjects hand their latest value to each new subscriber at once, so a subscriber
        /// that arrives before SetColorMode has run gets null here.
        /// </summary>
        private BehaviorSubject<UIColorSettings> _onColorSettingsChangeSubject = new BehaviorSubject<UIColorSettings>(null);
        /// <summary>
        /// Starts as null until the first OnUIManagerShowView case that sets a view type.
        /// </summary>
        private BehaviorSubject<string> _onViewTypeChangeSubject = new BehaviorSubject<string>(null);
        /// <summary>
        /// Starts as true, so early subscribers see the DownTheLine layout state until a view
        /// selection changes it.
        /// </summary>
        private BehaviorSubject<bool> _onCameraTypeChangeSubject = new BehaviorSubject<bool>(true);
        private SessionRightMenuController _viewController;
        private SessionRightMenuDataAggregator _dataAggregator;
        private SceneCoordinator _sceneCoordinator;
        /// <summary>
        /// Minimize and maximize signals carry no data; they are exposed only through
        /// IRightMenuButtonControllerDataSource.
        /// </summary>
        private Subject<Unit> _onRightMenuMinimizedSubject = new Subject<Unit>();
        private Subject<Unit> _onRightMenuMaximizedSubject = new Subject<Unit>();
        private CompositeDisposable _disposables = new CompositeDisposable();
        private CamerasController _camerasController;
        private UiManager _uiManager;

        /// <summary>
        /// Starts null and is filled only by SetLinePositionController; OnLinePositionChange calls
        /// it without a check, so that setter must have run before the first line position change.
        /// </summary>
        private ISessionRightMenuLinePositionController _linePositionController = null;

        private AnalyticsCoordinator _analyticsCoordinator;
        
        /// <summary>
        /// Zenject fills [Inject] fields and methods after the constructor returns, so these fields
        /// are still null while the constructor body runs.
        /// </summary>
        [Inject]
        private SessionRightMenuRepository _repository;

        /// <summary>
        /// Dark and light colour settings are bound under separate ids; SetColorMode picks one of
        /// them for the current theme.
        /// </summary>
        [Inject(Id = "colorsDark")]
        protected UIColorSettings _colorSettingsDark;
        [Inject(Id = "colorsLight")]
        protected UIColorSettings _colorSettingsLight;

        /// <summary>
        /// The flag and green prefabs are passed only to the OnTargetModeEnable event in
        /// ToggleTargetMode.
        /// </summary>
        [Inject(Id = "flagObject")]
        protected GameObject _flagPolePrefab;
        
        [Inject(Id = "greenObject")]
        protected GameObject _greensPrefab;

        private ColorMode _colorMode;
        private const float RandomTargetModeDefaultMinimumValue = 50f;

        /// <summary>
        /// The constructor wires every input source; the injected fields above are not yet
        /// available here.
        /// </summary>
        public SessionRightMenuCoordinator(CanvasSortingOrderController sortingOrderController,
            SessionRightMenuController viewController,
            SessionRightMenuDataAggregator dataAggregator,
            SceneCoordinator sceneCoordinator,
            InjectionCoordinator injectionCoordinator) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _dataAggregator = dataAggregator;
            _sceneCoordinator = sceneCoordinator;

            injectionCoordinator.InstallInterfaces(this);
            // Injection is the callback handed over here; it receives the cameras controller and
            // UI manager and starts listening to the UI manager.
            injectionCoordinator.Inject<CamerasController, UiManager>(Injection);


            // Opening, mouse-over and pointer-enter all maximize, while pointer-over and a
            // background click minimize; each subscription is kept in _disposables so Cleanup
            // releases it.
            _viewController.OnOpenSelectedObservable.Subscribe(OnOpenSelected).AddTo(_disposables);
            _viewController.OnOpenMouseOverObservable.Subscribe(OnOpenSelected).AddTo(_disposables);
            _viewController.OnPointerOverObservable.Subscribe(OnMinimizeSelected).AddTo(_disposables);
            _viewController.OnPointerEnterObservable.Subscribe(OnOpenSelected).AddTo(_disposables);
            _viewController.OnBackgroundSelectedObservable.Subscribe(OnMinimizeSelected).AddTo(_disposables);
            _viewController.Setup(this, this);

            // Only a scene id containing the driving range id hides the menu; see OnSceneUnloaded.
            _sceneCoordinator.OnSceneUnloadedObservable.Subscribe(OnSceneUnloaded).AddTo(_disposables);

            // These three handlers are attached directly with += and are removed one by one in
            // Cleanup, not through _disposables.
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColorMode;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += HideFromScreen;
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent += OnMainMenuView;

            // The event objects are fetched once so that the add and remove delegates of each
            // bridge below act on the same instance.
            var openEvt = EventManager.Instance.GetEvent<OnOpenReportsEvent>();
            var closeEvt = EventManager.Instance.GetEvent<OnCloseReportsEvent>();
            var sessionBrowserEvent = EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>();

            // These bridges are subscribed once and their subscriptions are kept in _disposables,
            // so the handlers are detached on Cleanup.
            Observable.FromEvent<Action<Type>>(handler => SetAppState,
                                               h => EventManager.Instance.GetEvent<OnSetAppState>().applicationStateEvent += SetAppState,
                                               h => EventManager.Instance.GetEvent<OnSetAppState>().applicationStateEvent -= SetAppState).ObserveOnMainThread().Subscribe().AddTo(_disposables);

            // Subscribing runs the add delegate, which attaches HideFromScreen directly; disposing
            // the subscription runs the remove delegate. The observable itself carries no values,
            // so the empty Subscribe is there only to tie the attachment to _disposables.
            Observable.FromEvent<Action>(handler => HideFromScreen,
                                            h => sessionBrowserEvent.simpleEvent += HideFromScreen,
                                            h => sessionBrowserEvent.simpleEvent -= HideFromScreen).ObserveOnMainThread().Subscribe().AddTo(_disposables);

            // Opening reports hides the menu and closing them shows it minimized again;
            // OnUIManagerHideView also re-enables it when a reports view is hidden.
            Observable.FromEvent<Action>(handler => OnDisableView,            
                                        h => openEvt.simpleEvent += OnDisableView,
                                        h => openEvt.simpleEvent -= OnDisableView).ObserveOnMainThread().Subscribe().AddTo(_disposables);

            Observable.FromEvent<Action>(handler => OnEnableView,
                                        h => closeEvt.simpleEvent += OnEnableView,
                                        h => closeEvt.simpleEvent -= OnEnableView).ObserveOnMainThread().Subscribe().AddTo(_disposables);

            // The condition is rechecked each frame and emits its current value and then every
            // change, so SetColorMode runs once both colour settings have been injected, even
            // though they are null when the constructor runs.
            this.ObserveEveryValueChanged(x => x._colorSettingsDark != null && x._colorSettingsLight != null)
                .Subscribe(x =>
                {
                    // A false emission means at least one colour setting is still missing, and
                    // emitting then would push a null settings object.
                    if (!x) return;
                    SetColorMode();
                })
                .AddTo(_disposables);
        }

        /// <summary>
        /// Both UI manager subscriptions go into the same _disposables as the constructor's, so
        /// Cleanup releases them as well.
        /// </summary>
        private void Injection(CamerasController camerasController, UiManager uiManager)
        {
            _camerasController = camerasController;
            _uiManager = uiManager;

            _uiManager.OnShowComponentViewObservable.Subscribe(OnUIManagerShowView).AddTo(_disposables);
            _uiManager.OnHideComponentViewObservable.Subscribe(OnUIManagerHideView).AddTo(_disposables);
        }

        /// <summary>
        /// Zenject method injection; AnalyticsCoordinator is used only by the button handlers,
        /// which run after injection.
        /// </summary>
        [Inject]
        private void Inject(AnalyticsCoordinator analyticsCoordinator)
        {
            _analyticsCoordinator = analyticsCoordinator;
        }

        /// <summary>
        /// Maps the key of the view the UI manager just showed to a menu state. Keys not named
        /// below hide the menu; the four keys in the empty group leave it exactly as it was.
        /// </summary>
        private void OnUIManagerShowView(string viewKey)
        {
            switch (viewKey)
            {
                // Returning to the default layout resets the view type to isometric and brings the
                // menu back minimized.
                case "Canvas-DefaultLayout":
                    _onViewTypeChangeSubject.OnNext(SystemGuids.IsometricViewGuid);
                    _viewController.ShowMinimize();
                    break;
                // The flag is set before hiding so that hide notifications for other views are
                // ignored while the main menu is up.
                case "Canvas-MainMenu":
                    _isMainMenuShowing = true;
                    HideFromScreen();
                    break;
                case "TableView":
                    _onViewTypeChangeSubject.OnNext(SystemGuids.TableViewGuid);
                    HideFromScreen();
                    break;
                case "ClubView":
                    _onViewTypeChangeSubject.OnNext(SystemGuids.ClubViewGuid);
                    HideFromScreen();
                    break;
                case "FlightView":
                    HideFromScreen();
                    // Without the feature flag, the flight view only hides the menu. With it,
                    // HideFromScreen runs first, then the Top flight view is selected, the
                    // aggregator's flight state is reset and the flight menu is shown.
                    if (FeatureFlagController.UseFlightViewRestructure)
                    {
                        // Pushes TopFlightView to OnSubMenuSelectedByTypeObservable as if the user
                        // had picked the top view.
                        _subViewSelectionByTypeMenuSelected.OnNext(MenuButtonType.TopFlightView);
                        _dataAggregator.ResetFlightViewState();
                        _onViewTypeChangeSubject.OnNext(SystemGuids.FlightViewString);
                        _viewController.ShowFlightViewMenu();
                    }
                    break;
                // The end-session confirmation keeps the menu available in its minimized state.
                case "ConfirmEndSessionDialog":
                    _viewController.ShowMinimize();
                    break;
                // Settings, averages, club/tag selection and data-tile options open over the
                // session without changing the menu.
                case "Canvas-MainSettings":
                case "AveragesPanel": 
                case "ClubsAndTagsSelectionPanel": 
                case "Zenlanix.UiManagment.Pages.DataTileOptionsPage":

                    break;

                default:
                    HideFromScreen();
                    break;
            }
        }

        /// <summary>
        /// The main-menu flag is cleared before the guard, so hiding the main menu itself reaches
        /// the switch, where it hits the default case and does nothing more.
        /// </summary>
        private void OnUIManagerHideView(string viewKey)
        {
            if (viewKey == "Canvas-MainMenu")
            {
                _isMainMenuShowing = false;
            }

            // While the main menu is up, hiding a reports view or the flight view must not bring
            // back a menu that the main menu has hidden.
            if (_isMainMenuShowing) return;

            switch (viewKey)
            {
                case "FlightView":
                    _viewController.HideFlightViewMenu();
                    break;
                // Both reports views bring the menu back minimized when they close, matching the
                // close-reports event.
                case "ReportsPopupPanel":
                case "ReportsPage":
                    OnEnableView();
                    break;
                default:
                    break;
            }
        }

        private void OnSceneUnloaded(string sceneId)
        {
            // Contains is a substring match, so any unloaded scene id that includes the driving
            // range id hides the menu.
            if (sceneId.Contains(SceneId.ADDITIVEDRIVINGRANGE_SCENE))
            {
                HideFromScreen();
            }
        }

        private void SetColorMode()
        {
            // This is an exact runtime-type comparison: only a theme whose type is exactly
            // DarkColorTheme gives Dark, and any other type, including a subclass, gives Light.
            _colorMode = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme) ? ColorMode.Dark : ColorMode.Light;

            // If the matching settings have not been injected yet this pushes null, which
            // subscribers receive as the current value.
            _onColorSettingsChangeSubject.OnNext(_colorMode == ColorMode.Light ? _colorSettingsLight : _colorSettingsDark);
        }

        /// <summary>
        /// Outside subscribers receive the model before the aggregator records it, so a subscriber
        /// reading aggregator state during the event sees the previous value.
        /// </summary>
        private void SendButtonEvent(RightMenuButtonBase button)
        {
            _onRightMenuEventSubject.OnNext(button.Model);
            _dataAggregator.OnModelChange(button.Model);
        }

        /// <summary>
        /// Both methods only emit a signal; what maximizing or minimizing looks like is left to
        /// subscribers of the data-source observables.
        /// </summary>
        private void OnOpenSelected()
        {
            _onRightMenuMaximizedSubject.OnNext();
        }

        private void OnMinimizeSelected()
        {
            _onRightMenuMinimizedSubject.OnNext();
        }

        /// <summary>
        /// True means the session browser is opening and the menu hides. False shows the menu
        /// minimized again, unless the UI manager reports the main menu page as active, in which
        /// case it stays hidden.
        /// </summary>
        private void OnMainMenuView(bool value)
        {
            if (value)
            {
                HideFromScreen();
            }
            else
            {
                if (!_uiManager.CheckActive<MainMenuPage>())
                {
                    _viewController.ShowMinimize();
                }
            }
        }

        /// <summary>
        /// Hiding always emits the minimize signal first, so subscribers return to the minimized
        /// state before the view controller hides the menu and removes it from the screen.
        /// </summary>
        private void HideFromScreen()
        {
            OnMinimizeSelected();
            _viewController.HideMenu();
            _viewController.HideFromScreen();
        }

        /// <summary>
        /// These wrappers give the reports open and close events their own handlers; disable is the
        /// full hide, enable only the minimized show.
        /// </summary>
        private void OnDisableView()
        {
            HideFromScreen();
        }

        private void OnEnableView()
        {
            _viewController.ShowMinimize();
        }

        /// <summary>
        /// The handlers attached with += in the constructor are removed here; the UniRx
        /// bridges above are released through _disposables.
        /// </summary>
        protected override void Cleanup()
        {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColorMode;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= HideFromScreen;
            // HideFromScreen was added to this event's simpleEvent only through the bridge.
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().simpleEvent -= HideFromScreen;
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent -= OnMainMenuView;

            // The null-conditional and the reset to null let Cleanup run more than once without
            // disposing twice.
            _disposables?.Dispose();
            _disposables = null;
        }

        /// <summary>
        /// Only the view-selection handler calls this, and only for non-flight views: true for
        /// DownTheLine, false for every other view.
        /// </summary>
        private void UpdateTheRightMenuDependingToViewType(bool isDownTheLineView)
        {
            _onCameraTypeChangeSubject.OnNext(isDownTheLineView);
        }

        /// <summary>
        /// Every app state other than SignatureFitState is ignored; that one state hides the menu.
        /// </summary>
        private void SetAppState(Type stateType)
        {
            if(stateType == typeof(Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState))
            {
                OnDisableView();
            }
        }

        #region actions

        /// <summary>
        /// The layouts are updated first and then the target is rebuilt immediately, so a dropdown
        /// that changed size is laid out within the same frame rather than at the next canvas
        /// update.
        /// </summary>
        void IRightMenuButtonDropdownActionHandler.OnDropdownButtonSizeChange(RectTransform targetTransform)
        {
            _viewController.UpdateRectTransformLayouts();
            LayoutRebuilder.ForceRebuildLayoutImmediate(targetTransform);
        }

        void IRightMenuButtonControllerActionHandler.OnButtonSelected(RightMenuButtonControllerBase button)
        {
            // The selection is broadcast before the None check, so even buttons of type None reach
            // OnButtonSelectedObservable.
            _onButtonSelectedSubject.OnNext(button);

            if (button.ButtonType == MenuButtonType.None) return;
            switch (button.ButtonType)
            {
                // Reset and save positions only forward the model; the line-position handler below
                // covers these types for its own buttons.
                case MenuButtonType.ResetPosition:
                case MenuButtonType.SavePosition:
                    SendButtonEvent(button);
                    break;

                // IsActive is the button's new toggle state and decides whether target mode starts
                // or stops.
                case MenuButtonType.TargetMode:
                    Logger.Log($"Target Mode selected, {button.Model.IsActive}".AsBool());
                    ToggleTargetMode(button.Model.IsActive);
                    break;
                case MenuButtonType.ChaseCam:
                    Logger.Log($"ChaseCam Mode selected, {button.Model.IsActive}".AsBool());
                    ToggleChaseCamMode(button.Model.IsActive);
                    break;
                case MenuButtonType.GridLabels:
                    Logger.Log($"GridLabels Mode selected, {button.Model.IsActive}".AsBool());
                    _dataAggregator.OnUpdateFlightViewData(button);
                    break;
                // The enabled or disabled analytics event is tracked before the aggregator
                // receives the updated state.
                case MenuButtonType.DispersionCircles:
                    Logger.Log($"DispersionCircles Mode selected, {button.Model.IsActive}".AsBool());
                    if(button.Model.IsActive)
                    {
                        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Dispersion Enabled - Pro", new AnalyticsTrackData());
                    }
                    else
                    {
                        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Dispersion Disabled - Pro", new AnalyticsTrackData());
                    }
                    _dataAggregator.OnUpdateFlightViewData(button);
                    break;

                // On enable, the tracked percentage comes from the stored flight config: a
                // multiplier equal to one of the aggregator's three multiplier constants is
                // replaced by the matching percentage constant, and any other multiplier is sent
                // as it is, truncated by the int cast.
                case MenuButtonType.StandardDeviation:
                    Logger.Log($"StandardDeviation Mode selected, {button.Model.IsActive}".AsBool());
                    if (button.Model.IsActive)
                    {
                        // The analytics call runs whenever the repository observable emits, so it
                        // can come after the aggregator update and the menu-enabled signal below.
                        _repository.GetFlightConfigModel().Subscribe(
                        model =>
                        {
                            float deviationPercent = model.GetFlightConfig().standardDeviationMultiplier;
                            if(deviationPercent == SessionRightMenuDataAggregator.StandardDeviation25Multiplier)
                            {
                                deviationPercent = SessionRightMenuDataAggregator.Deviation25;
                            }
                            else if(deviationPercent == SessionRightMenuDataAggregator.StandardDeviation50Multiplier)
                            {
                                deviationPercent = SessionRightMenuDataAggregator.Deviation50;
                            }
                            else if(deviationPercent == SessionRightMenuDataAggregator.StandardDeviation75Multiplier)
                            {
                                deviationPercent = SessionRightMenuDataAggregator.Deviation75;
                            }
                            _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Deviation Enabled - Pro",
                            new AnalyticsTrackDeviationEnabledData()
                            {
                                std_deviation_percent = (int)deviationPercent
                            });
                        });
                    }
                    else
                    {
                        _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Deviation Disabled - Pro", new AnalyticsTrackData());
                    }
                    // The aggregator update and the menu-enabled signal run in both the enabled
                    // and disabled case.
                    _dataAggregator.OnUpdateFlightViewData(button);
                    _onMenuEnabledSubject.OnNext();
                    break;
                
                // Button types handled elsewhere, such as view or range selections, arrive here
                // too and only log a warning.
                default:
                    Logger.LogWarning($"{button.ButtonType} selected doesn't have a switch statement. This is expected.");
                    break;
            }
        }

        /// <summary>
        /// Enabling raises the start event first and then the enable event carrying the green and
        /// flag prefabs; disabling raises only the stop event, with false.
        /// </summary>
        private void ToggleTargetMode(bool isActive)
        {
            if (isActive)
            {
                EventManager.Instance.Invoke<OnTargetModeStart>();
                EventManager.Instance.InvokeTwoGameObject<OnTargetModeEnable>(_greensPrefab, _flagPolePrefab);
            }
            else
            {
                EventManager.Instance.InvokeBool<OnTargetModeStop>(false);
            }
        }

        /// <summary>
        /// Only enabling is tracked for analytics. The isometric camera's display-1 chase flag is
        /// set before the activation event is raised, so handlers of that event already see the new
        /// flag.
        /// </summary>
        private void ToggleChaseCamMode(bool isActive)
        {
            if(isActive)
            {
                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, "Chase Cam Enabled - Pro", new AnalyticsScreenData());
            }
            _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsChaseCamEnabledForDisplay1 = isActive;
            EventManager.Instance.InvokeBool<OnActivateChaseForMainScreen>(isActive);
        }

        #endregion

        #region interface - IRightMenuButtonControllerDataSource

        IObservable<RightMenuButtonControllerBase> IRightMenuButtonControllerDataSource.OnButtonSelectedObservable => _onButtonSelectedSubject.AsObservable();
        IObservable<Unit> IRightMenuButtonControllerDataSource.OnRightMenuMinizedObservable => _onRightMenuMinimizedSubject.AsObservable();
        IObservable<Unit> IRightMenuButtonControllerDataSource.OnRightMenuMaximizedObservable => _onRightMenuMaximizedSubject.AsObservable();

        /// <summary>
        /// Field initializers run before the constructor body whatever their position in the class,
        /// so this and the other subjects in the regions below exist before any handler can use
        /// them.
        /// </summary>
        private Subject<RightMenuButtonControllerBase> _onButtonSelectedSubject = new Subject<RightMenuButtonControllerBase>();
        /// <summary>
        /// Unlike HideFromScreen, editing minimizes and hides the menu but does not remove the view
        /// from the screen.
        /// </summary>
        public void OnEditSelected()
        {
            OnMinimizeSelected();
            _viewController.HideMenu();
        }

        #endregion

        #region interface - IRangeSubMenuButtonActionHandler

        /// <summary>
        /// The range selection is rebroadcast to range sub-menu subscribers first, then forwarded
        /// to outside listeners and the aggregator.
        /// </summary>
        void IRangeSubMenuButtonActionHandler.OnSubMenuSelected(RangeSubMenuButtonController button)
        {
            _subRangeMenuSelectedSubject.OnNext(button);
            SendButtonEvent(button);
        }

        private Subject<RangeSubMenuButtonController> _subRangeMenuSelectedSubject = new Subject<RangeSubMenuButtonController>();

        IObservable<RangeSubMenuButtonController> IRangeSubMenuButtonDataSource.OnSubMenuSelectedObservable => _subRangeMenuSelectedSubject.AsObservable();

        /// <summary>
        /// Range, view-selection and standard-deviation buttons all read their active state from
        /// the same aggregator method, keyed by button type.
        /// </summary>
        IObservable<bool> IRangeSubMenuButtonDataSource.GetActiveStateForButtonType(MenuButtonType buttonType) => _dataAggregator.GetActiveStateForButtonType(buttonType);

        /// <summary>
        /// Updates the aggregator only; unlike SendButtonEvent, nothing is emitted on
        /// OnRightMenuEventObservable.
        /// </summary>
        public void SetActiveStateForButtonType(RightMenuEventModel model)
        {
            _dataAggregator.OnModelChange(model);
        }
        #endregion

        #region interface - IViewSelectionSubMenuButtonActionHandler

        IObservable<bool> IViewSelectionSubMenuButtonDataSource.GetActiveStateForButtonType(MenuButtonType buttonType) => _dataAggregator.GetActiveStateForButtonType(buttonType);
        #endregion

        #region interface - IStandardDeviationSubMenuButtonActionHandler

        IObservable<bool> IStandardDeviationSubMenuButtonDataSource.GetActiveStateForButtonType(MenuButtonType buttonType) => _dataAggregator.GetActiveStateForButtonType(buttonType);
        
        IObservable<float> IRangeSubMenuButtonDataSource.GetFloatValueForButtonType(MenuButtonType buttonType) => _dataAggregator.GetFloatValueForButtonType(buttonType);

        #endregion

        #region interface - IViewSelectionSubMenuButtonActionHandler

        /// <summary>
        /// Every selection is rebroadcast and sent on; the three flight-view types then return
        /// early, so they never change the camera-type value.
        /// </summary>
        void IViewSelectionSubMenuButtonActionHandler.OnSubMenuSelected(ViewSelectionSubMenuButtonController button)
        {
            _subViewSelectionMenuSelected.OnNext(button);
            SendButtonEvent(button);

            if (button.ButtonType == MenuButtonType.TopFlightView || button.ButtonType == MenuButtonType.SideFlightView || button.ButtonType == MenuButtonType.AllFlightView) return;

            UpdateTheRightMenuDependingToViewType(button.ButtonType == MenuButtonType.DownTheLine);
        }

        private Subject<ViewSelectionSubMenuButtonController> _subViewSelectionMenuSelected = new Subject<ViewSelectionSubMenuButtonController>();
        /// <summary>
        /// Fed by OnUIManagerShowView when the flight view opens with the restructure flag on.
        /// </summary>
        private Subject<MenuButtonType> _subViewSelectionByTypeMenuSelected = new Subject<MenuButtonType>();

        IObservable<ViewSelectionSubMenuButtonController> IViewSelectionSubMenuButtonDataSource.OnSubMenuSelectedObservable => _subViewSelectionMenuSelected.AsObservable();
        public IObservable<MenuButtonType> OnSubMenuSelectedByTypeObservable => _subViewSelectionByTypeMenuSelected.AsObservable();

        #endregion

        #region interface - IStandardDeviationSubMenuButtonActionHandler

        /// <summary>
        /// Same pattern as the range handler: rebroadcast to standard-deviation sub-menu
        /// subscribers, then SendButtonEvent.
        /// </summary>
        void IStandardDeviationSubMenuButtonActionHandler.OnSubMenuSelected(StandardDeviationSubMenuButtonController button)
        {
            _subStandardDeviationMenuSelected.OnNext(button);
            SendButtonEvent(button);
        }

        private Subject<StandardDeviationSubMenuButtonController> _subStandardDeviationMenuSelected = new Subject<StandardDeviationSubMenuButtonController>();
        private Subject<MenuButtonType> _subStandardDeviationByTypeMenuSelected = new Subject<MenuButtonType>();


        IObservable<StandardDeviationSubMenuButtonController> IStandardDeviationSubMenuButtonDataSource.OnSubMenuSelectedObservable => _subStandardDeviationMenuSelected.AsObservable();
        public IObservable<MenuButtonType> OnStandardDeviationSubMenuSelectedByTypeObservable => _subStandardDeviationByTypeMenuSelected.AsObservable();
        /// <summary>
        /// Emitted at the end of each standard-deviation toggle in OnButtonSelected, whichever
        /// state the toggle is in.
        /// </summary>
        private Subject<Unit> _onMenuEnabledSubject = new Subject<Unit>();
        IObservable<Unit> IStandardDeviationSubMenuButtonDataSource.OnMenuEnabledObservable => _onMenuEnabledSubject.AsObservable();
        #endregion

        #region interface - ILinePositionSubMenuButtonActionHandler

        /// <summary>
        /// Save writes the last reported line position into the model before it is sent. Reset
        /// emits the reset signal first. Every button type reaches SendButtonEvent afterwards.
        /// </summary>
        void ILinePositionSubMenuButtonActionHandler.OnSubMenuSelected(LinePositionSubMenuButtonController button)
        {
            switch (button.ButtonType)
            {
                // Example: after a line position change to 12.5, SavePosition sets FloatValue to
                // 12.5 and sends it; before any change it sends 0.
                case (MenuButtonType.SavePosition):
                    button.Model.FloatValue = _lastLinePosition;
                    break;

                case (MenuButtonType.ResetPosition):
                    _onResetSelectedSubject.OnNext();
                    break;

                default:
                    break;
            }

            SendButtonEvent(button);
        }

        /// <summary>
        /// Holds the latest value from OnLinePositionChange so SavePosition can store it later.
        /// </summary>
        private float _lastLinePosition = 0f;

        /// <summary>
        /// The value is recorded, pushed to the line position controller and then sent, in that
        /// order on every change.
        /// </summary>
        void ILinePositionSubMenuButtonActionHandler.OnLinePositionChange(LinePositionSubMenuButtonController button)
        {
            _lastLinePosition = button.Model.FloatValue;
            _linePositionController.UpdateTarget(button.Model.FloatValue);
            SendButtonEvent(button);
        }

        private Subject<LinePositionSubMenuButtonController> _subLinePositionMenuSelectedObservable = new Subject<LinePositionSubMenuButtonController>();
        private Subject<Unit> _onResetSelectedSubject = new Subject<Unit>();

        IObservable<LinePositionSubMenuButtonController> ILinePositionSubMenuButtonDataSource.OnSubMenuSelectedObservable => _subLinePositionMenuSelectedObservable.AsObservable();

        /// <summary>
        /// Fires only when a line-position Reset button is selected.
        /// </summary>
        public IObservable<Unit> OnResetSelectedObservable => _onResetSelectedSubject.AsObservable();

        /// <summary>
        /// Since the new right menu and mobile controller are different canvases, we lost the ability to inject the
        /// controller for the LinePosition methods.  This interface method is to try to get back that injection.
        /// </summary>
        void ILinePositionControllerDataSource.SetLinePositionController(ISessionRightMenuLinePositionController linePositionController)
        {
            // The last controller passed in replaces any earlier one, and OnLinePositionChange
            // uses it from then on.
            _linePositionController = linePositionController;
        }

        #endregion
    }
}
