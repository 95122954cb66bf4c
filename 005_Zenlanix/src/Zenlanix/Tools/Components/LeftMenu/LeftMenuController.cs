/*
 * Drives a slide-in left menu built on UI Toolkit. It shows a player header, handedness, club,
 * ball-normalize and average buttons, and splits a shot tree between active and historical session
 * lists with a draggable bar. Button clicks and menu events go to the
 * ILeftMenuControllerActionHandler given in Setup, and the owner pushes state back through public
 * methods such as SetHandedness, SetHeaderInformation, CheckAndCreateSession and RemoveSession.
 * Device, display-index and color-theme events arrive through subscriptions made in Inject, Awake
 * and Start, and the Start ones are removed in OnDestroy. Session views are tracked by session Id,
 * so a session can be removed alone or all sessions can be cleared together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using DG.Tweening;
using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Global;
using Zenlanix.SDK;
using Zenlanix.SDK.SDKDataModel;
using Zenlanix.Repositories;
using Zenlanix.Tools.Components.LeftMenu.Tags;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UI.Base.Factory;
using MonitorSelection;
using QuickEye.UIToolkit;
using Tools.Screens;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UIElements;
using Utils;
using Zenject;
using static PRIBEVIO.HitZoneData;
using Zenlanix.Components.LeftMenu.ShotGroups;
using Zenlanix.Components.LeftMenu.ShotGroups.Models;
using DeviceType = Zenlanix.SDK.SDKDataModel.DeviceType;

namespace Zenlanix.Tools.Components.LeftMenu
{
    public partial class LeftMenuController : PrefabControllerBase
    {
        [Q("Container")] protected VisualElement _container;
        [Q("NameLabel")] protected AspectRatioPanel _nameLabel;
        [Q("DateLabel")] protected AspectRatioPanel _dateLabel;
        [Q("OpenButton")] protected VisualElement _openButton;
        [Q("CloseButton")] protected VisualElement _closeButton;
        [Q("LeftHandedButtonContainer")] protected AspectRatioPanel _leftHandedButton;
        [Q("RightHandedButtonContainer")] protected AspectRatioPanel _rightHandedButton;
        [Q("ClubButtonContainer")] protected AspectRatioPanel _clubButton;
        [Q("BallButtonContainer")] protected AspectRatioPanel _ballButton;
        [Q("BallIcon")] protected VisualElement _ballButtonIcon;
        [Q("BallIconNormalized")] protected VisualElement _ballButtonIconNormalized;
        [Q("AvgButtonContainer")] protected AspectRatioPanel _avgButton;
        [Q("Logo")] protected VisualElement _logo;
        [Q("LogoImage")] protected VisualElement _logoImage;
        [Q("AvgButtonContainerLG")] private AspectRatioPanel _avgButtonContainerLG;
        [Q("ShotTree")] protected VisualElement _shotTree;
        [Q("ActiveContainer")] protected VisualElement _activeContainer;
        [Q("DragBarContainer")] protected VisualElement _dragBarContainer;
        [Q("ActiveScrollView")] protected ScrollView _activeScrollViewContainer;
        [Q("HistoricalScrollView")] protected ScrollView _historicalScrollViewContainer;
        [Q("DragBarButton")] private VisualElement _dragBarButton;
        [Q("HistoricalContainer")] protected VisualElement _historicalContainer;
        [Q("ContextMenu")] protected AspectRatioPanel _contextMenu;
        [Q("TagsMenu")] protected VisualElement _tagsMenu;
        [Q("TagsMenuContainer")] protected VisualElement _tagsMenuContainer;
        [Q("ContextMenuBlocker")] protected VisualElement _contextMenuBlocker;
        [Q("HistoricalSpacer")] private AspectRatioPanel _historicalOnlySpacer;

        /// <summary>
        /// _openPosition and _closedPosition are the target positions of the container tween.
        /// _closedPosition.x is overwritten with the negative container width once layout is known,
        /// so the inspector value for x only matters before that.
        /// </summary>
        [SerializeField] private Vector2 _openPosition = Vector2.zero;
        [SerializeField] private Vector2 _closedPosition = Vector2.zero;
        [SerializeField] private Ease _ease = Ease.Linear;
        [SerializeField] private float _duration = 0.5f;
        /// <summary>
        /// _containerTween is passed by ref into each move, so successive Show and Hide calls share
        /// one tween handle.
        /// </summary>
        private Tweener _containerTween;
        /// <summary>
        /// _scrollSensitivity scales the wheel delta in HandleScrollWheel and is also assigned as
        /// verticalPageSize of both scroll views.
        /// </summary>
        [SerializeField] private float _scrollSensitivity = 0.5f;

        private ILeftMenuControllerActionHandler _actionHandler;
        private ILeftMenuControllerDataSource _dataSource;
        private ILeftMenuSessionDADataSource _sessionDataSource;
        private PrefabLoaderFactory _prefabLoaderFactory;
        private SessionControllerFactory _sessionControllerFactory;
        private TagsMenuControllerFactory _tagsMenuControllerFactory;
        private InputCoordinator _inputCoordinator;
        /// <summary>
        /// _isResizing is true only between a pointer-down on the drag bar and the next left mouse
        /// up. _wasResize stays true after the first drag until OnClearViews, which makes
        /// CalculateDragBarPosition keep the user's split instead of the default.
        /// </summary>
        private bool _isResizing;
        private bool _wasResize;
        /// <summary>
        /// _activeSession and _historicalSession record whether each list has received a session.
        /// The drag bar is shown only when both are true.
        /// </summary>
        private bool _activeSession;
        private bool _historicalSession;
        private bool _isHistoricalOnly;
        private bool _currentPlayerIsRightHanded;
        private ContextMenuPCController _contextMenuController;
        private TagsMenuController _tagsMenuController;
        private string _currentPlayerName;
        private string _currentDate;
        private ShotGroup _cachedShotGroup;
        /// <summary>
        /// These are the heights last set by a drag. CalculateDragBarPosition reuses them only
        /// while _wasResize holds and both lists are populated.
        /// </summary>
        private float _currentActiveHeight;
        private float _currentHistoricalHeight;
        /// <summary>
        /// _defaultActiveHeight is the inline style height read at initialization. It is restored
        /// when the last historical session is removed.
        /// </summary>
        private float _defaultActiveHeight;
        /// <summary>
        /// Holds every created session controller, keyed by session Id. _controllersByElement holds
        /// only the non-historical ones, keyed by their view element.
        /// </summary>
        private Dictionary<int, SessionController> _sessionViewModelsById = new Dictionary<int, SessionController>();
        private Dictionary<VisualElement, SessionController> _controllersByElement = new Dictionary<VisualElement, SessionController>();
        private LanguageDataModel _languageDataModel;
        private DataSystemFacade _dataSystemFacade;

        private const float HandednessOpacity = 0.2f;
        private const float MinDragPercentage = 0.1f;
        private const float MaxDragPercentage = 0.9f;
        /// <summary>
        /// HISTORICAL_TITLE replaces the player name in the header while the menu is in
        /// historical-only mode. It is not passed through LanguageProcessor.
        /// </summary>
        private const string HISTORICAL_TITLE = "Historical Session";
        private const string LeftMenuSelectedClass = "left-menu-buttons-background-selected";

        /// <summary>
        /// Reads the resolved layout width, so the value is only meaningful after the container has
        /// been laid out.
        /// </summary>
        public float MenuWidth => _container.resolvedStyle.width;
        public bool IsShowing { get; private set; }

        /// <summary>
        /// Each access builds a new stream. It emits once per frame in which any key goes down,
        /// with true when Escape is held in that frame.
        /// </summary>
        private IObservable<bool> _onEscKeyPressObservable => this.UpdateAsObservable()
            .Where(_ => Input.anyKeyDown)
            .Select(_ => Input.GetKey(KeyCode.Escape));

        /// <summary>
        /// Stores the injected services and asks the injection coordinator for a
        /// MultiMonitorComponent, whose display changes are then observed in Injection.
        /// </summary>
        [Inject]
        private void Inject(ILeftMenuSessionDADataSource sessionDaDataSource, PrefabLoaderFactory prefabLoaderFactory,
            SessionControllerFactory sessionControllerFactory, TagsMenuControllerFactory tagsMenuControllerFactory, LanguageDataModel languageDataModel,
            InputCoordinator inputCoordinator, InjectionCoordinator injectionCoordinator, DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
            _sessionDataSource = sessionDaDataSource;
            _prefabLoaderFactory = prefabLoaderFactory;
            _sessionControllerFactory = sessionControllerFactory;
            _tagsMenuControllerFactory = tagsMenuControllerFactory;
            _languageDataModel = languageDataModel;
            _inputCoordinator = inputCoordinator;
            injectionCoordinator.Inject<MultiMonitorComponent>(Injection);
        }

        private void Injection(MultiMonitorComponent component)
        {
            // ObserveOnMainThread moves display changes onto Unity's main thread before they touch
            // panel settings. The subscription lives as long as this component.
            component.OnDisplayIndexChangeObservable.ObserveOnMainThread().Subscribe(OnDisplayIndexChange).AddTo(this);
        }

        private void OnDisplayIndexChange(Vector2Int values)
        {
            // An x of -1 is ignored, so the panel keeps its current display. Any other x, for
            // example 1, becomes the panel's target display, and the root is marked for repaint.
            if (values.x == -1)
            {
                return;
            }

            _uiDocument.panelSettings.targetDisplay = values.x;
            _uiDocument.rootVisualElement.MarkDirtyRepaint();
        }

        protected override void Awake()
        {
            base.Awake();

            // Seeds the header date with today's date until SetHeaderInformation provides one.
            _currentDate = DateTimeHelper.FormatDateTime(DateTime.Now, DateTimeHelper.DATE_FORMAT_MONTH_DAY_YEAR);

            // These method groups capture the current _actionHandler instance when the
            // subscriptions are made, so Setup must have run before Awake. The handedness lambdas
            // below instead read the field on each click.
            _openButton.OnClickAsObservable().Subscribe(_actionHandler.OnOpenSelected).AddTo(this);
            _closeButton.OnClickAsObservable().Subscribe(_actionHandler.OnCloseSelected).AddTo(this);
            _leftHandedButton.OnClickAsObservable()
                .Subscribe(() => _actionHandler.OnHandednessFromAppSelected(PRIBEVIO.StatusData.ShotDirection.LeftHanded)).AddTo(this);
            _rightHandedButton.OnClickAsObservable()
                .Subscribe(() => _actionHandler.OnHandednessFromAppSelected(PRIBEVIO.StatusData.ShotDirection.RightHanded)).AddTo(this);
            _clubButton.OnClickAsObservable().Subscribe(_actionHandler.OnClubSelected).AddTo(this);
            _ballButton.OnClickAsObservable().Subscribe(_actionHandler.OnBallSelected).AddTo(this);
            _avgButton.OnClickAsObservable().Subscribe(_actionHandler.OnAvgSelected).AddTo(this);
            _avgButtonContainerLG.OnClickAsObservable().Subscribe(_actionHandler.OnAvgSelected).AddTo(this);
            // Dragging is split across events: a pointer-down on the bar starts it, while moves
            // and the left mouse up come from the input coordinator.
            _dragBarButton.OnPointerDownAsObservable().Subscribe(OnStartDragBar).AddTo(this);
            _inputCoordinator.OnMouseMoveObservable.Subscribe(OnPointerMove).AddTo(this);
            _inputCoordinator.OnLeftMouseUpObservable.Subscribe(OnPointerUp).AddTo(this);
            // This plain event subscription is removed in OnDestroy, unlike the observable ones,
            // which are tied to this component with AddTo.
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += OnClearViews;
            _activeScrollViewContainer.OnWheelAsObservable().Subscribe(OnScrollWheelActive).AddTo(this);
            _historicalScrollViewContainer.OnWheelAsObservable().Subscribe(OnScrollWheelHistorical).AddTo(this);

            // The blocker stays hidden until a context or tags menu opens. Clicking it reports
            // ContextMenuChoices.None to the handler.
            _contextMenuBlocker.SetDisplay(false);
            _contextMenuBlocker.OnClickAsObservable().Subscribe(OnCancelContextMenu).AddTo(this);
            _contextMenuController = new ContextMenuPCController(_contextMenu);
            _contextMenuController.OnCloseSelectedObservable.Subscribe(choice => _actionHandler.OnContextMenuClosed(choice));

            _tagsMenuController = _tagsMenuControllerFactory.Create(_tagsMenu, _tagsMenuContainer);
            _tagsMenu.SetDisplay(false);

            _historicalContainer.SetDisplay(false);

            // Escape cancels an open context menu by reporting a None choice, the same path as
            // clicking the blocker.
            _onEscKeyPressObservable.Subscribe(esc =>
            {
                if (!esc)
                {
                    return;
                }

                OnCancelContextMenu();
            });

            // The menu starts in the normal, not historical-only, layout and fully transparent.
            // ShowWhenViewIsDrivingRange makes it visible later.
            SwitchButtonsForViewType(false);
            _uiDocument.rootVisualElement.SetOpacity(0);

            // Work that needs resolved layout waits until the container is initialized. The closed
            // position is set to minus the container width (for example -320 for a 320-wide
            // panel), so the hidden menu sits fully off the left edge, and then the menu is hidden
            // instantly.
            _container.OnInitialized().Subscribe(x =>
            {
                _closedPosition.x = -_container.localBound.width;
                _clubButton.Text = LanguageProcessor.GetString("CLUB");
                _ballButton.Text = LanguageProcessor.GetString("NORMALIZE");
                _avgButton.Text = LanguageProcessor.GetString("AVG.");
                _avgButtonContainerLG.Text = LanguageProcessor.GetString("AVG.");
                // From here on, the data source decides whether the header shows the player name
                // or the historical title, and which buttons are visible.
                _sessionDataSource.OnIsHistoricalSessionsOnlyObservable.Subscribe(SwitchButtonsForViewType)
                    .AddTo(this);
                _languageDataModel.NotifyLanguageChange += OnLanguageChange;
                _historicalScrollViewContainer.verticalPageSize = _scrollSensitivity;
                _activeScrollViewContainer.verticalPageSize = _scrollSensitivity;
                // This is captured before any session is added, so it reflects the style height
                // defined for the layout.
                _defaultActiveHeight = _activeContainer.style.height.value.value;
                Hide(true);
            });
        }

        /// <summary>
        /// Subscribes to theme and device events. Each of these subscriptions is undone in
        /// OnDestroy.
        /// </summary>
        private void Start()
        {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColorMode;
            CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected += HandleOnDeviceConnected;
            CoreServiceLocator.Instance.DeviceEvents.OnHitZoneDataRecieved += HandleOnHitZoneDataReceived;
            CoreServiceLocator.Instance.DeviceEvents.OnStatusDataRecieved += HandleOnStatusDataRecieved;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= OnClearViews;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColorMode;
            CoreServiceLocator.Instance.DeviceEvents.OnDeviceConnected -= HandleOnDeviceConnected;
            CoreServiceLocator.Instance.DeviceEvents.OnHitZoneDataRecieved -= HandleOnHitZoneDataReceived;
            CoreServiceLocator.Instance.DeviceEvents.OnStatusDataRecieved -= HandleOnStatusDataRecieved;
        }

        /// <summary>
        /// Caches the shot group so that a later theme change can reapply its normalized styling. A
        /// null view model leaves the cache unchanged.
        /// </summary>
        public void SetActiveShotGroup(global::ShotTree.ShotGroupViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            _cachedShotGroup = viewModel.Value;
            SetColorMode();
        }

        /// <summary>
        /// Runs on a theme change and when the active shot group changes. Without a cached group it
        /// does nothing.
        /// </summary>
        private void SetColorMode()
        {
            if (_cachedShotGroup == null)
            {
                return;
            }

            bool isActiveShotGroupNormalized = _cachedShotGroup.IsGroupNormalized();
            string normalizeZaldabexElementClass = "normalized-on";
            this.LogInc($"isActiveShotGroupNormalized: {isActiveShotGroupNormalized}", LogColors.BLACK);
            
            // The class is removed first so repeated calls don't leave it applied to a group that
            // is not normalized. It is then added back only for a normalized group, and exactly
            // one of the two ball icons is displayed.
            _ballButton.RemoveFromClassList(normalizeZaldabexElementClass);
            if (isActiveShotGroupNormalized)
            {
                _ballButton.AddToClassList(normalizeZaldabexElementClass);
            }
            
            _ballButtonIcon.SetDisplay(!isActiveShotGroupNormalized);
            _ballButtonIconNormalized.SetDisplay(isActiveShotGroupNormalized);
        }

        /// <summary>
        /// Cardinal and IOS device types get disabled handedness buttons; every other type enables
        /// them.
        /// </summary>
        private void HandleOnDeviceConnected(PRIBEVIODeviceInfo deviceInfo)
        {
            DeviceType deviceType = deviceInfo.PRIBEVIODeviceType;
            if (deviceType == DeviceType.Cardinal || deviceType == DeviceType.IOS)
            {
                _leftHandedButton.SetEnabled(false);
                _rightHandedButton.SetEnabled(false);
            }
            else
            {
                _leftHandedButton.SetEnabled(true);
                _rightHandedButton.SetEnabled(true);
            }

            // The handedness is copied before queuing, so the value reapplied is the one the
            // player had before the device connected, even if later events change the field.
            bool handednessBeforeConnection = _currentPlayerIsRightHanded;
            // Queuing through the main-thread dispatcher means StartCoroutine is called from
            // Unity's main thread.
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                StartCoroutine(SetHandednessOnDeviceConnection(handednessBeforeConnection));
            });
        }

        private IEnumerator SetHandednessOnDeviceConnection(bool isRightHandedBeforeDeviceConnection)
        {
            yield return null; //Wait a frame because at the moment of the connection the data source doesn't have yet the device handedness
            _actionHandler.OnHandednessFromAppSelected(isRightHandedBeforeDeviceConnection
                ? PRIBEVIO.StatusData.ShotDirection.RightHanded
                : PRIBEVIO.StatusData.ShotDirection.LeftHanded);
        }

        /// <summary>
        /// Sets the handler used by every button and menu event and starts listening for the logo
        /// sprite. See the ordering note in Awake.
        /// </summary>
        public void Setup(ILeftMenuControllerActionHandler actionHandler, ILeftMenuControllerDataSource dataSource)
        {
            _actionHandler = actionHandler;
            _dataSource = dataSource;
            _dataSource.OnLogoToUseObservable.Subscribe(OnLogoToUse).AddTo(this);
        }

        /// <summary>
        /// The blocker is shown together with the menu, so a click outside the menu goes to
        /// OnCancelContextMenu.
        /// </summary>
        public void ShowContextMenu(ContextMenuClickModel model)
        {
            _contextMenuBlocker.SetDisplay(true);
            _contextMenuController.SetPositionAndShow(model);
        }

        public void HideContextMenu()
        {
            _contextMenuBlocker.SetDisplay(false);
            _contextMenuController.Hide();
        }

        public void ShowContextMenuBlocker()
        {
            _contextMenuBlocker.SetDisplay(true);
        }

        public void HideContextMenuBlocker()
        {
            _contextMenuBlocker.SetDisplay(false);
        }

        /// <summary>
        /// Positions the tags menu at the pointer position of the triggering event and fills it
        /// with the given tags. HideTagsMenu reverses all three steps.
        /// </summary>
        public void ShowTagsMenu(TagMenuShowModel model)
        {
            ShowContextMenuBlocker();
            _tagsMenu.SetDisplay(true);
            _tagsMenuController.SetPositionAndShow(model.Evt.position, model.TagsList);
        }

        /// <summary>
        /// Any direction other than RightHanded is treated as left-handed. Opacity is updated
        /// first, and then the selected style class is moved to the chosen button.
        /// </summary>
        public void SetHandedness(PRIBEVIO.StatusData.ShotDirection shotDirection)
        {
            UpdateHandedButtonsStatus(shotDirection);
            if (shotDirection == PRIBEVIO.StatusData.ShotDirection.RightHanded)
            {
                _currentPlayerIsRightHanded = true;
                _rightHandedButton.AddToClassList(LeftMenuSelectedClass);
                _leftHandedButton.RemoveFromClassList(LeftMenuSelectedClass);
            }
            else
            {
                _currentPlayerIsRightHanded = false;
                _rightHandedButton.RemoveFromClassList(LeftMenuSelectedClass);
                _leftHandedButton.AddToClassList(LeftMenuSelectedClass);
            }
        }

        public void HideTagsMenu()
        {
            HideContextMenuBlocker();
            _tagsMenu.SetDisplay(false);
            _tagsMenuController.Hide();
        }

        /// <summary>
        /// Only the opacity changes here; the layout, slide position and subscriptions are left as
        /// they are.
        /// </summary>
        public void ShowWhenViewIsDrivingRange()
        {
            _uiDocument.rootVisualElement.SetOpacity(1);
        }

        public void HideWhenViewIsNotDrivingRange()
        {
            _uiDocument.rootVisualElement.SetOpacity(0);
        }

        /// <summary>
        /// IsShowing is set before the move starts, so while the tween runs it reports the target
        /// state.
        /// </summary>
        public void Show()
        {
            IsShowing = true;
            _container.MoveToAndSetInteractivity(_openPosition, true, ref _containerTween, _duration, _ease);
        }

        /// <summary>
        /// instant uses a zero duration, which Awake relies on to place the menu off-screen without
        /// animation.
        /// </summary>
        public void Hide(bool instant = false)
        {
            IsShowing = false;
            _container.MoveToAndSetInteractivity(_closedPosition, false, ref _containerTween, instant ? 0 : _duration, _ease);
        }

        /// <summary>
        /// An empty or null name falls back to the active player's name. In historical-only mode
        /// the header still shows the historical title, and the stored name is kept for when that
        /// mode ends.
        /// </summary>
        public void SetHeaderInformation(string playerName, bool isRightHanded, string date)
        {
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = _dataSystemFacade.ActiveManager.ActivePlayer.playerName;
            }

            _currentPlayerName = playerName;
            _currentPlayerIsRightHanded = isRightHanded;
            _currentDate = date;
            _nameLabel.Text = _isHistoricalOnly ? HISTORICAL_TITLE : _currentPlayerName;
            _dateLabel.Text = _currentDate;
            // Handedness is not applied to the buttons here; it is reported to the action handler
            // as an app selection.
            _actionHandler.OnHandednessFromAppSelected(isRightHanded
                ? PRIBEVIO.StatusData.ShotDirection.RightHanded
                : PRIBEVIO.StatusData.ShotDirection.LeftHanded);
        }

        /// <summary>
        /// Runs when the main menu is shown. Each tracked session view is detached from whichever
        /// list holds it, both lists are emptied, and all session and drag state is reset so the
        /// next sessions start from the default split.
        /// </summary>
        public void OnClearViews()
        {
            foreach (SessionController sessionController in _sessionViewModelsById
                     .Select(pair => pair.Value))
            {
                if (_activeScrollViewContainer.Contains(sessionController.Container))
                {
                    _activeScrollViewContainer.Remove(sessionController.Container);
                }
                else if (_historicalScrollViewContainer.Contains(sessionController.Container))
                {
                    _historicalScrollViewContainer.Remove(sessionController.Container);
                }

                _controllersByElement.Remove(sessionController.Container);
                sessionController.Container.RemoveFromHierarchy();
            }

            _activeScrollViewContainer.Clear();
            // Historical children are removed one by one from a copied list, so the collection is
            // not changed while it is being enumerated.
            _historicalScrollViewContainer.Children().ToList()
                .ForEach(child => _historicalScrollViewContainer.Remove(child));
            _wasResize = false;
            _activeSession = false;
            _historicalSession = false;
            _isHistoricalOnly = false;
            // A fresh dictionary replaces the old one, so CheckAndCreateSession treats every Id
            // seen after this as a new session.
            _sessionViewModelsById = new();
        }

        /// <summary>
        /// Session Ids that are not tracked are ignored.
        /// </summary>
        public void RemoveSession(SessionViewModel model)
        {
            if (_sessionViewModelsById.TryGetValue(model.Value.Id, out var controller))
            {
                if (_activeScrollViewContainer.Contains(controller.Container))
                {
                    _activeScrollViewContainer.Remove(controller.Container);
                    _activeSession = false;
                }
                else if (_historicalScrollViewContainer.Contains(controller.Container))
                {
                    _historicalScrollViewContainer.Remove(controller.Container);
                    _historicalSession = false;

                    // The count is taken before this session leaves the dictionary, so it still
                    // includes it. A count of 1 means the last historical session is going away,
                    // so the historical pane is hidden, the active pane gets its default height
                    // back and the drag bar is hidden.
                    if (_sessionViewModelsById
                            .Where(s => s.Value.ViewModel.SessionViewType == SessionViewType.Historical).ToList()
                            .Count <= 1)
                    {
                        _historicalContainer.SetDisplay(false);
                        _activeContainer.style.height = _defaultActiveHeight;
                        SetDragBarVisibility(false);
                    }
                }

                _controllersByElement.Remove(controller.Container);
                controller.Container.RemoveFromHierarchy();
                _sessionViewModelsById.Remove(model.Value.Id);
            }
        }

        /// <summary>
        /// Ids that are already tracked return early, so a session is created at most once until it
        /// is removed or the views are cleared.
        /// </summary>
        public void CheckAndCreateSession(SessionViewModel model)
        {
            if (_sessionViewModelsById.ContainsKey(model.Value.Id))
            {
                return;
            }

            VisualElement view = _prefabLoaderFactory.CreateUIElement(PrefabConstants.GetFullPath("LeftMenu/Session/SessionLayout"));
            SessionController controller = _sessionControllerFactory.Create(model, view);
            _sessionViewModelsById.Add(model.Value.Id, controller);
            // Both subscriptions are added to the session controller's own disposables, so they
            // live with that controller rather than with this menu.
            controller.OnContextMenuSelectedObservable
                .Subscribe(_actionHandler.OnContextMenuSelected)
                .AddTo(controller.Disposables);
            controller.OnTagsMenuSelectedObservable.Subscribe(_actionHandler.OnTagsMenuSelected)
                .AddTo(controller.Disposables);

            // Any non-historical view type goes to the active list. Historical views go to the
            // historical list, which is made visible, and the spacer is moved to the end unless
            // the menu is historical-only.
            if (model.SessionViewType != SessionViewType.Historical)
            {
                _activeSession = true;
                _controllersByElement.Add(view, controller);
                _activeScrollViewContainer.Add(view);
                CalculateDragBarPosition();
            }
            else
            {
                _historicalSession = true;
                _historicalContainer.SetDisplay(true);
                _historicalScrollViewContainer.Add(view);
                CalculateDragBarPosition();
                if (!_isHistoricalOnly)
                {
                    MoveHistoricalSpacerToLastChild();
                }
            }
        }

        /// <summary>
        /// Handedness from the device is applied only when the last reported status model is Edge
        /// or Strator. The pixel point itself is not read.
        /// </summary>
        private void HandleOnHitZoneDataReceived(PixelPoint pixelPoint)
        {
            PRIBEVIO.ScreenAPI.Model statusDeviceModel = CoreServiceLocator.Instance.SDKDataSource.LastStatusDeviceModel;
            if (statusDeviceModel == PRIBEVIO.ScreenAPI.Model.Edge || statusDeviceModel == PRIBEVIO.ScreenAPI.Model.Strator)
            {
                _actionHandler.OnHandednessFromAppSelected(CoreServiceLocator.Instance.SDKDataSource.IsDeviceRightHanded
                    ? PRIBEVIO.StatusData.ShotDirection.RightHanded
                    : PRIBEVIO.StatusData.ShotDirection.LeftHanded);
            }
        }

        /// <summary>
        /// Forwards the handedness carried in each status update to the handler's device path, not
        /// the app path used by the buttons.
        /// </summary>
        private void HandleOnStatusDataRecieved(object sender, PRIBEVIO.StatusData args)
        {
            _actionHandler.OnHandednessFromDeviceSelected(args.Handedness);
        }

        #region Private

        /// <summary>
        /// The selected side is made fully opaque and the other side is dimmed to
        /// HandednessOpacity. The stored handedness is updated as well.
        /// </summary>
        private void UpdateHandedButtonsStatus(PRIBEVIO.StatusData.ShotDirection shotDirection)
        {
            if (shotDirection == PRIBEVIO.StatusData.ShotDirection.RightHanded)
            {
                _currentPlayerIsRightHanded = true;
                _rightHandedButton.SetOpacity(1);
                _leftHandedButton.SetOpacity(HandednessOpacity);
            }
            else
            {
                _currentPlayerIsRightHanded = false;
                _rightHandedButton.SetOpacity(HandednessOpacity);
                _leftHandedButton.SetOpacity(1);
            }
        }

        /// <summary>
        /// Acts only when the list has more than one child and the spacer is not already last. The
        /// spacer is detached if present and then appended, so it ends up after the newest session.
        /// </summary>
        private void MoveHistoricalSpacerToLastChild()
        {
            if (_historicalScrollViewContainer.childCount > 1 &&
                _historicalScrollViewContainer[_historicalScrollViewContainer.childCount - 1] !=
                _historicalOnlySpacer)
            {
                if (_historicalScrollViewContainer.Contains(_historicalOnlySpacer))
                {
                    _historicalScrollViewContainer.Remove(_historicalOnlySpacer);
                }

                _historicalScrollViewContainer.Add(_historicalOnlySpacer);
            }
        }

        /// <summary>
        /// A null sprite is ignored, which leaves the current logo in place.
        /// </summary>
        private void OnLogoToUse(Sprite sprite)
        {
            if (sprite == null)
            {
                return;
            }

            _logoImage.SetBackgroundImage(sprite);
            // The border and background of the logo frame are cleared only when IsZaldabex is true.
            // Otherwise only the image changes.
            if (!_dataSource.IsZaldabex)
            {
                return;
            }

            _logo.SetBorderWidth(0);
            _logo.SetBackgroundColor(Color.clear);
        }

        /// <summary>
        /// The name is filled from the active player only when none is stored yet and an active
        /// player exists. Historical-only mode swaps the header to the historical title and shows
        /// only the large average button, hiding club, ball, the small average button and the
        /// spacer. The pane split is then recalculated.
        /// </summary>
        private void SwitchButtonsForViewType(bool isHistoricalOnly)
        {
            if (string.IsNullOrEmpty(_currentPlayerName) && _dataSystemFacade.ActiveManager.ActivePlayer is { })
            {
                _currentPlayerName = _dataSystemFacade.ActiveManager.ActivePlayer.playerName;
            }

            _isHistoricalOnly = isHistoricalOnly;
            _nameLabel.Text = isHistoricalOnly ? HISTORICAL_TITLE : _currentPlayerName;
            _dateLabel.Text = _currentDate;
            _avgButtonContainerLG.SetDisplay(isHistoricalOnly);
            _avgButton.SetDisplay(!isHistoricalOnly);
            _clubButton.SetDisplay(!isHistoricalOnly);
            _ballButton.SetDisplay(!isHistoricalOnly);
            _historicalOnlySpacer.SetDisplay(!isHistoricalOnly);
            CalculateDragBarPosition();
        }

        /// <summary>
        /// Picks pane heights from the shot tree height. With no drag yet and an 800-high tree,
        /// historical-only gives active 0 and historical 800, both lists populated gives 400 and
        /// 400, and otherwise active is 800 and historical 0. After a drag, with both lists
        /// populated, the stored heights are reused.
        /// </summary>
        private void CalculateDragBarPosition()
        {
            bool isBothActive = _activeSession && _historicalSession;
            SetDragBarVisibility(isBothActive);

            var activePercentage = 1.0f;
            var historicalPercentage = 0.0f;
            var shotTreeHeight = _shotTree.resolvedStyle.height;
            var activeHeight = _wasResize && isBothActive
                ? _currentActiveHeight
                : shotTreeHeight * activePercentage;

            var historicalHeight = _wasResize && isBothActive
                ? _currentHistoricalHeight
                : shotTreeHeight * historicalPercentage;

            // The percentages change only when no drag has happened, so the heights computed below
            // follow the defaults only until the user resizes.
            if (!_wasResize)
            {
                if (_isHistoricalOnly)
                {
                    activePercentage = 0.0f;
                    historicalPercentage = 1.0f;
                }
                else if (isBothActive)
                {
                    activePercentage = 0.5f;
                    historicalPercentage = 0.5f;
                }
            }

            historicalHeight = _wasResize && isBothActive
                ? _currentHistoricalHeight
                : shotTreeHeight * historicalPercentage;

            activeHeight = _wasResize && isBothActive
                ? _currentActiveHeight
                : shotTreeHeight * activePercentage;

            _historicalContainer.style.height = historicalHeight;
            _activeContainer.style.height = activeHeight;
        }

        /// <summary>
        /// Reloads the localized button texts. The header title is not affected.
        /// </summary>
        private void OnLanguageChange(string language)
        {
            _clubButton.Text = LanguageProcessor.GetString("CLUB");
            _ballButton.Text = LanguageProcessor.GetString("NORMALIZE");
            _avgButton.Text = LanguageProcessor.GetString("AVG.");
            _avgButtonContainerLG.Text = LanguageProcessor.GetString("AVG.");
        }

        /// <summary>
        /// Unsubscribes from language changes before the base close runs.
        /// </summary>
        public override void Close()
        {
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= OnLanguageChange;
            base.Close();
        }

        private void OnScrollWheelActive(WheelEvent evt)
        {
            HandleScrollWheel(evt, _activeScrollViewContainer);
        }

        private void OnScrollWheelHistorical(WheelEvent evt)
        {
            HandleScrollWheel(evt, _historicalScrollViewContainer);
        }

        /// <summary>
        /// The wheel delta is scaled and added to the vertical offset, which is then clamped
        /// between 0 and the scroller's high value. For a delta of 120 and a sensitivity of 0.5,
        /// the offset moves by 60. When the content fits in the view, the offset is reset to 0.
        /// </summary>
        private void HandleScrollWheel(WheelEvent evt, ScrollView scrollView)
        {
            float newScrollStep = evt.delta.y * _scrollSensitivity; // Adjust the sensitivity as needed
            Vector2 scrollOffset = scrollView.scrollOffset;
            var verticallowValue = 0;
            var verticalHighValue = scrollView.verticalScroller.highValue;
            scrollOffset.y = IsScrollable(scrollView) ? Mathf.Clamp(scrollOffset.y + newScrollStep, verticallowValue, verticalHighValue) : 0;
            scrollView.scrollOffset = scrollOffset;
        }

        /// <summary>
        /// Content taller than the visible area counts as scrollable; equal heights do not.
        /// </summary>
        private bool IsScrollable(ScrollView scrollView)
        {
            float contentHeight = scrollView.contentContainer.resolvedStyle.height;
            float viewHeight = scrollView.resolvedStyle.height;
            return contentHeight > viewHeight;
        }

        /// <summary>
        /// Moves are ignored unless a drag is in progress. Positions are converted to
        /// shot-tree-local space before the panes are sized.
        /// </summary>
        private void OnPointerMove(Vector2 pos)
        {
            if (_isResizing)
            {
                pos = _shotTree.ScreenToLocal(pos);
                UpdateDragBarPosition(pos.y);
            }
        }

        /// <summary>
        /// The pointer's distance from the bottom sets the historical share, clamped to 10%..90%.
        /// For a 600-high tree, y 150 gives 0.75, so historical is 450 and active is 150. A y of
        /// 590 gives about 0.02, which is clamped to 0.1, giving 60 and 540.
        /// </summary>
        private void UpdateDragBarPosition(float mouseY)
        {
            var shotTreeHeight = _shotTree.resolvedStyle.height;
            float percentage = Mathf.Clamp(1 - (mouseY / shotTreeHeight), MinDragPercentage, MaxDragPercentage);
            float newHistoricalHeight = shotTreeHeight * percentage;
            float newActiveHeight = shotTreeHeight * (1 - percentage);
            // The historical container gets shotTreeHeight * percentage and the active container
            // gets the remainder, so the two heights always add up to the full tree height.
            _historicalContainer.style.height = newHistoricalHeight;
            _activeContainer.style.height = newActiveHeight;
            _currentHistoricalHeight = newHistoricalHeight;
            _currentActiveHeight = newActiveHeight;
        }

        /// <summary>
        /// Ending a drag stores the resolved heights as the values that CalculateDragBarPosition
        /// reuses.
        /// </summary>
        private void OnPointerUp(Vector2 pos)
        {
            if (_isResizing)
            {
                _isResizing = false;
                _currentHistoricalHeight = _historicalContainer.resolvedStyle.height;
                _currentActiveHeight = _activeContainer.resolvedStyle.height;
            }
        }

        /// <summary>
        /// Sets both flags. _wasResize is not cleared when the drag ends, only by OnClearViews.
        /// </summary>
        private void OnStartDragBar(PointerDownEvent evt)
        {
            _isResizing = true;
            _wasResize = true;
        }

        /// <summary>
        /// Uses visible rather than display, so the bar keeps its layout space while hidden.
        /// </summary>
        private void SetDragBarVisibility(bool isVisible)
        {
            _dragBarContainer.visible = isVisible;
            _dragBarButton.visible = isVisible;
        }

        /// <summary>
        /// Reports a cancelled context menu to the handler with the None choice.
        /// </summary>
        private void OnCancelContextMenu()
        {
            _actionHandler.OnContextMenuClosed(ContextMenuChoices.None);
        }

        /// <summary>
        /// Waits one frame so that localBound holds the new width. The closed x is then recomputed,
        /// and while the menu is hidden its left is snapped to that value so it stays off-screen.
        /// </summary>
        protected override void OnScreenChange(ScreenProperties properties)
        {
            if (_container == null)
            {
                return;
            }

            Observable.TimerFrame(1).Subscribe(x =>
            {
                _closedPosition.x = -_container.localBound.width;
                if (!IsShowing)
                {
                    if (_container.style.left.value != _closedPosition.x)
                    {
                        _container.style.left = _closedPosition.x;
                    }
                }
            });
        }

        #endregion
    }
}
