/*
 * Screen component for the report table. On Awake it loads the saved table configuration by its
 * GUID, removes duplicate parameters, and passes the list to the active and loaded-session path
 * trees and to every header. It then subscribes to parameter, session, colour-theme and
 * loading-state events, and a parameter change later repeats the same rebuild. On each enable it
 * restores the saved drag-bar position, which sets how far the table container sits from the
 * bottom. It also refreshes the tree state, colours and scrollbar visibility, and reports a screen
 * view to analytics. A loading overlay appears as soon as loading starts and hides half a second
 * after it stops.
 */
using Zenlanix.Tools.Components.Base;
using Zenlanix.Saving;
using System;
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using System.Collections;
using Zenlanix.Extensions;
using Zenlanix.EventSystem;
using Zenlanix.Tools.DateTiles;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace MiveZa.UI.Reports.TableScreen
{
    public class TableView : ComponentViewBase
    {
        /// <summary>
        /// Columns to display. Replaced by the configuration's list on load and on each parameter
        /// change, and deduplicated before use.
        /// </summary>
        List<ShotParameter> tableParameters = new List<ShotParameter>();
        [SerializeField] private TablePathTreeController activeTableTree = default;
        [SerializeField] private TableLoadedSessionsPathTreeController loadedTableTree = default;
        [SerializeField] private PathTreeStateController stateController = default;
        [SerializeField] private TableHeaderComponent[] headers = default;
        [SerializeField] private RectTransform headerRectTransform = default;
        [SerializeField] private Image[] backgrounds = default;
        [SerializeField] private Scrollbar horizontalScrollbar = default;
        [SerializeField] private CanvasGroup _objectsToHide = default;
        [SerializeField] private RectTransform _containerRect = default;
        [SerializeField] private GameObject _loadingScreen = default;

        [Header("Data Model")]
        [SerializeField]
        private string tableDataModelGuid = default;
        private TableConfigDataModel tableConfigDataModel = default;

        /// <summary>
        /// Once there are more than this many parameters, the horizontal scrollbar is shown.
        /// </summary>
        const int NumberOfColumns = 6;

        private IGenericViewDataTileResizeDataSource _bdtResizeDataSource;
        private AnalyticsCoordinator _analyticsCoordinator;

        private Coroutine _disableCoroutine;

        private float RectBottomMinPosition;
        private const float RectBottomMin = 470f;
        private const float RectBottomMinIOS = 540f;

        private const float RectBottomMax = 0f;
        /// <summary>
        /// Drag-bar range. Values at or below MinDragBar give the full bottom inset; values at or
        /// above MaxDragBar give none.
        /// </summary>
        private const float MinDragBar = 55f;
        private const float MaxDragBar = 100f;
        /// <summary>
        /// Value used instead of the drag-bar position while the data tiles are active.
        /// </summary>
        private const float AddButtonPosition = 95f;

        /// <summary>
        /// Delay before the loading overlay hides after loading ends.
        /// </summary>
        private const float DelaySec = 0.5f;

        /// <summary>
        /// Zenject injection point. AddTo ties the drag-bar subscription to this object, so the
        /// subscription ends when the object is destroyed.
        /// </summary>
        [Inject]
        private void Inject(IGenericViewDataTileResizeDataSource dataSource, AnalyticsCoordinator analyticsCoordinator)
        {
            _bdtResizeDataSource = dataSource;
            _bdtResizeDataSource.OnDragBarPositionChangedObservable
                .Subscribe(OnDragBarPositionChanged).AddTo(this);

            _analyticsCoordinator = analyticsCoordinator;
        }

        private protected virtual void Awake()
        {
            _viewKey = "TableView";
            gameObject.name = "TableView";

            // The extension reports null serialized references. The two trees are then checked
            // again and stop startup outright, because the table cannot be built without them.
            new UnityEngine.Object[] {_objectsToHide, horizontalScrollbar, headerRectTransform, stateController, loadedTableTree, activeTableTree}.HandleNullChecks();

            if (activeTableTree == null || loadedTableTree == null)
            {
                throw new NullReferenceException("Table tree was null on Awake!");
            }

            // A null or empty GUID is rejected before the save library lookup.
            if (tableDataModelGuid == null || tableDataModelGuid == "")
            {
                throw new NullReferenceException("tableDataModelGuid was null on Awake!");
            }

            object model = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(tableDataModelGuid);

            // Parameters must be read before SetTableParameters hands them to the trees and
            // headers.
            GetParametersFromDataModel(model);
            SetTableParameters();

            // add a listeners
            var saveTableParameters = EventManager.Instance.GetEvent<OnTableParametersChangedEvent>();
            // These handlers are added here and removed in OnDestroy, so they stay active while
            // the view is disabled.
            saveTableParameters.objectEvent += HandleOnParameterChange;

            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;

            var colorChangeController = ServiceLocator.Instance.ColorChangeController;
            colorChangeController.OnChangeColorTheme += SetColor;

            // Loading-state changes are moved onto the main thread before they touch the overlay,
            // and the subscription ends when the object is destroyed.
            EventManager.Instance.GetEvent<TableLoadingStateEvent>().AsObservable()
                .ObserveOnMainThread()
                .Subscribe(OnSetLoadingState)
                .AddTo(this);

            // In the signature-fit workflow state, the hideable group is made transparent from the
            // start.
            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>())
            {
                HideOnPerformanceFitting();
            }
        }
        

        protected new virtual void OnEnable()
        {
            base.OnEnable();

            // With no saved value the position is 0. That is below MinDragBar, so it gives the
            // full bottom inset unless the tiles are active.
            float savedValue = 0f;
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.DataTileDragBarPosition))
            {
                savedValue = PlayerPrefs.GetFloat(PlayerPrefsKeys.DataTileDragBarPosition);
            }

            OnDragBarPositionChanged(savedValue);
            CheckLoadedSessions();
            SetColor();
            ShowHideScrollbar();

            // Skipped if no analytics coordinator was injected.
            _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen,
                "Table - Pro", new AnalyticsScreenData());
        }

        

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // remove listeners
            var saveTableParameters = EventManager.Instance.GetEvent<OnTableParametersChangedEvent>();
            saveTableParameters.objectEvent -= HandleOnParameterChange;

            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
            ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;

            var colorChangeController = ServiceLocator.Instance.ColorChangeController;
            colorChangeController.OnChangeColorTheme -= SetColor;
        }

        private void HorizontalScroll(float position)
        {
            // Broadcasts the scroll position to listeners of horizontal table scrolling.
            EventManager.Instance.InvokeFloat<OnTableScrolledHorizontally>(position);
        }

        void HandleSessionLoaded(PerformanceSession session)
        {
            CheckLoadedSessions();
        }

        void HandleSessionUnloaded(PerformanceSession session)
        {
            CheckLoadedSessions();
        }

        /// <summary>
        /// Passes the path-tree state controller two facts: whether the app is in a loading state,
        /// and whether at least one session is selected.
        /// </summary>
        void CheckLoadedSessions()
        {
            var isAppInLoadingState = ServiceLocator.Instance.AppWorkflowManager.CheckStateLoadingType();
            var sessionsAreLoaded = ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0;

            stateController.SetPathTreeState(isAppInLoadingState, sessionsAreLoaded);
        }

        /// <summary>
        /// Requires at least three backgrounds. The first two take the theme's table body colour
        /// and the third takes the table background colour.
        /// </summary>
        void SetColor()
        {
            backgrounds[0].color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(Zenlanix.ColorChangeSystem.ContentTypes.tableBodyImage);
            backgrounds[1].color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(Zenlanix.ColorChangeSystem.ContentTypes.tableBodyImage);
            backgrounds[2].color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(Zenlanix.ColorChangeSystem.ContentTypes.tableBackground);
        }

        void SetTableParameters()
        {
            CheckForDuplicateParameters();

            activeTableTree.SetTableParameters(tableParameters);
            activeTableTree.SetParentTableView(this);

            loadedTableTree.SetTableParameters(tableParameters);
            loadedTableTree.SetParentTableView(this);

            foreach (TableHeaderComponent header in headers)
            {
                header.CreateHeader(tableParameters);
            }
        }

        /// <summary>
        /// Rebuilds the list through a HashSet so each parameter appears once; for example, [A, B,
        /// A] becomes A and B. The same list instance is kept, so references to tableParameters
        /// stay valid.
        /// </summary>
        void CheckForDuplicateParameters()
        {
            HashSet<ShotParameter> set = new HashSet<ShotParameter>(tableParameters);
            tableParameters.Clear();
            tableParameters.AddRange(set);
        }

        /// <summary>
        /// Any failure is logged and leaves tableParameters unchanged. One example is a model that
        /// is not a TableConfigDataModel, where the as-cast gives null and the call throws.
        /// </summary>
        void GetParametersFromDataModel(object dataModel)
        {
            try
            {
                ParameterConfig parameterConfig = (dataModel as TableConfigDataModel).GetConfig("");
                tableParameters = parameterConfig.parameters;
            }
            catch (Exception e)
            {
                Zenlanix.Tools.Logger.LogError(e);
            }
        }

        void ShowHideScrollbar()
        {
            // Shown when there are more than six columns or in the signature-fit state. When
            // hidden, the scroll is reset to 0 and that position is broadcast.
            bool active = tableParameters.Count > NumberOfColumns || ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>();
            if (!active)
            {
                horizontalScrollbar.value = 0;
                HorizontalScroll(0f);
            }

            // The scrollbar is hidden by making its image transparent rather than by deactivating
            // it.
            float alpha = active ? 1f : 0f;
            horizontalScrollbar.image.color = new Color(1f, 1f, 1f, alpha);
        }

        private void HideOnPerformanceFitting()
        {
            _objectsToHide.alpha = 0f;
        }

        /// <summary>
        /// Maps the drag-bar value linearly onto the container's bottom offset, from
        /// bottomMinPosition down to 0. With bottomMinPosition 470 and value 95: (95 − 55) / 45 ≈
        /// 0.889, giving 470 − 470 × 0.889 ≈ 52.2. In the signature-fit state bottomMinPosition is
        /// 100, which gives about 11.1.
        /// </summary>
        private void OnDragBarPositionChanged(float value)
        {
            float bottomMinPosition = RectBottomMin;

            if(_bdtResizeDataSource.IsTilesActive)
            {
                value = AddButtonPosition;
            }

            if(ServiceLocator.Instance.AppWorkflowManager.CheckState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.SignatureFitState>())
            {
                bottomMinPosition = MaxDragBar;
            }

            float totalValue;

            if (value <= MinDragBar)
                totalValue = bottomMinPosition;
            else if (value >= MaxDragBar)
                totalValue = RectBottomMax;
            else
                totalValue = -bottomMinPosition * ((value - MinDragBar) / (MaxDragBar - MinDragBar)) + bottomMinPosition;

            // offsetMin is a Vector2 value, so the edited copy must be assigned back for the
            // change to take effect.
            var rectOffsetMin = _containerRect.offsetMin;
            rectOffsetMin.y = totalValue;
            _containerRect.offsetMin = rectOffsetMin;
        }

        /// <summary>
        /// Showing happens immediately and cancels any pending hide. Hiding starts at most one
        /// delayed coroutine at a time.
        /// </summary>
        private void OnSetLoadingState(bool isActive)
        {
            if (isActive)
            {
                if (!_loadingScreen.activeInHierarchy)
                {
                    _loadingScreen.SetActive(isActive);
                }

                if (_disableCoroutine != null)
                {
                    StopCoroutine(_disableCoroutine);
                    _disableCoroutine = null;
                }
            }
            else
            {
                if (_disableCoroutine == null)
                {
                    _disableCoroutine = StartCoroutine(DisableDelay());
                }
            }
        }

        /// <summary>
        /// The coroutine does not clear _disableCoroutine when it finishes. A later false is
        /// therefore ignored until a true resets the field.
        /// </summary>
        IEnumerator DisableDelay()
        {
            yield return new WaitForSeconds(DelaySec);
            _loadingScreen?.SetActive(false);
        }

        public Scrollbar GetHorizontalScrollbar()
        {
            return horizontalScrollbar;
        }

        /// <summary>
        /// This is a direct cast, so an object of another type throws, while null skips the
        /// rebuild. A valid model reloads the columns, rebuilds the trees and headers, and rechecks
        /// the scrollbar.
        /// </summary>
        public void HandleOnParameterChange(object tableConfigDataModel)
        {
            var configDataModel = (TableConfigDataModel)tableConfigDataModel;
            if (configDataModel != null)
            {
                tableParameters = configDataModel.GetConfig("").parameters;
                SetTableParameters();
                ShowHideScrollbar();
            }
        }

        public RectTransform GetHeaderRect()
        {
            return headerRectTransform;
        }

        public TablePathTreeController GetTablePathTreeController()
        {
            return activeTableTree;
        }
    }
}
