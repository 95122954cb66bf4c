/*
 * Keeps wrapped view models for sessions, shot groups and shots in step with repository
 * notifications, and serves them to menus, shot controllers, target mode and the comparison
 * system. Loading and active-data observables feed OnLoadedSessionsChange and the add, edit,
 * delete and active handlers. Those handlers create or refresh BehaviorSubject-wrapped view models
 * in three dictionaries keyed by session Id, shot group Guid and shot Guid, then call
 * UpdateShotGroupsForComparison to rebuild and publish the comparable set. UI requests are
 * forwarded to the action handler, and their effects return as repository notifications. Unforced
 * comparison rebuilds only happen once the Injection callback has set the comparison handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Data.Session;
using Data.Session.UI;
using Zenlanix.Base;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Components.TargetPractice;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.Tools.ServiceFacades;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UnitDisplay;
using Zenlanix.Tags;
using ShotTree;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.Utilities;
using UniRx;
using UniRx.Async;
using Zenject;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using FSXPro;

namespace Zenlanix.Repositories
{
    /// <summary>
    /// Implements many small UI-facing interfaces over one shared state. The interfaces differ only
    /// in which subjects, lookups or actions they expose, so every caller sees the same view model
    /// instances.
    /// </summary>
    public class SessionDataAggregator : DataAggregatorBase, IDataSystemFacadeSessionDataSource, IShotControllerDataSource,
        IShotControllerActionHandler, IShotGroupControllerDataSource, IShotGroupControllerActionHandler,
        ILeftMenuDAActionHandler, IShotGroupEditingActionHandler, ILeftMenuDASessionDataSource,
        ILeftMenuActionHandler, INormalizationSessionDataSource, ITargetModeShotDataSource,
        IGenericSessionDataSource,
        ISessionButtonDataSource, IShotGroupMobileContextActionHandler, ILeftMenuSessionDADataSource,
        IIsometricViewCameraItemDataSource, ISfeActionHandler, IRecommendedClubStateActionHandler
    {
        /// <summary>
        /// Text keys for the shot-group delete confirmation. They are passed through
        /// LanguageProcessor.GetString before display; DeleteTitle and CancelTitle are also used by
        /// the shot delete panel.
        /// </summary>
        private const string DeleteTheShotGroup = "PERMANENTLY DELETE THE SHOT GROUP?";
        private const string RemoveMessage = "THIS ACTION IS NON REVERSIBLE";
        private const string DeleteTitle = "DELETE";
        private const string CancelTitle = "CANCEL";

        #region Constructor - Fields - Dependency Injection

        /// <summary>
        /// Its load and unload streams both drive OnLoadedSessionsChange, which decides which
        /// sessions count as loaded.
        /// </summary>
        private ISessionRepoLoadingDataSource _loadingDataSource;

        /// <summary>
        /// Repository whose active, add, edit and delete streams are subscribed in the constructor.
        /// GetDataSource returns it unchanged.
        /// </summary>
        private ISessionRepoDataSource _activeDataSource;

        /// <summary>
        /// Receives every mutating request (active shot or group, deletes, enabling for comparison,
        /// shot enabled). Those changes come back here as repository notifications rather than
        /// being applied directly.
        /// </summary>
        private ISessionDAActionHandler _actionHandler;

        /// <summary>
        /// Stays null until Injection assigns the comparison system. While it is null,
        /// UpdateShotGroupsForComparison does nothing unless forced.
        /// </summary>
        private ISessionDAComparisonActionHandler _comparisonActionHandler;

        /// <summary>
        /// Injected by id and handed to the shot group green controller in Injection as the flag
        /// prefab; the green object below is passed alongside it.
        /// </summary>
        [Inject(Id = "flagObject")] protected GameObject _targetFlagObject;

        [Inject(Id = "greenObject")] protected GameObject _targetGreenObject;
        /// <summary>
        /// Alias for the base class collection; every Rx subscription and deferred rebuild timer in
        /// this class is added to it.
        /// </summary>
        private CompositeDisposable disposable => _disposables;

        private CamerasController _camerasController;

        private DataModelServiceFacade _dataModelServiceFacade;

        private ComparisonSystem _comparisonSystem;

        private UiManager _uiManager;

        private ShotGroupTargetGreenController _shotGroupGreenController;

        private ISessionDAActiveDataManagerDataSource _activeDataManagerDataSource;

        private DataSystemFacade _dataSystemFacade;
        /// <summary>
        /// Taken from ServiceLocator in Injection; its new-shot and move-shot streams feed
        /// OnNewPerformanceShot and OnHandleShotMove.
        /// </summary>
        private DataManager _dataManager;

        /// <summary>
        /// Minimum gap in milliseconds between two comparison rebuilds. Calls inside the window are
        /// deferred to one rebuild after the window, so a burst of notifications ends with the latest state.
        /// </summary>
        private const int SpamDelayMS = 10;

        public ISessionRepoDataSource GetDataSource()
        {
            return _activeDataSource;
        }

        /// <summary>
        /// Backed by a BehaviorSubject that starts at null, so a subscriber sees null until the
        /// first rebuild publishes the comparison payload.
        /// </summary>
        public IObservable<ShotGroupDataModel.ShotGroupsForComparison>
            OnShotGroupsForComparisonObservable => _onShotGroupsForComparisonSubject.AsObservable();

        public IObservable<bool> OnCompareModeToggleObservable => _onCompareModeToggleSubject.AsObservable();

        public IObservable<Unit> OnClearViewsObservable => _onClearViewSubject.AsObservable();

        public IObservable<Unit> OnSessionEndedObservable => _onSessionEndedSubject.AsObservable();

        /// <summary>
        /// Emits the subject wrapping the active shot's view model, or null when the active shot is
        /// cleared at session end or by the active-notification handler.
        /// </summary>
        public IObservable<BehaviorSubject<ShotViewModel>> OnShotSetAsActiveObservable =>
            _onShotSetAsActiveSubject.AsObservable();

        /// <summary>
        /// Starts at null like the move observable below, so a new subscriber first receives null
        /// before any real shot.
        /// </summary>
        public IObservable<PerformanceShot> OnShotAddedObservable => _onShotAddedSubject.AsObservable();

        public IObservable<PerformanceShot> OnHandleShotMoveObservable => _onHandleShotMoveSubject.AsObservable();

        public IObservable<IShot> OnSingleFrameSimulationCompleteObservable =>
            _onSingleFrameSimulationCompleteSubject.AsObservable();

        #endregion

        #region Fields - Properties

        /// <summary>
        /// Applied to each shot group and shot view model created after it changes;
        /// SetShotParameterToShotGroups updates it together with the existing ones.
        /// </summary>
        private ShotParameter _currentShotParameter = ShotParameter.Carry;

        /// <summary>
        /// Sessions currently shown. A shot group is only included in a comparison when its session
        /// is in this list, and the session browser buttons check membership here by Id.
        /// </summary>
        private List<PerformanceSession> _currentLoadedSessions = new List<PerformanceSession>();

        /// <summary>
        /// View models keyed by session Id, wrapped in BehaviorSubjects like the shot group and
        /// shot maps below. GetOrCreate keeps the same view model instance and assigns a fresh
        /// model onto its Value property, so holders of the subject keep seeing updates.
        /// </summary>
        private Dictionary<int, BehaviorSubject<SessionViewModel>> _sessionViewModelsById =
            new Dictionary<int, BehaviorSubject<SessionViewModel>>();

        /// <summary>
        /// Keyed by the shot group's Guid, while shot lookups by group use its int Id instead.
        /// </summary>
        private Dictionary<Guid, BehaviorSubject<ShotGroupViewModel>> _shotGroupViewModelsById =
            new Dictionary<Guid, BehaviorSubject<ShotGroupViewModel>>();

        /// <summary>
        /// Keyed by shot Guid. OnLoadedSessionsChange gives historical shots new Guids, so each
        /// load adds fresh entries here.
        /// </summary>
        private Dictionary<Guid, BehaviorSubject<ShotViewModel>> _shotViewModelsById =
            new Dictionary<Guid, BehaviorSubject<ShotViewModel>>();

        /// <summary>
        /// Time of the last comparison rebuild that actually ran; the SpamDelayMS throttle measures
        /// from it.
        /// </summary>
        private DateTime _staleTime = DateTime.Now;

        /// <summary>
        /// Set while a deferred rebuild timer is waiting, so a burst of calls schedules at most one
        /// timer.
        /// </summary>
        private bool _isRebuildPending;

        private BehaviorSubject<ShotGroupDataModel.ShotGroupsForComparison> _onShotGroupsForComparisonSubject =
            new BehaviorSubject<ShotGroupDataModel.ShotGroupsForComparison>(null);

        private BehaviorSubject<bool> _onCompareModeToggleSubject = new BehaviorSubject<bool>(false);

        /// <summary>
        /// Normalization starts on; BallsPanelController toggles push new values through
        /// UpdateNormalizationToggle.
        /// </summary>
        private BehaviorSubject<bool> _onNormalizationModeToggleSubject = new BehaviorSubject<bool>(true);

        private Subject<Unit> _onClearViewSubject = new Subject<Unit>();

        private Subject<Unit> _onSessionEndedSubject = new Subject<Unit>();

        /// <summary>
        /// Holds the subject of the active shot rather than its view model, letting receivers
        /// subscribe to later changes of that shot.
        /// </summary>
        private BehaviorSubject<BehaviorSubject<ShotViewModel>> _onShotSetAsActiveSubject =
            new BehaviorSubject<BehaviorSubject<ShotViewModel>>(null);

        private BehaviorSubject<PerformanceShot> _onShotAddedSubject = new BehaviorSubject<PerformanceShot>(null);

        private BehaviorSubject<PerformanceShot> _onHandleShotMoveSubject = new BehaviorSubject<PerformanceShot>(null);

        private Subject<IShot> _onSingleFrameSimulationCompleteSubject = new Subject<IShot>();

        private Subject<SessionViewModel> _onSessionsLoadedSubject = new Subject<SessionViewModel>();

        private BehaviorSubject<ShotGroupViewModel> _onActiveShotGroupSetSubject =
            new BehaviorSubject<ShotGroupViewModel>(null);

        private Subject<PerformanceSession> _onActiveSessionSetSubject = new Subject<PerformanceSession>();

        private Subject<SessionViewModel> _onSessionViewModelRemovedSubject = new Subject<SessionViewModel>();

        private Subject<TargetModeShotData> _onSetShotAsActiveForTargetModeSubject =
            new Subject<TargetModeShotData>();

        private Subject<ShotViewModel> _onShotLoadedFromHistorySubject = new Subject<ShotViewModel>();

        private Subject<Unit> _onSetActiveShotAsNullSubject = new Subject<Unit>();

        private Subject<Unit> _onResetTilesSubject = new Subject<Unit>();

        private Subject<ContextMenuClickModel> _onMobileContextShownSubject = new Subject<ContextMenuClickModel>();

        /// <summary>
        /// True when no loaded session is the active one; recomputed each time a session is loaded.
        /// </summary>
        private BehaviorSubject<bool> _onIsHistoricalSessionsOnlySubject = new BehaviorSubject<bool>(false);

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the sources, asks the injection coordinator to call Injection with resolved
        /// services, then subscribes to the repository streams. Injection may run after these
        /// subscriptions, so early notifications can arrive while the comparison handler and UI
        /// manager are still null.
        /// </summary>
        public SessionDataAggregator(ISessionRepoLoadingDataSource loadingDataSource,
            ISessionRepoDataSource activeDataSource,
            ISessionDAActionHandler actionHandler, ISessionDAActiveDataManagerDataSource activeDataManagerDataSource,
            DataModelServiceFacade dataModelServiceFacade, InjectionCoordinator injectionCoordinator,
            DataSystemFacade dataSystemFacade)
        {
            _loadingDataSource = loadingDataSource;

            _activeDataSource = activeDataSource;

            _actionHandler = actionHandler;

            _dataModelServiceFacade = dataModelServiceFacade;

            _activeDataManagerDataSource = activeDataManagerDataSource;

            // The BallsPanelController argument becomes _normalizationHeaderAction, and the
            // initializer argument is not used by Injection.
            injectionCoordinator
                .Inject<FSXProInitializer, ISessionDACompareDataSource,
                    UiManager, CamerasController, ShotGroupTargetGreenController, BallsPanelController>(Injection);

            /* Subscriptions */
            _loadingDataSource.OnLoadSessionObservable.Subscribe(session => { OnLoadedSessionsChange(session); })
                .AddTo(disposable);
            // Unloading reuses the load handler with toBeAdded false.
            _loadingDataSource.OnUnLoadedSessionObservable.Subscribe(session => { OnLoadedSessionsChange(session, false); })
                .AddTo(disposable);
            // Unlike the merged streams below, active-session changes are not moved to the main
            // thread.
            _activeDataSource.OnActiveSessionObservable.Subscribe(OnActiveSessionSetNotification).AddTo(disposable);

            // Active shot group and active shot notifications are merged as object so one type
            // switch in OnActiveNotification handles both, on the main thread.
            _activeDataSource.OnActiveShotGroupObservable.Select(x => (object) x)
                .Merge(_activeDataSource.OnActiveShotObservable.Select(x => (object) x))
                .ObserveOnMainThread().Subscribe(OnActiveNotification).AddTo(disposable);
            // Shot group and shot additions share OnAddNotification, again on the main thread.
            _activeDataSource.OnAddShotGroupToSessionObservable.Select(x => (object) x)
                .Merge(_activeDataSource.OnAddShotObservable.Select(x => (object) x))
                .ObserveOnMainThread().Subscribe(OnAddNotification).AddTo(disposable);
            // Session, shot group and shot edits are merged into OnEditNotification on the main
            // thread.
            _activeDataSource.OnEditSessionObservable.Select(x => (object) x)
                .Merge(_activeDataSource.OnEditShotGroupObservable.Select(x => (object) x),
                    _activeDataSource.OnEditShotObservable.Select(x => (object) x))
                .ObserveOnMainThread().Subscribe(OnEditNotification).AddTo(disposable);
            // Deletes are merged into OnDeleteNotification without ObserveOnMainThread, so they
            // run on whatever thread the repository emits on.
            _activeDataSource.OnDeleteSessionObservable.Select(x => (object) x)
                .Merge(_activeDataSource.OnDeleteShotGroupObservable.Select(x => (object) x),
                    _activeDataSource.OnDeleteShotObservable.Select(x => (object) x)).Subscribe(OnDeleteNotification)
                .AddTo(disposable);
        }

        /// <summary>
        /// Completes setup once services resolve: takes the comparison system and data manager from
        /// ServiceLocator, wires the normalization toggle, subscribes to shot streams and global
        /// events, hands prefabs to the green controller, and subscribes to comparison results.
        /// </summary>
        private void Injection(FSXProInitializer initializer, ISessionDACompareDataSource compareDataSource,
            UiManager uiManager, CamerasController camerasController, ShotGroupTargetGreenController shotGroupTargetGreenController, BallsPanelController normalizationHeaderAction)
        {
            // The same object serves as the comparison result source and, through
            // _comparisonActionHandler, as the target for rebuilt comparison data.
            _comparisonSystem = ServiceLocator.Instance.ComparisonSystem as ComparisonSystem;
            _dataManager = ServiceLocator.Instance.DataManager;
            _uiManager = uiManager;
            _camerasController = camerasController;
            _comparisonActionHandler = _comparisonSystem;
            _normalizationHeaderAction = normalizationHeaderAction;

            _normalizationHeaderAction.OnChangeNormalizationToggleObservable.Subscribe(UpdateNormalizationToggle).AddTo(disposable);

            // Starts the comparison system with an empty shot group list before any rebuild has
            // run.
            _comparisonSystem.Current = new ShotGroupDataModel.ShotGroupsForComparison()
            {ShotGroups = new List<ShotGroup>()};
            _dataManager.OnNewPerformanceShotObservable.Subscribe(OnNewPerformanceShot).AddTo(disposable);
            _dataManager.OnMoveShotToGroupObservable.Subscribe(OnHandleShotMove).AddTo(disposable);
            // These plain event registrations outlive the Rx disposables; Cleanup removes each one
            // in the same set.
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += OnUnitSystemChange;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += OnLanguageChange;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent += ViewChangeHandler;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += OnEndSession;
            EventManager.Instance.GetEvent<OnDeleteSessionEvent>().intEvent += OnSessionDeleted;
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent += OnOpenSessionBrowser;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += OnShowMainMenu;

            _shotGroupGreenController = shotGroupTargetGreenController;
            // The green controller needs these prefabs before ToggleGreen can instantiate a target
            // green.
            _shotGroupGreenController.SetGreenAndFlagPrefabs(_targetFlagObject, _targetGreenObject);

            compareDataSource.OnCompareModeToggleObservable.Subscribe(OnComparisonToggle).AddTo(disposable);
            // Comparison results are handled on the main thread and can only turn shot groups
            // comparable, never off.
            _comparisonSystem.OnComparisonOfShotGroupsObservable.ObserveOnMainThread()
                .Subscribe(OnComparisonOfShotGroups)
                .AddTo(disposable);
        }

        #endregion

        /// <summary>
        /// Returns the session of the first session view model marked active, or null when none is.
        /// </summary>
        public PerformanceSession GetActiveSession()
        {
            var activeSession = _sessionViewModelsById.FirstOrDefault(session => session.Value.Value.IsActive);
            // With no match, FirstOrDefault returns the default pair (key 0, null value);
            // comparing against that default detects the miss.
            return !activeSession.Equals(default(KeyValuePair<int, BehaviorSubject<SessionViewModel>>))
                ? activeSession.Value.Value.Value
                : null;
        }

        /// <summary>
        /// Clears the active flag on every shot view model without telling the action handler.
        /// ToList takes a snapshot before the loop.
        /// </summary>
        public void SetAllShotsToNotActive()
        {
            _shotViewModelsById.Values.ToList().ForEach(x => x.Value.IsActive = false);
        }

        /// <summary>
        /// Order matters: SetIsCompareMode walks _currentLoadedSessions, so it must run before that
        /// list is replaced. Target mode and the active group and shot are then cleared through the
        /// action handler before the maps are replaced and the null-shot and session-ended
        /// notifications go out.
        /// </summary>
        private void OnEndSession()
        {
            SetIsCompareMode();
            _comparisonData = new ShotGroupDataModel.ShotGroupsForComparison();
            DisableTargetModeSystem();
            SetShotGroupsNotActive();
            SetShotsNotActive();
            // The maps and list are replaced with new empty instances rather than cleared; their
            // old entries were marked deleted just above.
            _shotViewModelsById = new Dictionary<Guid, BehaviorSubject<ShotViewModel>>();
            _shotGroupViewModelsById = new Dictionary<Guid, BehaviorSubject<ShotGroupViewModel>>();
            _sessionViewModelsById = new Dictionary<int, BehaviorSubject<SessionViewModel>>();
            _currentLoadedSessions = new List<PerformanceSession>();
            _onShotSetAsActiveSubject.OnNext(null);
            _onSessionEndedSubject.OnNext();
        }

        
        /// <summary>
        /// Comparison payload that UpdateShotGroupsForComparison fills in place. It is replaced
        /// with a fresh empty one when a session ends or the active session becomes null.
        /// </summary>
        private ShotGroupDataModel.ShotGroupsForComparison _comparisonData;

        /// <summary>
        /// Set in Injection from the BallsPanelController; only its toggle observable is used.
        /// </summary>
        private INormalizationToggleAction _normalizationHeaderAction;
        
        private void UpdateNormalizationToggle(bool isOn)
        {
            _onNormalizationModeToggleSubject?.OnNext(isOn);
        }

        /// <summary>
        /// Does the same reset as OnEndSession, but leaves compare mode and target mode alone and
        /// emits no null-shot or session-ended notification.
        /// </summary>
        private void OnShowMainMenu()
        {
            SetShotGroupsNotActive();
            SetShotsNotActive();
            _shotViewModelsById = new Dictionary<Guid, BehaviorSubject<ShotViewModel>>();
            _shotGroupViewModelsById = new Dictionary<Guid, BehaviorSubject<ShotGroupViewModel>>();
            _sessionViewModelsById = new Dictionary<int, BehaviorSubject<SessionViewModel>>();
            _currentLoadedSessions = new List<PerformanceSession>();
        }

        /// <summary>
        /// The bool is ignored: opening or closing the session browser both switch compare mode
        /// off.
        /// </summary>
        private void OnOpenSessionBrowser(bool isOpen)
        {
            OnComparisonToggle(false);
        }

        /// <summary>
        /// Sets IsCompareModeOn and IsComparable to the same value on each loaded session and its
        /// shot groups, defaulting to off. Passing false to GetOrCreate avoids reassigning models,
        /// and only groups with shots get ShotEdited to refresh.
        /// </summary>
        private void SetIsCompareMode(bool isCompareModeOn = false)
        {
            _currentLoadedSessions.ForEach(session =>
            {
                GetOrCreateSubjectForSessionModel(session, false).Value.IsCompareModeOn = isCompareModeOn;
                GetOrCreateSubjectForSessionModel(session, false).Value.IsComparable = isCompareModeOn;
                session.ShotGroups.ForEach(shotGroup =>
                {
                    var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
                    shotGroupViewModel.IsComparable = isCompareModeOn;
                    shotGroupViewModel.IsCompareModeOn = isCompareModeOn;
                    if (!shotGroupViewModel.HasShots) return;

                    shotGroupViewModel.ShotEdited();
                });
            });
        }

        /// <summary>
        /// Handles the global delete event by session Id. An unknown or unloaded Id is a no-op. The
        /// session view model stays in its map, but subscribers are told to drop it and the
        /// comparison set is rebuilt without it.
        /// </summary>
        private void OnSessionDeleted(int sessionId)
        {
            // find associated session
            var session =
                _currentLoadedSessions.FirstOrDefault(session => session.Id == sessionId);

            if (session == null) return;

            // remove it from collection
            _currentLoadedSessions.Remove(session);

            // notify views to unsubscribe
            _onSessionViewModelRemovedSubject.OnNext(GetOrCreateSubjectForSessionModel(session).Value);

            // update timeline lines
            UpdateShotGroupsForComparison();
        }

        /// <summary>
        /// Only the flight view reacts: it receives the current compare flag as a bool event, then
        /// the parameterless form of the same event.
        /// </summary>
        private void ViewChangeHandler(string viewGuid)
        {
            if (viewGuid != SystemGuids.FlightViewString) return;
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(_onCompareModeToggleSubject.Value);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        /// <summary>
        /// Marks every loaded session view model dirty, along with each shot and shot group view
        /// model in groups that have shots. The view models can then rebuild text such as club
        /// names for the new language.
        /// </summary>
        private void OnLanguageChange(string language)
        {
            _currentLoadedSessions.ForEach(session =>
            {
                // update possible club names
                GetOrCreateSubjectForSessionModel(session, false).Value.SetAsDirty();
                session.ShotGroups.ForEach(shotGroup =>
                {
                    var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
                    if (!shotGroupViewModel.HasShots) return;
                    //update club names
                    shotGroupViewModel.Value.Shots.ForEach(shot =>
                    {
                        GetOrCreateSubjectForShotModel(shot, false).Value.SetAsDirty();
                    });

                    shotGroupViewModel.SetAsDirty();
                });
            });
        }

        /// <summary>
        /// Requests fresh shot data for each shot in loaded groups that have shots. Each callback
        /// passes the returned shot to GetOrCreate with forceUpdate, which replaces the view
        /// model's shot and calls ShotEdited on its group.
        /// </summary>
        private void OnUnitSystemChange(UnitSystem system)
        {
            _currentLoadedSessions.ForEach(session =>
            {
                session.ShotGroups.ForEach(shotGroup =>
                {
                    var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
                    if (!shotGroupViewModel.HasShots) return;

                    shotGroupViewModel.Value.Shots.ForEach(shot =>
                    {
                        CoreServiceLocator.Instance.SDKDataSource.SetShotData(shot).Subscribe(initializedShot =>
                        {
                            shot = initializedShot as PerformanceShot;
                            GetOrCreateSubjectForShotModel(shot);
                        });
                    });
                    // Runs right after the data requests are subscribed and does not wait for
                    // their callbacks; each callback later triggers its own ShotEdited.
                    shotGroupViewModel.ShotEdited();
                });
            });
        }

        /// <summary>
        /// A null session means no session is active: every session view model is flagged deleted,
        /// inactive and not comparable, and the comparison payload is reset, while the map itself
        /// is kept.
        /// </summary>
        private void OnActiveSessionSetNotification(PerformanceSession session)
        {
            if (session == null)
            {
                _sessionViewModelsById.Values.ForEach(model =>
                {
                    model.Value.IsDeleted = true;
                    model.Value.IsActive = false;
                    model.Value.IsComparable = false;
                });

                // clear out comparison system
                _comparisonData = new ShotGroupDataModel.ShotGroupsForComparison();

                return;

            }
            // Otherwise the view model is created or refreshed, marked as the only active session,
            // and the session is published to the left menu.
            GetOrCreateSubjectForSessionModel(session);
            SetSessionAsActive(session.Id);
            _onActiveSessionSetSubject.OnNext(session);
        }

        /// <summary>
        /// Dispatches merged active notifications by type. A shot group becomes the only active
        /// group and its parent session view model is marked dirty, while a shot becomes the only
        /// active shot and drives the target green.
        /// </summary>
        private void OnActiveNotification(object obj)
        {
            if (obj != null)
            {
                switch (obj)
                {
                    case ShotGroup shotGroup:
                        GetOrCreateSubjectForShotGroupModel(shotGroup);
                        SetShotGroupAsActive(shotGroup.Guid);
                        // When ShotGroup.Session is null, the parent is looked up among loaded
                        // sessions by list membership. If none is found, only a warning is logged.
                        if (shotGroup.Session != null)
                        {
                            GetOrCreateSubjectForSessionModel(shotGroup.Session, false).Value.SetAsDirty();
                         
                        }
                        else
                        {
                            var session =
                                _currentLoadedSessions.FirstOrDefault(session =>
                                    session.ShotGroups.Count > 0 && session.ShotGroups.Contains(shotGroup));
                            
                            if (session != null) {
                                
                                this.Log("ShotGroup.Session was null, was able to find it in SDA".LawnGreen().Check_0(4));
                                
                                
                                GetOrCreateSubjectForSessionModel(session, false).Value.SetAsDirty();
                                
                            }
                            else {
                                
                                this.Log(($"[Warning] ShotGroup.Session was null: {shotGroup.Id}").AsWarning());
                            }
                        }
                        break;
                    case PerformanceShot shot:
                        GetOrCreateSubjectForShotModel(shot);
                        SetShotAsActive(shot.Guid);
                        break;
                    default:
                        this.Log($"OnActiveNotification received {obj.GetType()}, but does not have a case statement to handle it.".AsWarning());
                        break;
                }
            }
            else
            {
                // A null notification only clears subscribers when no shot view model is still
                // flagged active; if one is, it stays active.
                if (GetActiveShot() != null) return;
                _onShotSetAsActiveSubject.OnNext(null);
                _onSetActiveShotAsNullSubject.OnNext();
            }
        }

        /// <summary>
        /// Handles shot group and shot additions. A new group is marked Live and counted on its
        /// session and itself. Other empty groups are then deleted through the action handler, and
        /// the parent session is loaded if it was not yet.
        /// </summary>
        private void OnAddNotification(object obj)
        {
            if (obj != null)
            {
                switch (obj)
                {
                    case ShotGroup shotGroup:
                        GetOrCreateSubjectForShotGroupModel(shotGroup).Value.SessionViewType = SessionViewType.Live;

                        // update parent session
                        GetOrCreateSubjectForSessionModel(shotGroup.Session).Value.ShotGroupAdded();

                        // attempt to update shotgroup
                        GetOrCreateSubjectForShotGroupModel(shotGroup).Value.ShotAdded();

                        //Remove any empty shotGroups from dictionary
                        var emptyShotGroups = _shotGroupViewModelsById.Where(x => !x.Value.Value.HasShots && !(x.Value.Value.Value == shotGroup) ).Select(x => x.Value.Value).ToList();
                        // For example, adding group B while an earlier group A has no shots asks
                        // the action handler to delete A. B is excluded by reference, so it
                        // survives even while empty.
                        if(emptyShotGroups.Count > 0)
                            emptyShotGroups.ForEach(model => _actionHandler.DeleteActiveShotGroup(model.Value));
                        
                        // The load path returns early and skips the forced rebuild below.
                        // OnLoadedSessionsChange runs its own unforced rebuild and also sets the
                        // session view model to Historical, replacing the Live value set just
                        // before.
                        if (!_currentLoadedSessions.Contains(shotGroup.Session))
                        {
                            GetOrCreateSubjectForSessionModel(shotGroup.Session).Value.SessionViewType = SessionViewType.Live;
                            
                            OnLoadedSessionsChange(shotGroup.Session, true);
                            return;
                        }
                        break;
                    // A shot addition has no per-type work here; it only reaches the forced
                    // rebuild.
                    case PerformanceShot _:
                        break;
                    default:
                        this.Log($"OnAddNotification received {obj.GetType()}, but does not have a case statement to handle it.".AsWarning());
                        break;
                }
            }

            // Forced, so it runs even before Injection has set the comparison handler; the ?.
            // calls inside then skip the handler. The SpamDelayMS throttle still applies.
            UpdateShotGroupsForComparison(true);
        }

        /// <summary>
        /// Creates the new shot's view model already flagged active and bumps the shot counters on
        /// the active session and on the shot's group. The action handler is then asked to make the
        /// shot active before it is published. GetActiveSession must return a session here, because
        /// its result is looked up by Id.
        /// </summary>
        private void OnNewPerformanceShot(PerformanceShot shot)
        {
            GetOrCreateSubjectForShotModel(shot).Value.IsActive = true;
            GetOrCreateSubjectForSessionModel(GetActiveSession(), false).Value.ShotAdded();
            GetOrCreateSubjectForShotGroupModel(shot.ShotGroup, false).Value.ShotAdded();
            _actionHandler.SetActiveShot(shot);
            _onShotAddedSubject.OnNext(shot);
        }

        /// <summary>
        /// Mirrors OnNewPerformanceShot for a shot moved into another group, publishing on the move
        /// observable instead.
        /// </summary>
        private void OnHandleShotMove(PerformanceShot shot) {
            GetOrCreateSubjectForShotModel(shot).Value.IsActive = true;
            GetOrCreateSubjectForSessionModel(GetActiveSession(), false).Value.ShotAdded();
            GetOrCreateSubjectForShotGroupModel(shot.ShotGroup, false).Value.ShotAdded();
            _actionHandler.SetActiveShot(shot);
            _onHandleShotMoveSubject.OnNext(shot);
        }
        
        /// <summary>
        /// Refreshes the edited model in its view model. A shot that is now disabled while active
        /// loses its active flag and the active shot is cleared. Every path ends with an unforced
        /// rebuild.
        /// </summary>
        private void OnEditNotification(object obj)
        {
            if (obj != null)
            {
                switch (obj)
                {
                    case PerformanceSession session:
                        GetOrCreateSubjectForSessionModel(session);
                        break;
                    case ShotGroup shotGroup:
                        GetOrCreateSubjectForShotGroupModel(shotGroup);
                        break;
                    case PerformanceShot shot:
                        var viewModel = GetOrCreateSubjectForShotModel(shot).Value;
                        if (!viewModel.IsEnabled && viewModel.IsActive)
                        {
                            viewModel.IsActive = false;
                            _actionHandler.SetActiveShot(null);
                        }
                        break;
                    default:
                        this.Log($"OnEditNotification received {obj.GetType()}, but does not have a case statement to handle it".AsWarning());
                        break;
                }
            }
            UpdateShotGroupsForComparison();
        }

        /// <summary>
        /// keeps track of removing things from the subject lists
        /// </summary>
        private void OnDeleteNotification(object obj)
        {
            // A session delete removes its shot group view models (and their shots) before
            // dropping the session itself. Ids or Guids that are not in the maps are ignored, and
            // the final rebuild runs either way.
            if (obj != null)
            {
                switch (obj)
                {
                    case PerformanceSession session:
                        if (_sessionViewModelsById.ContainsKey(session.Id))
                        {
                            // Each RemoveShotGroup call asks for its own rebuild; the throttle
                            // folds that burst into one deferred rebuild.
                            GetShotGroupViewModelsForSession(session.Id).ForEach(shotGroup => { RemoveShotGroup(shotGroup.Value); });
                            GetOrCreateSubjectForSessionModel(session, false).Value.IsDeleted = true;
                            _sessionViewModelsById.Remove(session.Id);
                        }

                        break;
                    case ShotGroup shotGroup:

                        if (!_shotGroupViewModelsById.ContainsKey(shotGroup.Guid))
                        {
                            break;
                        }

                        GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value.IsDeleted = true;
                        RemoveShotGroup(shotGroup);
                        break;
                    case PerformanceShot shot:
                        if (!_shotViewModelsById.ContainsKey(shot.Guid))
                        {
                            break;
                        }

                        // The shot is flagged deleted so its views can react. Its group view model
                        // is then refreshed with forceUpdate, and the shot's entry is dropped from
                        // the map.
                        GetOrCreateSubjectForShotModel(shot, false).Value.IsDeleted = true;
                        // attempt to refresh club info
                        GetOrCreateSubjectForShotGroupModel(shot.ShotGroup);
                        // remove viewmodel
                        _shotViewModelsById.Remove(shot.Guid);
                        break;
                    default:
                        this.Log($"OnDeleteNotification received {obj.GetType()}, but does not have a case statement to handle it.".AsWarning());
                        break;
                }
            }

            UpdateShotGroupsForComparison();
        }

        /// <summary>
        /// Rebuilds the list of comparable shot groups in loaded sessions and pushes it to the
        /// comparison handler and subscribers. It is skipped before injection unless force is set,
        /// and within SpamDelayMS of the last rebuild it is deferred until the window has passed.
        /// </summary>
        private void UpdateShotGroupsForComparison(bool force = false)
        {
            if (_comparisonActionHandler == null && !force)
            {
                return;
            }

            // Example with the 10 ms window: a rebuild runs at t=0 and a call comes at t=4, which
            // starts one timer and returns. A call at t=6 sees the pending flag and just returns.
            // Near t=14 the timer clears the flag and reruns with the force value of the first
            // deferred call.
            if (DateTime.Now - _staleTime < TimeSpan.FromMilliseconds(SpamDelayMS))
            {
                if (!_isRebuildPending)
                {
                    _isRebuildPending = true;
                    Observable.Timer(TimeSpan.FromMilliseconds(SpamDelayMS)).ObserveOnMainThread().Subscribe(_ =>
                    {
                        _isRebuildPending = false;
                        UpdateShotGroupsForComparison(force);
                    }).AddTo(disposable);
                }
                return;
            }

            // Stamped before building, so calls made while the rebuild runs fall inside the next
            // window.
            _staleTime = DateTime.Now;
            // The payload is null before the first session-end or active-null reset, so it is
            // created on demand.
            if (_comparisonData == null)
            {
                _comparisonData = new ShotGroupDataModel.ShotGroupsForComparison
                {
                    
                };
            }

            // With no shot group view models nothing is pushed, and the previous payload stays as
            // it was.
            if (_shotGroupViewModelsById?.Values != null && _shotGroupViewModelsById.Values.Count > 0)
            {
                // Only groups flagged comparable whose session is currently loaded take part.
                var shotGroups = _shotGroupViewModelsById.Values.Where(x =>
                    x.Value.IsComparable &&_currentLoadedSessions.Contains(x.Value.Value.Session)).Select(x => x.Value.Value)
                    .ToList();

                // The active shot is taken from all shot view models, not only those in the
                // comparable groups.
                var activeShot = _shotViewModelsById.Values.FirstOrDefault(x => x.Value.IsActive)?.Value.Value;
                var shotCount = 0;
                shotGroups.ForEach(x => shotCount += x.Shots == null ? 0 : x.Shots.Count);

                var selectedShot = new ShotGroupDataModel.SelectedShot();

                // Example: comparable groups hold 0 shots while a shot is still flagged active. In
                // that case the loaded list and payload are emptied, the empty payload is pushed,
                // and views are told to clear.
                if (shotCount == 0 && activeShot != null)
                {
                    _currentLoadedSessions = new List<PerformanceSession>();
                    _comparisonData.ShotGroups = new List<ShotGroup>();
                    _comparisonActionHandler?.SetCurrentShotGroupsForComparisionData(_comparisonData);
                    _onShotGroupsForComparisonSubject?.OnNext(_comparisonData);
                    _onClearViewSubject?.OnNext();
                    return;
                }

                // Without an active shot, SelectedShot is sent with its defaults.
                if (activeShot != null)
                {
                    selectedShot.Shot = activeShot;
                    selectedShot.ShotIndex = activeShot.ShotNumber;
                }

                // The same payload instance is mutated and re-emitted, so any subscriber keeping a
                // reference sees later rebuilds too.
                if (_comparisonData != null)
                {
                    _comparisonData.ShotGroups = shotGroups;
                    _comparisonData.ShotCount = shotCount;
                    _comparisonData.SelectedShot = selectedShot;
                    _onShotGroupsForComparisonSubject?.OnNext(_comparisonData);
                    _comparisonActionHandler?.SetCurrentShotGroupsForComparisionData(_comparisonData);
                }
            }
        }

        /// <summary>
        /// Current compare and normalization flags, read from the subjects' latest values.
        /// </summary>
        private bool _isCompareModeOn => _onCompareModeToggleSubject.Value;
        private bool _isNormalizationModeOn => _onNormalizationModeToggleSubject.Value;

        /// <summary>
        /// Publishes the new compare state and sets IsCompareModeOn on every session and shot group
        /// view model. EnableSessionForComparison and EnableShotGroupForComparison are called with
        /// true whether the toggle is on or off, and flight view listeners are notified when that
        /// view is current.
        /// </summary>
        private void OnComparisonToggle(bool isCompareModeOn)
        {
            _onCompareModeToggleSubject.OnNext(isCompareModeOn);
            this.LogInc($"{isCompareModeOn}", LogColors.LAWN_GREEN);
            _sessionViewModelsById.Values.ForEach(session =>
            {
                session.Value.IsCompareModeOn = isCompareModeOn;
                _actionHandler.EnableSessionForComparison(session.Value.Value, true);
            });
            _shotGroupViewModelsById.Values.ForEach(shotGroup =>
            {
                shotGroup.Value.IsCompareModeOn = isCompareModeOn;
                _actionHandler.EnableShotGroupForComparison(shotGroup.Value.Value, true);
            });

            if (_uiManager.CurrentViewGuid != SystemGuids.FlightViewString) return;
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(isCompareModeOn);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        /// <summary>
        /// Only turns groups comparable when the comparison result lists them; groups already
        /// comparable are left as they are, even when not listed.
        /// </summary>
        private void OnComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison args)
        {
            _shotGroupViewModelsById.Values.ForEach(shotGroup =>
            {
                if (!shotGroup.Value.IsComparable)
                    shotGroup.Value.IsComparable = args.ShotGroups.Contains(shotGroup.Value.Value);
            });
            UpdateShotGroupsForComparison();
        }

        /// <summary>
        /// Removes the group's shot view models, matched by the group's int Id, then the group's
        /// own entry by Guid, and asks for a rebuild.
        /// </summary>
        private void RemoveShotGroup(ShotGroup shotGroup)
        {
            var shotViewModels = GetShotViewModelsForShotGroup(shotGroup.Id);
            if (shotViewModels.Count > 0)
            {
                shotViewModels.ForEach(shot => { _shotViewModelsById.Remove(shot.Value.Guid); });
            }

            _shotGroupViewModelsById.Remove(shotGroup.Guid);

            UpdateShotGroupsForComparison();
        }

        /// <summary>
        /// Load path: fetches flight data only for shots without projectile positions, records the
        /// session, and marks its group and shot view models Historical. It then publishes each
        /// shot and recomputes the historical-only flag. Unload path: clears an active shot
        /// belonging to the session, drops it from the list and publishes its removal. A null
        /// session falls back to the active session.
        /// </summary>
        private void OnLoadedSessionsChange(PerformanceSession session, bool toBeAdded = true)
        {
            if (session == null)
            {
                session = GetActiveSession();
            }
            
            /* Keep track of sessions loaded into memory. */
            if (toBeAdded)
            {
                // only run the DPs on shots that don't have them
                session.ShotGroups
                    .SelectMany(shotGroup => shotGroup.Shots)
                    .Where(shot => shot.ProjectilePositions == null)
                    .ToList()
                    .ForEach(shot =>
                    {
                        // Each callback marks the original shot enabled; reassigning the lambda
                        // parameter afterwards has no effect outside it.
                        CoreServiceLocator.Instance.SDKDataSource.SetShotData(shot).Subscribe(initializedShot =>
                        {
                            shot.Enabled = true;
                            shot = initializedShot as PerformanceShot;
                        });
                    });
                
                _currentLoadedSessions.Add(session);

                var sessionVm = GetOrCreateSubjectForSessionModel(session).Value;
                sessionVm.SessionViewType = SessionViewType.Historical;
                
                foreach (var shotGroup in session.ShotGroups)
                {
                    GetOrCreateSubjectForShotGroupModel(shotGroup).Value.SessionViewType = sessionVm.SessionViewType;

                    //don't make the subject if the shots are empty
                    if (shotGroup.Shots.Count < 1) continue;
                    
                   foreach(var shot in shotGroup.Shots)
                   {
                       // Every shot gets a new Guid before lookup, so GetOrCreate always builds a
                       // new view model here and starts another shot data request for it.
                       shot.Guid = Guid.NewGuid();
                       var shotVm = GetOrCreateSubjectForShotModel(shot).Value;
                       shotVm.SessionViewType = sessionVm.SessionViewType;
                       _onShotLoadedFromHistorySubject.OnNext(shotVm);
                   }
                }

                // Example: loaded sessions 1 and 2 with session 2's view model active gives false;
                // with no loaded session active it stays true.
                var isHistoricalOnly = true;
                _sessionViewModelsById.ForEach(pair =>
                {
                    if (_currentLoadedSessions.FirstOrDefault(b => b.Id == pair.Value.Value.Value.Id && pair.Value.Value.IsActive) != null) isHistoricalOnly = false;
                });
                _onIsHistoricalSessionsOnlySubject.OnNext(isHistoricalOnly);
            }
            else
            {
                // toggle off any shots currently
                if (_currentLoadedSessions != null)
                {
                    // An unload with no session and no active session returns before any
                    // notification.
                    if (session == null) return;
                    
                    var loadedSession =
                        _currentLoadedSessions.FirstOrDefault(x => x.Id == session.Id);

                    if (loadedSession != null)
                    {
                        // If the active shot belongs to the unloading session, tiles are reset and
                        // SetActiveShot is called. Because that shot is flagged active, it is
                        // switched off unless its group is excluded by compare mode.
                        var activeShot = _shotViewModelsById.Values.FirstOrDefault(x => x.Value.IsActive)?.Value.Value;
                        if (activeShot != null)
                        {
                            if (activeShot.ShotGroup.Session.Id == loadedSession.Id)
                            {
                                _onResetTilesSubject?.OnNext();
                                SetActiveShot(activeShot);
                            }
                        }
                        // A successful unload returns here, so the loaded notification below is
                        // not sent for it.
                        _currentLoadedSessions.Remove(loadedSession);
                        _onSessionViewModelRemovedSubject.OnNext(GetOrCreateSubjectForSessionModel(session).Value);
                        UpdateShotGroupsForComparison();
                        return;
                    }
                }
            }

            // Reached after a load, and also when an unload names a session not in the loaded
            // list. In both cases the session view model is emitted on the loaded observable.
            UpdateShotGroupsForComparison();
            _onSessionsLoadedSubject.OnNext(GetOrCreateSubjectForSessionModel(session, false).Value);
        }

        /// <summary>
        /// Flags every session view model deleted and announces its removal, asking the action
        /// handler to clear the active shot group once per session.
        /// </summary>
        private void SetSessionsNotActive()
        {
            _sessionViewModelsById.Values.ToList().ForEach(
                x =>
                {
                    x.Value.IsDeleted = true;
                    _onSessionViewModelRemovedSubject.OnNext(x.Value);
                    _actionHandler.SetActiveShotGroup(null);
                });
        }

        /// <summary>
        /// Flags every shot group view model deleted and then clears the active group once through
        /// the action handler. SetShotsNotActive below does the same for shots.
        /// </summary>
        private void SetShotGroupsNotActive()
        {
            _shotGroupViewModelsById.Values.ToList().ForEach(
                x => { x.Value.IsDeleted = true; });
            _actionHandler.SetActiveShotGroup(null);
        }

        private void SetShotsNotActive()
        {
            _shotViewModelsById.Values.ToList().ForEach(
                x => { x.Value.IsDeleted = true; });
            _actionHandler.SetActiveShot(null);
        }

        /// <summary>
        /// Stores the parameter for view models created later and applies it at once to every
        /// existing shot group and shot view model.
        /// </summary>
        private void SetShotParameterToShotGroups(ShotParameter shotParameter)
        {
            _currentShotParameter = shotParameter;

            _shotGroupViewModelsById.Values.ForEach(shotGroup => { shotGroup.Value.ShotParameter = shotParameter; });

            _shotViewModelsById.Values.ForEach(shot => { shot.Value.ShotParameter = shotParameter; });
        }

        private List<ShotGroupViewModel> GetShotGroupViewModelsForSession(int sessionId)
        {
            // Filters shot group view models by the int Id of their session.
            return _shotGroupViewModelsById?.Values?.Where(x => x.Value.Value.Session.Id == sessionId).Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Matches shots by the Id of their shot group.
        /// </summary>
        private List<ShotViewModel> GetShotViewModelsForShotGroup(int shotGroupId)
        {
            // The shot group is matched by its int Id here, not by the Guid that keys the group
            // map.
            return _shotViewModelsById.Values.Where(x => x.Value.Value.ShotGroup.Id == shotGroupId).Select(x => x.Value)
                .ToList();
        }

        /// <summary>
        /// Sets the active flag on every session view model, true only where the model's Id
        /// matches. Duplicate Ids would leave more than one active.
        /// </summary>
        private void SetSessionAsActive(int sessionId)
        {
            _sessionViewModelsById.Values.ToList()
                .ForEach(x => x.Value.IsActive = x.Value.Value.Id == sessionId);
        }

        /// <summary>
        /// All flags are updated before the lookup, so an unknown Guid clears every group's active
        /// flag without publishing anything.
        /// </summary>
        private void SetShotGroupAsActive(Guid shotGroupId)
        {
            _shotGroupViewModelsById.Values.ToList()
                .ForEach(x => x.Value.IsActive = x.Value.Value.Guid == shotGroupId);

            if (!_shotGroupViewModelsById.TryGetValue(shotGroupId, out var result))
            {
                return;
            }

            _onActiveShotGroupSetSubject.OnNext(result.Value);
        }

        /// <summary>
        /// Marks only the matching shot view model active and publishes its subject. First needs
        /// some view model to be active after the update, which holds when the Guid keys a view
        /// model whose shot has that Guid. The target green is then shown for the shot.
        /// </summary>
        private void SetShotAsActive(Guid shotGuid)
        {
            _shotViewModelsById.Values.ToList()
                .ForEach(x => x.Value.IsActive = x.Value.Value != null && x.Value.Value.Guid == shotGuid);
                
            _onShotSetAsActiveSubject.OnNext(_shotViewModelsById.First(x => x.Value.Value.IsActive).Value);

            if (!_shotViewModelsById.TryGetValue(shotGuid, out var result))
            {
                return;
            }

            var shot = result.Value.Value;

            ToggleGreen(shot, true);
        }

        /// <summary>
        /// Always removes the current shot group green first. The target mode green is disabled
        /// when a shot is selected and re-enabled when not. A new green is created and target mode
        /// subscribers told only for a selected target-practice shot.
        /// </summary>
        private void ToggleGreen(PerformanceShot shot, bool isShotSelected)
        {
            _shotGroupGreenController.DestroyGreen();
            if (ServiceLocator.Instance.TargetModeManager != null)
            {
                if (isShotSelected)
                {
                    ServiceLocator.Instance.TargetModeManager.TargetModeGreenController.DisableGreen();
                }
                else
                {
                    ServiceLocator.Instance.TargetModeManager.TargetModeGreenController.EnableGreen();
                }
            }

            if (shot.UsesTargetPractice && isShotSelected)
            {
                // instantiate the target at the shot group target position and play the animation
                _shotGroupGreenController.InstantiateGreen(shot);

                _onSetShotAsActiveForTargetModeSubject?.OnNext(new TargetModeShotData()
                {
                    Shot = shot,
                    IsSelected = isShotSelected
                });
            }
            else
            {
                _shotGroupGreenController.DestroyGreen();
            }
        }

        /// <summary>
        /// Sends the target mode stop event and removes the shot group green. Only when a target
        /// mode manager with target data exists does it also disable that green and report the
        /// practice state as false.
        /// </summary>
        private void DisableTargetModeSystem()
        {
            EventManager.Instance.Invoke<OnTargetModeStop>();
            _shotGroupGreenController.DestroyGreen();
            if (ServiceLocator.Instance.TargetModeManager == null ||
                ServiceLocator.Instance.TargetModeManager.TargetData == null)
            {
                return;
            }

            ServiceLocator.Instance.TargetModeManager?.TargetModeGreenController.DisableGreen();
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().InvokeBool(false);
        }

        /// <summary>
        /// Keyed by session Id. With forceUpdate (the default) an existing view model gets the
        /// passed session as its model, while false only looks it up. A missing entry is created
        /// either way.
        /// </summary>
        private BehaviorSubject<SessionViewModel> GetOrCreateSubjectForSessionModel(PerformanceSession session,
            bool forceUpdate = true)
        {
            if (_sessionViewModelsById.TryGetValue(session.Id, out var result))
            {
                if (forceUpdate)
                {
                    result.Value.Value = session;
                }

                return result;
            }

            result = new BehaviorSubject<SessionViewModel>(new SessionViewModel(session));
            _sessionViewModelsById.Add(session.Id, result);
            return result;
        }

        /// <summary>
        /// New group view models take the current shot parameter and start expanded only when they
        /// hold shots. For example, Shots null gives a null comparison, which is false.
        /// </summary>
        private BehaviorSubject<ShotGroupViewModel> GetOrCreateSubjectForShotGroupModel(
            ShotGroup shotGroup, bool forceUpdate = true)
        {
            if (_shotGroupViewModelsById.TryGetValue(shotGroup.Guid, out var result))
            {
                if (forceUpdate)
                {
                    result.Value.Value = shotGroup;
                }

                return result;
            }

            var isExpanded = shotGroup.Shots?.Count > 0;
            result = new BehaviorSubject<ShotGroupViewModel>(new ShotGroupViewModel(shotGroup)
                {ShotParameter = _currentShotParameter, IsExpanded = isExpanded});
            _shotGroupViewModelsById.Add(shotGroup.Guid, result);
            return result;
        }

        /// <summary>
        /// An existing view model with forceUpdate gets the new shot and calls ShotEdited on its
        /// group. A new one triggers a shot data request, and when that completes it swaps in the
        /// returned shot, marks itself dirty and calls ShotAdded on the group.
        /// </summary>
        private BehaviorSubject<ShotViewModel> GetOrCreateSubjectForShotModel(PerformanceShot shot, bool forceUpdate = true)
        {
            if (_shotViewModelsById.TryGetValue(shot.Guid, out var result))
            {
                if (forceUpdate)
                {
                    result.Value.Value = shot;
                    GetOrCreateSubjectForShotGroupModel(shot.ShotGroup).Value.ShotEdited();
                }

                return result;
            }

            result = new BehaviorSubject<ShotViewModel>(new ShotViewModel(shot)
            {
                ShotParameter = _currentShotParameter
            });

            CoreServiceLocator.Instance.SDKDataSource.SetShotData(shot).Subscribe(initializedShot =>
            {
                shot = initializedShot as PerformanceShot;
                result.Value.Value = shot;
                result.Value.SetAsDirty();
                GetOrCreateSubjectForShotGroupModel(shot.ShotGroup).Value.ShotAdded();
            });

            this.LogInc("[" + Utils.GUIDExtensions.Short(shot.Guid).White() + "] New ShotViewModel created".Color(Color.magenta));
            _shotViewModelsById.Add(shot.Guid, result);
            return result;
        }

        /// <summary>
        /// Sends the view model's current IsEnabled value to the action handler, so the view model
        /// is expected to hold the desired state before this call.
        /// </summary>
        private void SetShotEnabled(PerformanceShot shot)
        {
            var isEnabled = GetOrCreateSubjectForShotModel(shot, false).Value.IsEnabled;
            _actionHandler.SetShotEnabled(shot, isEnabled);
        }

        /// <summary>
        /// Ignored while compare mode excludes the shot's group. An active shot is toggled off
        /// locally, cleared in the action handler and its green removed. Otherwise the action
        /// handler is asked to activate it, and the flag is set later by OnActiveNotification.
        /// </summary>
        private void SetActiveShot(PerformanceShot shot)
        {
            var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shot.ShotGroup, false).Value;

            if (shotGroupViewModel.IsCompareModeOn && !shotGroupViewModel.IsComparable)
            {
                return;
            }

            var shotViewModel = GetOrCreateSubjectForShotModel(shot, false).Value;
            if (shotViewModel.IsActive)
            {
                shotViewModel.IsActive = false;
                _actionHandler.SetActiveShot(null);
                ToggleGreen(shot, false);
                return;
            }

            _actionHandler.SetActiveShot(shot);
        }

        private void SetActiveShotGroup(ShotGroup shotGroup)
        {
            _actionHandler.SetActiveShotGroup(shotGroup);
        }

        /// <summary>
        /// A session's last shot group cannot be deleted. Otherwise a confirm panel is shown, and
        /// on confirm the group is taken out of comparison if it was in it, then deleted through
        /// the action handler.
        /// </summary>
        private void DeleteShotGroup(ShotGroup shotGroup)
        {
            //Cannot delete if there is only one shot group
            if (shotGroup.Session.ShotGroups.Count == 1)
            {
                return;
            }

            var onYesOrOKTrigger = new UnityAction(() =>
            {
                var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
                if (shotGroupViewModel.IsCompareModeOn && shotGroupViewModel.IsComparable)
                {
                    _actionHandler.EnableShotGroupForComparison(shotGroup, false);
                }

                _actionHandler.DeleteActiveShotGroup(shotGroup);
            });

            var text = LanguageProcessor.GetString(DeleteTheShotGroup);
            var subText = LanguageProcessor.GetString(RemoveMessage);
            var onYesOrOKTriggerTitle = LanguageProcessor.GetString(DeleteTitle);
            var onNoOrCancelTrigger = LanguageProcessor.GetString(CancelTitle);

            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>()
                .GetComponent<ConfirmPanelController>()
                .CreateConfirmPanel(text, subText, onYesOrOKTriggerTitle, onNoOrCancelTrigger, onYesOrOKTrigger);
        }

        /// <summary>
        /// Same guard and steps as DeleteShotGroup, but deletes immediately without the confirm
        /// panel.
        /// </summary>
        private void DeleteShotGroupWithoutNotification(ShotGroup shotGroup)
        {
            //Cannot delete if there is only one shot group
            if (shotGroup.Session.ShotGroups.Count == 1)
            {
                return;
            }

            var shotGroupViewModel = GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
            if (shotGroupViewModel.IsCompareModeOn && shotGroupViewModel.IsComparable)
            {
                _actionHandler.EnableShotGroupForComparison(shotGroup, false);
            }

            _actionHandler.DeleteActiveShotGroup(shotGroup);
        }

        private void DeleteShotAction(PerformanceShot shot)
        {
            _actionHandler.DeleteShot(shot);
        }

        /// <summary>
        /// Deleting a group's last shot becomes a shot group delete, which also refuses when that
        /// group is the session's last. Otherwise the panel text gets the shot number as its token.
        /// </summary>
        private void DeleteShot(PerformanceShot shot)
        {
            if (shot.ShotGroup.Shots.Count == 1)
            {
                DeleteShotGroup(shot.ShotGroup);
                return;
            }

            var onYesOrOKTrigger = new UnityAction(() => { DeleteShotAction(shot); });

            var text = LanguageProcessor.GetStringWithTokens("Permanently delete shot #{0}?".ToUpper(),
                new List<string>() {shot.ShotNumber.ToString()});
            var subText = LanguageProcessor.GetString($"This action is non reversible".ToUpper());
            var onYesOrOKTriggerTitle = LanguageProcessor.GetString(DeleteTitle);
            var onNoOrCancelTrigger = LanguageProcessor.GetString(CancelTitle);

            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>()
                .GetComponent<ConfirmPanelController>()
                .CreateConfirmPanel(text, subText, onYesOrOKTriggerTitle, onNoOrCancelTrigger, onYesOrOKTrigger);
        }

        /// <summary>
        /// Opens the club menu for one shot, with false and the shot passed, unlike OnChangeClub,
        /// which passes true and only the group.
        /// </summary>
        private void EditShot(PerformanceShot shot)
        {
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(ClubAndTagSettingType.Club, false, shot.ShotGroup, shot);
        }

        /// <summary>
        /// forceUpdate false means an existing view model is left untouched; only a missing one is
        /// created, which starts its own shot data request.
        /// </summary>
        private void UpdateShotData(PerformanceShot shot)
        {
            // attempt to update shot
            GetOrCreateSubjectForShotModel(shot, false);
        }

        /// <summary>
        /// Removes the global event handlers added in Injection; the Rx subscriptions live in the
        /// shared disposable collection instead.
        /// </summary>
        public override void Cleanup()
        {
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= OnUnitSystemChange;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= OnLanguageChange;
            EventManager.Instance.GetEvent<OnSelectViewEvent>().stringEvent -= ViewChangeHandler;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= OnEndSession;
            EventManager.Instance.GetEvent<OnDeleteSessionEvent>().intEvent -= OnSessionDeleted;
            EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent -= OnOpenSessionBrowser;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= OnShowMainMenu;

            base.Cleanup();
        }

        #region Interface Shot Controller Interactions

        /// <summary>
        /// Creates the view model if the shot has none yet, without reassigning an existing one's
        /// shot.
        /// </summary>
        ShotViewModel IShotControllerDataSource.GetShotViewModel(PerformanceShot shot)
        {
            return GetOrCreateSubjectForShotModel(shot, false).Value;
        }

        void IShotControllerActionHandler.SetShotEnabled(PerformanceShot shot)
        {
            SetShotEnabled(shot);
        }

        void IShotControllerActionHandler.SetActiveShot(PerformanceShot shot)
        {
            SetActiveShot(shot);
        }

        void IShotControllerActionHandler.UpdateShotData(PerformanceShot shot)
        {
            UpdateShotData(shot);
        }

        void IShotControllerActionHandler.DeleteShot(PerformanceShot shot)
        {
            DeleteShot(shot);
        }

        void IShotControllerActionHandler.EditShot(PerformanceShot shot)
        {
            EditShot(shot);
        }

        #endregion

        #region Interface ShotGroup Controller Interactions

        ShotGroupViewModel IShotGroupControllerDataSource.GetShotGroupViewModel(ShotGroup shotGroup)
        {
            return GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value;
        }

        SessionViewModel IShotGroupControllerDataSource.GetSessionViewModel(PerformanceSession session)
        {
            return GetOrCreateSubjectForSessionModel(session, false).Value;
        }

        void IShotGroupControllerActionHandler.SetActiveShotGroup(ShotGroup shotGroup)
        {
            SetActiveShotGroup(shotGroup);
        }

        void IShotGroupControllerActionHandler.DeleteShotGroup(ShotGroup shotGroup)
        {
            DeleteShotGroup(shotGroup);
        }

        void IShotGroupControllerActionHandler.DeleteShotGroupWithoutNotification(ShotGroup shotGroup)
        {
            DeleteShotGroupWithoutNotification(shotGroup);
        }

        /// <summary>
        /// Forwards the choice to the action handler and mirrors it on the view model; excluding a
        /// group also switches off the active flag of each of its shots.
        /// </summary>
        void IShotGroupControllerActionHandler.EnableShotGroupForComparison(ShotGroupViewModel shotGroupViewModel,
            bool isComparable)
        {
            _actionHandler.EnableShotGroupForComparison(shotGroupViewModel.Value, isComparable);

            shotGroupViewModel.IsComparable = isComparable;
            if (!isComparable)
            {
                shotGroupViewModel.Value.Shots.ForEach(
                    shot => { GetOrCreateSubjectForShotModel(shot, false).Value.IsActive = false; });
            }
        }

        /// <summary>
        /// Excluding a session also marks each of its shot groups not comparable and clears the
        /// active flag on each of its shots.
        /// </summary>
        public void EnableSessionComparison(SessionViewModel sessioniewModel, bool isComparable)
        {
            _actionHandler.EnableSessionForComparison(sessioniewModel.Value, isComparable);

            sessioniewModel.IsComparable = isComparable;
            if (!isComparable)
            {
                sessioniewModel.Value.ShotGroups.ForEach(
                    shotGroup => { GetOrCreateSubjectForShotGroupModel(shotGroup, false).Value.IsComparable = false; });
                sessioniewModel.Value.Shots.ForEach(
                    shots => { GetOrCreateSubjectForShotModel(shots, false).Value.IsActive = false; });
            }
        }

        #endregion

        #region Interface LeftMenu Interactions

        void ILeftMenuDAActionHandler.SetShotParameter(ShotParameter shotParameter)
        {
            SetShotParameterToShotGroups(shotParameter);
        }

        /// <summary>
        /// Action fired by LeftMenu to a shotGroup can change clubs
        /// </summary>
        public void OnChangeClub(ShotGroup shotGroup)
        {
            // Opens the shared clubs and tags menu on its club tab for the whole group; the tag
            // and normalization handlers below differ only in the tab.
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(ClubAndTagSettingType.Club, true, shotGroup);
        }

        /// <summary>
        /// Action fired by LeftMenu to a tag can change tags
        /// </summary>
        public void OnManageTags(ShotGroup shotGroup)
        {
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(ClubAndTagSettingType.Tag, true, shotGroup);
        }

        /// <summary>
        /// Action fired by LeftMenu so a shotGroup can change normalization
        /// </summary>
        public void OnChangeNormalization(ShotGroup shotGroup)
        {
            EventManager.Instance.GetEvent<OnOpenClubsAndTagsSettings>()
                .InvokeOpenClubAndTagMenu(ClubAndTagSettingType.Normalization, true, shotGroup);
        }

        IObservable<SessionViewModel> ILeftMenuDASessionDataSource.OnSessionViewModelObservable =>
            _onSessionsLoadedSubject.AsObservable();

        IObservable<SessionViewModel> ILeftMenuDASessionDataSource.OnSessionViewModelRemovedObservable =>
            _onSessionViewModelRemovedSubject.AsObservable();

        IObservable<ShotGroupViewModel> ILeftMenuDASessionDataSource.OnActiveShotGroupSetObservable =>
            _onActiveShotGroupSetSubject.AsObservable();

        IObservable<PerformanceSession> ILeftMenuDASessionDataSource.OnActiveSessionSetObservable =>
            _onActiveSessionSetSubject.AsObservable();

        /// <summary>
        /// Removes the green when there is no active shot, when target mode is hidden, or when the
        /// shot is not target practice. Otherwise it re-runs SetShotAsActive to rebuild the green
        /// for the active shot.
        /// </summary>
        void ILeftMenuActionHandler.GetAndSetActiveShotInternal(bool isShowingTargetMode)
        {
            var activeShot = _shotViewModelsById.Values.FirstOrDefault(x => x.Value.IsActive)?.Value;
            if (activeShot == null)
            {
                _shotGroupGreenController.DestroyGreen();
            }
            else
            {
                if (!isShowingTargetMode || !activeShot.IsActive || !activeShot.Value.UsesTargetPractice)
                {
                    _shotGroupGreenController.DestroyGreen();
                    return;
                }
                if (activeShot.Value.UsesTargetPractice)
                {
                    SetShotAsActive(activeShot.Value.Guid);
                }
            }
        }

        /// <summary>
        /// False without an active shot that has a group. Otherwise true whenever the workflow is
        /// in the HistorySession state, or when the group is normalized and the normalization
        /// toggle is on.
        /// </summary>
        public bool IsNormalizationModeOn
        {
            get
            {
                var activeShot = GetActiveShot();
                if (activeShot == null || activeShot.Value == null || activeShot.Value.ShotGroup == null)
                    return false;
                return ServiceLocator.Instance.AppWorkflowManager.CheckState<HistorySession>() 
                       || activeShot!=null && activeShot.Value != null && 
                       activeShot.Value.ShotGroup.IsGroupNormalized() && _isNormalizationModeOn;
            }
        }


        public IObservable<bool> OnNormalizationModeToggleObservable =>
            _onNormalizationModeToggleSubject.AsObservable();

        #endregion


        #region TargetModeShotDataSource

        public IObservable<TargetModeShotData> OnSetShotAsActiveForTargetModeObservable =>
            _onSetShotAsActiveForTargetModeSubject.AsObservable();

        #endregion

        #region IGenericDataSource

        bool IGenericSessionDataSource.IsCompareModeOn => _isCompareModeOn;

        /// <summary>
        /// First filters loaded groups by target mode, ball and ball group ids, club name and tags
        /// in the same order. A match must then also belong to the active session and share the
        /// target radius and position. When nothing matches, it reports false and hands the input
        /// group back.
        /// </summary>
        bool IGenericSessionDataSource.TryGetDuplicateShotGroup(ShotGroup shotGroup, out ShotGroup shotGroupOut)
        {
            bool isTargetModeEnabled = shotGroup.IsTargetMode;
            int currentBallId = shotGroup.CurrentBallId;
            int normalizationBallId = shotGroup.NormalizeToBallId;
            int currentBallGroupId = shotGroup.CurrentBallGroupId.Value;
            int normalizationBallGroupId = shotGroup.NormalizeToBallGroupId.Value;
            string clubType = shotGroup.ClubName;
            var shotGroupsLoaded = _shotGroupViewModelsById.Values.Where(x =>
                x.Value.Value.IsTargetMode == isTargetModeEnabled
                && x.Value.Value.CurrentBallId == currentBallId
                && x.Value.Value.NormalizeToBallId == normalizationBallId
                && x.Value.Value.CurrentBallGroupId == currentBallGroupId
                && x.Value.Value.NormalizeToBallGroupId == normalizationBallGroupId
                && x.Value.Value.ClubName == clubType
                && x.Value.Value.Tags.SequenceEqual(shotGroup.Tags)).Select(x => x.Value.Value).ToList();

            PerformanceSession activeSession = GetActiveSession();

            foreach (ShotGroup activeShotGroup in shotGroupsLoaded)
            {
                if (
                    activeSession != null &&
                    activeShotGroup.Session != null &&
                    activeSession == activeShotGroup.Session &&
                    activeShotGroup.TargetModeRadius == shotGroup.TargetModeRadius &&
                    activeShotGroup.TargetPosition == shotGroup.TargetPosition)
                {
                    shotGroupOut = activeShotGroup;
                    return true;
                }
            }

            shotGroupOut = shotGroup;
            return false;
        }

        /// <summary>
        /// Matches a configuration against loaded groups by target mode, min and max distance,
        /// radius, club name and ordered tags. The out value is the first such group even when the
        /// result is false; true needs a match in the active session with the same radius and
        /// position.
        /// </summary>
        public bool TryGetDuplicateShotGroup(ShotGroupConfiguration.Configuration shotGroup, out ShotGroup shotGroupFound)
        {
            bool isTargetModeEnabled = shotGroup.IsTargetMode;
            string clubType = shotGroup.ClubName;

            List<ShotGroup> shotGroupsLoaded = _shotGroupViewModelsById.Values.Where(x =>
                x.Value.Value.IsTargetMode == isTargetModeEnabled
                && x.Value.Value.TargetMinDistance == shotGroup.TargetMinDistance
                && x.Value.Value.TargetMaxDistance == shotGroup.TargetMaxDistance
                && x.Value.Value.TargetModeRadius == shotGroup.TargetModeRadius
                && x.Value.Value.ClubName == clubType
                && x.Value.Value.Tags.SequenceEqual(shotGroup.Tags)).Select(x => x.Value.Value).ToList();

            shotGroupFound = shotGroupsLoaded.FirstOrDefault();

            PerformanceSession activeSession = GetActiveSession();

            foreach (ShotGroup activeShotGroup in shotGroupsLoaded)
            {
                if (
                    activeSession != null &&
                    activeShotGroup.Session != null &&
                    activeSession == activeShotGroup.Session &&
                    activeShotGroup.TargetModeRadius == shotGroup.TargetModeRadius &&
                    activeShotGroup.TargetPosition == shotGroup.TargetPosition)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the model of the shot group last published as active, or null when none has
        /// been.
        /// </summary>
        public ShotGroup GetActiveShotGroup()
        {
            if (_onActiveShotGroupSetSubject?.Value?.Value != null)
            {
                return _onActiveShotGroupSetSubject.Value.Value;
            }
            else return null;
        }

        ShotGroupDataModel.ShotGroupsForComparison IGenericSessionDataSource.GetShotGroupsForComparison()
        {
            return _onShotGroupsForComparisonSubject.Value;
        }

        /// <summary>
        /// True when any session view model, in any state, reports shots.
        /// </summary>
        bool IGenericSessionDataSource.AreThereAnyShots =>
            _sessionViewModelsById.Values.Any(session => session.Value.HasShots);

        /// <summary>
        /// Skips null subjects or view models and returns the first shot view model flagged active,
        /// or null.
        /// </summary>
        public ShotViewModel GetActiveShot()
        {
            if (_shotViewModelsById == null || _shotViewModelsById.Values == null) return null;
            return _shotViewModelsById.Values.FirstOrDefault(subject =>
            {
                return subject != null && subject.Value != null ? subject.Value.IsActive : false;
            })?.Value;
        }

        /// <summary>
        /// Matches by shot reference rather than Guid, so a different instance of the same shot is
        /// not found.
        /// </summary>
        ShotViewModel IGenericSessionDataSource.GetShotViewModelByShot(PerformanceShot shot)
        {
            return _shotViewModelsById.Values.FirstOrDefault(subject => subject.Value.Value == shot)?.Value;
        }

        ShotViewModel IGenericSessionDataSource.GetShotViewModelForShotGuid(Guid shotGuid)
        {
            return _shotViewModelsById.TryGetValue(shotGuid, out var shotViewModel) ? shotViewModel.Value : null;
        }

        public IObservable<ShotViewModel> OnShotLoadedFromHistoryObservable =>
            _onShotLoadedFromHistorySubject.AsObservable();

        /// <summary>
        /// Select maps each entry to its IsEnabled flag, so Count returns the number of shot view
        /// models whatever that flag is.
        /// </summary>
        int IGenericSessionDataSource.GetShotCount()
        {
            return _shotViewModelsById.Values.Select(model => model.Value.IsEnabled).Count();
        }

        public ShotGroupDataModel.ShotGroupsForComparison ShotGroupsForComparison =>
            _onShotGroupsForComparisonSubject.Value;

        public IObservable<Unit> OnSetActiveShotAsNullObservable => _onSetActiveShotAsNullSubject.AsObservable();

        public IObservable<Unit> OnResetTilesObservable => _onResetTilesSubject.AsObservable();
        
        /// <summary>
        /// True only when an active shot group exists and reports itself normalized; the
        /// normalization toggle is not consulted.
        /// </summary>
        bool IGenericSessionDataSource.IsNormalizationEnabledForActiveShotGroup()
        {
            ShotGroup activeShotGroup = GetActiveShotGroup();

            return activeShotGroup != null && activeShotGroup.IsGroupNormalized();
        }

        #endregion

        /// <summary>
        /// Membership is by session Id among loaded sessions, so a different instance with the same
        /// Id counts as selected.
        /// </summary>
        bool ISessionButtonDataSource.IsSessionSelected(PerformanceSession session)
        {
            return _currentLoadedSessions.Where(s => s.Id == session.Id).ToList().Count > 0;
        }

        bool ISessionButtonDataSource.IsSessionSelectedById(int id)
        {
            return _currentLoadedSessions.Where(s => s.Id == id).ToList().Count > 0;
        }


        IObservable<ContextMenuClickModel> IShotGroupMobileContextActionHandler.OnMobileContextShownObservable =>
            _onMobileContextShownSubject.AsObservable();

        /// <summary>
        /// Republishes the clicked context model to subscribers of the mobile context observable.
        /// </summary>
        void IShotGroupMobileContextActionHandler.SetCurrentMobileContextModel(ContextMenuClickModel model)
        {
            _onMobileContextShownSubject.OnNext(model);
        }

        IObservable<bool> ILeftMenuSessionDADataSource.OnIsHistoricalSessionsOnlyObservable =>
            _onIsHistoricalSessionsOnlySubject.AsObservable();

        /// <summary>
        /// Reports the latest compare toggle value.
        /// </summary>
        bool IIsometricViewCameraItemDataSource.CompareModeEnabled => _onCompareModeToggleSubject.Value;

        /// <summary>
        /// Turns compare mode on, then sets every group to the opposite of includeMode before
        /// giving the listed groups includeMode. For example, with includeMode true only listed
        /// groups stay comparable; with false, every group except the listed ones does. The active
        /// group is cleared and a rebuild requested.
        /// </summary>
        void ISfeActionHandler.SetSfeCompareMode(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison, bool includeMode)
        {
            OnComparisonToggle(true);
            _shotGroupViewModelsById.Values.ForEach(shotGroup =>
            {
                shotGroup.Value.IsComparable = !includeMode;
                shotGroup.Value.IsActive = !includeMode;
                _actionHandler.EnableShotGroupForComparison(shotGroup.Value.Value, !includeMode);
                
                if (shotGroupsForComparison.ShotGroups.Contains(shotGroup.Value.Value))
                {
                    shotGroup.Value.IsComparable = includeMode;
                    _actionHandler.EnableShotGroupForComparison(shotGroup.Value.Value, includeMode);
                }
                
            });
            
            _actionHandler.SetActiveShotGroup(null);
            UpdateShotGroupsForComparison();
                
            if (_uiManager.CurrentViewGuid != SystemGuids.FlightViewString) return;
            EventManager.Instance.InvokeBool<OnFlightConfigChangedEvent>(true);
            EventManager.Instance.Invoke<OnFlightConfigChangedEvent>();
        }

        /// <summary>
        /// Routes the recommended-club compare request through the same toggle used everywhere
        /// else.
        /// </summary>
        void IRecommendedClubStateActionHandler.SetCompareModeForRecommendedClubs(bool value)
        {
            OnComparisonToggle(value);
        }
    }
}
