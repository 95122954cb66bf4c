/*
 * Drives the left-hand menu by joining a LeftMenuController to a data source and showing or hiding
 * the panel through a layout handler. The constructor sets up the data-source subscriptions for
 * sessions, compare mode, shot groups, clearing and the header. The layout handler arrives later
 * through the injection coordinator's callback, and only then are the global view events and the
 * theme subscription attached. Show and Hide keep three things in step: the layout's left side,
 * the view controller and the data source's visibility flag. The controller calls back into this
 * class through ILeftMenuControllerActionHandler for context menus, handedness, clubs, balls and
 * the averages popup.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix;
using Zenlanix.Base;
using Zenlanix.Components.LeftMenu.ShotGroups.Models;
using Zenlanix.Components.Popups;
using Zenlanix.EventSystem;
using Zenlanix.Global.Settings;
using Zenlanix.Repositories;
using Zenlanix.SDK;
using Zenlanix.Tools.CanvasManagement;
using Zenlanix.Tools.ShotTree.Models;
using static PRIBEVIO.StatusData;
using SelmeDex;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;
using DateTime = System.DateTime;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public class LeftMenuCoordinator : PrefabCoordinatorBase, ILeftMenuControllerActionHandler
    {
        readonly LeftMenuController _viewController;
        readonly ILeftMenuCoordinatorDataSource _dataSource;
        readonly PrefabLoader _prefabLoader;
        readonly ThemeCoordinator _themeCoordinator;
        /// <summary>
        /// The subject is seeded with default (null) settings, and any late subscriber receives the
        /// latest value.
        /// </summary>
        readonly BehaviorSubject<UIColorSettings> _onColorSettingsChangeSubject
            = new BehaviorSubject<UIColorSettings>(default);
        public IObservable<UIColorSettings> OnColorSettingsChangeObservable =>
            _onColorSettingsChangeSubject.AsObservable();

        ILeftMenuLayoutActionHandler _layoutActionHandler;
        ILeftMenuActionHandler _actionHandler;
        IGenericSessionDataSource _sessionDataSource;
        CanvasCoordinator _canvasCoordinator;
        AveragePanelPopupCoordinator _averagePanelPopupCoordinator;
        Canvas _canvas;
        IDisposable _avgPanelDisposable;
        /// <summary>
        /// This is the lower bound for the width passed to ShowLeftSide. Show takes the larger of
        /// this value and the controller's MenuWidth.
        /// </summary>
        float _defaultMenuWidth = 150;
        
        public LeftMenuCoordinator
        (
            LeftMenuController viewController, 
            ILeftMenuCoordinatorDataSource dataSource, 
            ILeftMenuActionHandler actionHandler, 
            IGenericSessionDataSource sessionDataSource, 
            PrefabLoader prefabLoader, 
            CanvasSortingOrderController sortingOrderController,
            ThemeCoordinator themeCoordinator, 
            CanvasCoordinator canvasCoordinator, 
            InjectionCoordinator injectionCoordinator
        ) : base(sortingOrderController, viewController)
        {
            _viewController = viewController;
            _dataSource = dataSource;
            _prefabLoader = prefabLoader;
            _themeCoordinator = themeCoordinator;
            _actionHandler = actionHandler;
            _sessionDataSource = sessionDataSource;
            _canvasCoordinator = canvasCoordinator;
            
            // The canvas is kept for OnAvgSelected, which uses its transform as the popup's
            // parent. A null canvas is ignored in OnCanvasReceived.
            _canvasCoordinator
                .GetCanvas("UiCanvas")
                .Subscribe(OnCanvasReceived)
                .AddTo(_disposables);
            
            // The controller gets this class as its action handler. The `as` cast gives null if
            // the data source does not also implement ILeftMenuControllerDataSource.
            _viewController.
                Setup(
                    this, 
                    _dataSource as ILeftMenuControllerDataSource
                    );
            
            _dataSource.OnSessionViewModelObservable
                .Subscribe(OnSessionsAdded)
                .AddTo(_disposables);
            
            _dataSource.OnSessionViewModelRemovedObservable
                .Subscribe(OnSessionRemoved)
                .AddTo(_disposables);
            
             
            _dataSource.OnCompareModeToggleObservable
                .Subscribe(OnCompareModeToggle)
                .AddTo(_disposables);
            
            _dataSource.OnActiveShotGroupSetObservable
                .Subscribe(_viewController.SetActiveShotGroup)
                .AddTo(_disposables);
            
            _sessionDataSource
                .OnClearViewsObservable
                .Subscribe(OnClearViews)
                .AddTo(_disposables);
            
           // CombineLatest emits nothing until both the player and the session observables have
           // produced a value. After that, every emission of either one rebuilds the header from
           // the most recent pair.
           var playerAndSessionsObservable =
               _dataSource.OnActivePlayerSetObservable
                   .CombineLatest(_dataSource.OnActiveSessionSetObservable, OnLatestPlayerOrSession);

           playerAndSessionsObservable.Subscribe(UpdateViewControllerHeader)
               .AddTo(_disposables);
           
           // Show and Hide both call _layoutActionHandler, so they depend on this callback having
           // run and assigned it.
           injectionCoordinator.Inject<ILeftMenuLayoutActionHandler>(Injection);
           
        }

        /// <summary>
        /// The left side starts hidden. The view-selection and main-menu events and the theme
        /// subscription are only hooked up once the layout handler is available.
        /// </summary>
        void Injection(ILeftMenuLayoutActionHandler layoutActionHandler)
        {
            _layoutActionHandler =  layoutActionHandler;
            _layoutActionHandler.HideLeftSide();

            EventManager
                .Instance
                .GetEvent<OnSelectViewEvent>()
                .stringEvent += ViewChangeHandler;
            
            EventManager
                .Instance
                .GetEvent<OnShowMainMenuEvent>()
                .simpleEvent += OnMainMenuView;
            
            _themeCoordinator
                .OnThemeChangeObservable
                .Subscribe(OnThemeChange)
                .AddTo(_disposables);
        }
        
        void OnClearViews()
        {
            _viewController.OnClearViews();
        }
        void OnCanvasReceived(Canvas canvas)
        {
            if (canvas == null)
                return;
            _canvas = canvas;
        }

        /// <summary>
        /// For the isometric view outside SignatureFitState, the active shot is routed with true,
        /// the panel is shown, and the method returns. In every other case the panel is hidden when
        /// in SignatureFitState, and the active shot is then set with false. A non-isometric view
        /// outside that state therefore leaves the panel's visibility unchanged.
        /// </summary>
        void ViewChangeHandler(string viewGuid)
        {
            //driving range guid.
            if (viewGuid == SystemGuids.IsometricViewGuid)
            {
                //dirty state check
                if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
                {
                    //route to active shot and swing info
                    _actionHandler.GetAndSetActiveShotInternal(true);
                    
                    //show it always when driving range is selected
                    _viewController.ShowWhenViewIsDrivingRange();
                   
                    Show();
                   
                    return;
                }
                
            }
            
            //dirty state checks
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
            {
                _viewController.HideWhenViewIsNotDrivingRange();
                
                Hide();
            }
            
            _actionHandler.GetAndSetActiveShotInternal(false);
        }
        /// <summary>
        /// Opening the main menu always hides the panel and clears the active-shot routing,
        /// whatever the workflow state.
        /// </summary>
        void OnMainMenuView()
        {
            _viewController.HideWhenViewIsNotDrivingRange();
            
            Hide();
            
            _actionHandler.GetAndSetActiveShotInternal(false);
        }
        /// <summary>
        /// Turning compare mode off does not hide the panel; it stays as it was.
        /// </summary>
        void OnCompareModeToggle(bool isCompareModeOn)
        {
            // only bumps the sidebar out while compare mode is active
            if (!isCompareModeOn)
            {
                return;
            }
            Show();
        }
        /// <summary>
        /// Show returns early when the panel is already showing, so the layout is not pushed again.
        /// Hide has no such guard and runs all three steps on every call.
        /// </summary>
        void Show()
        {
            if (_viewController.IsShowing)
                return;
            
            // For example, a MenuWidth of 120 gives 150, and a MenuWidth of 200 gives 200.
            _layoutActionHandler.ShowLeftSide(Math.Max(_defaultMenuWidth, _viewController.MenuWidth));
            _viewController.Show();
            _dataSource.SetLhmVisibility(true);
        }
        void Hide()
        {
            _layoutActionHandler.HideLeftSide();
            _viewController.Hide();
            _dataSource.SetLhmVisibility(false);
        }
        /// <summary>
        /// A null model is ignored. Otherwise the previous theme's stylesheet is taken off the
        /// container and the current one is added.
        /// </summary>
        void OnThemeChange(ThemeChangeEventModel model)
        {
            if (model == null)
                return;
            
            _viewController.Container.styleSheets.Remove(model.PreviousStyleSheet);
            _viewController.Container.styleSheets.Add(model.CurrentStyleSheet);
        }
        #region Header Data
        /// <summary>
        /// This is a read-only snapshot of the header values, built by OnLatestPlayerOrSession and
        /// handed to the view controller.
        /// </summary>
        struct HeaderInformation
        {
            public string PlayerName { get; private set; }
            public bool PlayerHandedness { get; private set; }
            public string SessionDate { get; private set; }

            public HeaderInformation(string name, bool handedness, string date)
            {
                PlayerName = name;
                PlayerHandedness = handedness;
                SessionDate = date;
            }
        }

        void UpdateViewControllerHeader(HeaderInformation info) =>
            _viewController.SetHeaderInformation(info.PlayerName, info.PlayerHandedness, info.SessionDate);

        /// <summary>
        /// With no session the header shows the current date. Otherwise session.Created is parsed
        /// as DateTime ticks, which are 100-nanosecond intervals since the start of year 1. A
        /// non-numeric Created makes long.Parse throw a FormatException. The player must be
        /// non-null here, because its name and handedness are read directly.
        /// </summary>
        HeaderInformation OnLatestPlayerOrSession(FsxLivePlayer<PerformanceSession, PerformanceShot> player, PerformanceSession session)
        {
            DateTime sessionDateTime = DateTime.Now;

            if (session != null)
            {
                sessionDateTime = new DateTime(long.Parse(session.Created));
            }

            var date = DateTimeHelper.FormatDateTime(sessionDateTime, DateTimeHelper.DATE_FORMAT_MONTH_DAY_YEAR);
            return new HeaderInformation(player.playerName, player.RightHanded, date);
        }
        #endregion
        #region Sessions and Session Controllers
        /// <summary>
        /// A session with no shot groups shows the panel and waits for groups to appear. A session
        /// that already has groups has them reversed before its controller is created.
        /// </summary>
        void OnSessionsAdded(SessionViewModel model)
        {
            if(!model.HasShotGroups)
            {
                Show();
                
                ObserveSessionShotGroup(model);
                
                return;
            }
            
            model.ReverseShotGroups();
            
            CreateSessionControllerForSessionModel(model);
        }
        void OnSessionRemoved(SessionViewModel model)
        {
            _viewController.RemoveSession(model);
        }
        /// <summary>
        /// The Where and Take(1) pair creates the controller exactly once, on the first change that
        /// has at least one shot group, and the subscription then completes.
        /// </summary>
        void ObserveSessionShotGroup(SessionViewModel model)
        {
            model.OnChangeObservable
                .Where(x => x.ShotGroups.Count > 0)
                .Take(1)
                .Subscribe((PerformanceSession session) =>
            {
                //if we are here then there were no shot groups and they have been
                //populated
                
                CreateSessionControllerForSessionModel(model);
            });
        }
        void CreateSessionControllerForSessionModel(SessionViewModel model)
        {
            _viewController.CheckAndCreateSession(model);
        }
        #endregion
        #region Interface Methods
        void ILeftMenuControllerActionHandler.OnContextMenuSelected(ContextMenuClickModel model)
        {
            _viewController.ShowContextMenu(model);
        }
        /// <summary>
        /// Every close hides both the context and tags menus. If the averages popup has been
        /// opened, it is closed and its subscription disposed and cleared, which lets OnAvgSelected
        /// open a new one.
        /// </summary>
        void ILeftMenuControllerActionHandler.OnContextMenuClosed(ContextMenuChoices choice)
        {
            _viewController.HideContextMenu();
            _viewController.HideTagsMenu();
            if (_averagePanelPopupCoordinator == null)
                return;
            _averagePanelPopupCoordinator.Close();
            _avgPanelDisposable?.Dispose();
            _avgPanelDisposable = null;
        }
        void ILeftMenuControllerActionHandler.OnTagsMenuSelected(TagMenuShowModel model) =>
            _viewController.ShowTagsMenu(model);
        void ILeftMenuControllerActionHandler.OnOpenSelected() =>
            Show();
        void ILeftMenuControllerActionHandler.OnCloseSelected() =>
            Hide();
        /// <summary>
        /// The view and the data source are updated before the SDK call is awaited, so the local
        /// state reflects the choice while that call is pending.
        /// </summary>
        async void ILeftMenuControllerActionHandler.OnHandednessFromAppSelected(ShotDirection direction)
        {
            this.LogInc($"app selection handedness: {direction}", LogColors.LAWN_GREEN);
            _viewController.SetHandedness(direction);
            _dataSource.SetHandedness(direction);
            await SDKFacade.UpdateSetHandednessStatusAsync(direction);
            
        }
        /// <summary>
        /// Same local updates as the app path, but no SDK status update is made.
        /// </summary>
        void ILeftMenuControllerActionHandler.OnHandednessFromDeviceSelected(ShotDirection direction)
        {
            this.LogInc($"device selection handedness: {direction}", LogColors.LAWN_GREEN);
            _viewController.SetHandedness(direction);
            _dataSource.SetHandedness(direction);
        }
        /// <summary>
        /// Raises the same clubs-and-tags event as OnBallSelected, with the argument 0 instead of
        /// 2.
        /// </summary>
        void ILeftMenuControllerActionHandler.OnClubSelected()
        {
            EventManager
                .Instance
                .GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(0);
        }
        void ILeftMenuControllerActionHandler.OnBallSelected()
        {
            EventManager
                .Instance
                .GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(2);
        }
        /// <summary>
        /// A non-null _avgPanelDisposable means a popup is already pending or open, so a repeat
        /// selection does nothing. The popup is parented to _canvas, so the UI canvas must have
        /// been received before this runs.
        /// </summary>
        void ILeftMenuControllerActionHandler.OnAvgSelected()
        {
            if (_avgPanelDisposable != null)
                return;
            _avgPanelDisposable = _prefabLoader.CreatePrefabWithCoordinator<
                    AveragePanelPopupCoordinator>
            (new AveragePanelPopupModel()
            {
                ShotParameter = _dataSource.GetCurrentShotParameter()
            }, _canvas.transform)
                .Subscribe(coordinator =>
                {
                    // The blocker stays up while the popup is open and is taken down on either
                    // close path.
                    _viewController.ShowContextMenuBlocker();
                    this.Log($"Average Panel coordinator returned? {coordinator == null}".AsBool().Bold());
                    _averagePanelPopupCoordinator = coordinator;

                    // The popup's own close button follows the same steps as OnContextMenuClosed:
                    // hide the blocker, close, dispose and set to null, so the next selection
                    // creates a fresh popup.
                    coordinator
                        .OnCloseSelectedObservable
                        .Subscribe(x => {
                            _viewController.HideContextMenuBlocker();
                            coordinator.Close();
                            _avgPanelDisposable.Dispose();
                            _avgPanelDisposable = null;
                        });
                });
        }
        #endregion
    }
}
