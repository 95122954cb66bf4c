/*
 * Drives a bottom panel of data tiles built with UI Toolkit. It makes one tile per shot parameter
 * of the current DataTileConfig and lays them out in a grid. The user can resize the panel with a
 * drag bar, hide or show it with an expand button, and reorder or delete tiles by dragging them.
 * Data sources push configs, show requests and SFE start and finish signals, and each config
 * rebuilds every tile in the order kept in _sortOrder. The panel height is the container's top as
 * a percentage, stored in PlayerPrefs along with the hidden flag and the sort order. Every height
 * change recalculates one shared tile side, which reaches all tiles through
 * _onTileSizeChangeSubject.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DG.Tweening;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.EventSystem;
using Zenlanix.Global;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UI.Base.Factory;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UnitDisplay;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;
using Utils;
using Zenject;
using Math = System.Math;

#endregion

namespace Zenlanix.Components.Popups
{
    public class BottomDataTilesController : PrefabControllerBase
    {
        /// <summary>
        /// Holds the latest tile side length, starting at -1 before any size is computed. Because
        /// it is a BehaviorSubject, each tile that subscribes in CreateDataTile gets the current
        /// value at once, and later values as the grid is resized.
        /// </summary>
        private readonly BehaviorSubject<float> _onTileSizeChangeSubject = new BehaviorSubject<float>(-1);

        [Q("DragBarButton")] private VisualElement _dragBarButton;

        [Q("Container")] private VisualElement _container;

        [Q("Grid")] private VisualElement _grid;

        [Q("ExpandButton")] private VisualElement _expandButton;

        [Q("ExpandButtonIcon")] private VisualElement _expandButtonIcon;

        [Q("SettingsButton")] private VisualElement _settingsButton;

        [Q("ButtonContainer")] private VisualElement _buttonContainer;

        [Q("AddParametersButton")] private VisualElement _addParametersButton;

        [Q("AddParametersContainer")] private VisualElement _addParametersContainer;

        [Q("DragArea")] private VisualElement _dragArea;

        [Q("MousePosition")] private Label _mousePosition;

        [Q("DropBar")] private VisualElement _dropBar;

        [Q("DeleteArea")] private VisualElement _deleteArea;

        [Q("PositionDot")] private VisualElement _positionDot;

        // Booleans
        private bool _isResizing;

        private bool _isAnimating;
        /// <summary>
        /// Tracks the expand arrow's state. It changes only when the arrow tween completes, so for
        /// the length of AnimationDuration after a toggle it still shows the old state.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Gates the drag bar clamp in SetVerticalPosition. It is set before Hide runs, so the hide
        /// tween can move the container past MaxDragBar to 100%.
        /// </summary>
        private bool _isVisible = true;
        /// <summary>
        /// False while the expand arrow is rotating, and SetVisibility ignores every call during
        /// that time. For example, a second toggle within 0.25 seconds of the first does nothing.
        /// </summary>
        private bool _isCanChange = true;

        // Constants
        private const float DefaultDragBarPercentage = 70f;
        private const float AnimationDuration = 0.25f;
        private const float RotationDuration = 0.5f;
        /// <summary>
        /// Bounds, in percent of the container's top, that a user drag can reach.
        /// SetVerticalPosition also applies them whenever the panel is visible.
        /// </summary>
        private const float MinDragBar = 55f;
        private const float MaxDragBar = 83f;
        /// <summary>
        /// Asked for when the add-parameters button is shown. While _isVisible is true,
        /// SetVerticalPosition clamps this to MaxDragBar, so 83 is what gets applied and stored.
        /// </summary>
        private const float MaxBarPosition = 95f;
        private const float FadeDuration = 0.25f;
        /// <summary>
        /// Used only while the dragged tile is over the delete area. A tile 500 or more away from
        /// the nearest tile in the pointer's row is not deleted, unless it is the only parameter.
        /// </summary>
        private const float MaxTileDistance = 500f;
        private const float DragRotationAngle = -22f;
        private const float DragEndRotationAngle = 0f;
        private const float HideShowFadeDuration = 0.5f;
        private const float InstantDuration = 0f;
        private const float TransparentAlpha = 0f;
        private const float OpaqueAlpha = 1f;
        private const float DeleteAlpha = 0.5f;
        private const float RotationOpen = 180f;
        private const float RotationToOpen = 180f;
        private const float RotationClosed = 0f;
        private const float RotationToClosed = -180f;

        // Prefs
        private const string ShotParametersSortOrder = "ShotParametersSortOrder";
        private const string DataTilesDragBarPosition = "DataTilesDragBarPosition";
        private const string DataTilesIsHidden = "DataTilesIsHidden";

        /// <summary>
        /// Layout that CreateDataTile instantiates once for each shot parameter.
        /// </summary>
        private string _prefabPath = PrefabConstants.GetFullPath("BottomDataTiles/DataTileLayout");
        private DataTileConfig _currentConfig;
        private IBottomDataTilesDataSource _dataTilesDataSource;
        private InputCoordinator _inputCoordinator;
        private global::Tools.Screens.ScreenCoordinator _screenCoordinator;
        private BottomDataTilesControllerFactory _factory;
        private PrefabLoaderFactory _prefabLoaderFactory;
        private IUiManager _uiManager;

        private IBottomDataTilesControllerLhmDataSource _lhmDataSource;


        private IBottomDataTilesSFEDataSource _sfeDataSource;

        private IBottomDataTilesActionHandler _actionHandler;

        private ISfeBottomTileActionHandler _sfeBottomTileActionHandler;

        private LeftMenuDataAggregator _leftMenuDataAggregator;
        private CameraLocationCoordinator _cameraLocationCoordinator;

        // Tweeners
        private Tweener _hideTween;
        private Tweener _showTween;
        private Tweener _arrowTween;
        private Tweener _gridTween;
        private Tweener _containerTweener;
        private Tweener _buttonContainerTweener;
        private Tweener _addParamsTweener;
        private Tweener _bottomButtonsTweener;
        private Tweener _dragBarTweener;
        private Tweener _draggedTileTweener;

        // Order
        private List<int> _sortOrder;

        // Drag and Drop
        private VisualElement _closestChild;

        private List<DataTileController> _controllers = new List<DataTileController>();
        /// <summary>
        /// True when a dropped tile goes before _closestChild in the sort order, false when it goes
        /// after it.
        /// </summary>
        private bool _indexBefore;
        private bool _isSfeMode;
        /// <summary>
        /// The tile element being dragged. Null means no drag is in progress, and OnPointerMove and
        /// OnPointerUp check this before doing any tile work.
        /// </summary>
        private VisualElement _draggedTile;
        /// <summary>
        /// The grab point inside the tile. It is subtracted from each pointer position so the tile
        /// keeps its place under the cursor, and it is reset to negative infinity when a drag ends.
        /// </summary>
        private Vector2 _tileOffset;
        private DataTileController _dataTileController;

        // Dragging
        private Vector2 _dragBarOffset;
        private Vector2 _localMousePosition;

        #region Init

        /// <summary>
        /// Awake reads injected services such as _inputCoordinator and _lhmDataSource, so it relies
        /// on Inject having run first. The Q-tagged elements are used right after base.Awake, so
        /// they must be bound by then.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Pointer moves and left-button releases come from the input coordinator rather than
            // from the elements. This lets a drag continue even when the pointer leaves the drag
            // bar or the tile.
            _dragBarButton.OnPointerDownAsObservable(true).Subscribe(OnStartDragBar).AddTo(this);
            _inputCoordinator.OnMouseMoveObservable.Subscribe(OnPointerMove).AddTo(this);
            _inputCoordinator.OnLeftMouseUpObservable.Subscribe(OnPointerUp).AddTo(this);
            _expandButton.OnClickAsObservable().Subscribe(OnToggleVisibility).AddTo(this);
            _settingsButton.OnClickAsObservable().Subscribe(OnSettingsSelected).AddTo(this);
            // The add button and the settings button both just toggle the data tile config view.
            _addParametersButton.OnClickAsObservable().Subscribe(OnSettingsSelected).AddTo(this);

            // The drag area only catches the pointer while a tile is being dragged.
            // OnStartDragTile switches it to Position and OnEndDragTile switches it back to
            // Ignore.
            _dragArea.pickingMode = PickingMode.Ignore;
            ClearDropBar();
            // Starts with the add button shown and the panel hidden, both set instantly. The hide
            // is not saved, so the stored hidden flag stays as it was.
            SetComponentVisibilities(true, false, false);
            SetVisibility(false, false, false);

            // Listen to LHM stuff
            _lhmDataSource.OnVisibilityChangeObservable.Subscribe(OnLhmVisibility).AddTo(this);

            // After the grid is initialized and one more frame has passed, the add button and the
            // bottom buttons are both hidden. Only then does the controller start rebuilding tiles
            // on polarity changes.
            _grid.OnInitialized().Subscribe(_ =>
            {
                // Signal that the data tile component has been set, waits a frame to be sure that the absolutely positioned elements have all been set.
                Observable.TimerFrame(1, FrameCountType.Update).Subscribe(_ =>
                {
                    SetComponentVisibilities(false, false, false);
                    ServiceLocator.Instance.UnitDisplaySettings.OnPolarityChangeObservable
                        .ObserveOnMainThread()
                        .Subscribe(OnPolaritySystemChange)
                        .AddTo(this);
                });
            });

            _dataTilesDataSource.OnDataTilesUpdateObservable.ObserveOnMainThread()
                .Subscribe(OnDataTilesUpdate)
                .AddTo(this);
            _dataTilesDataSource.OnShowObservable.ObserveOnMainThread()
                .Subscribe(OnShowBottomeDataTilesContainer).AddTo(this);

            _dataTilesDataSource.OnShowDataTileOptionsViewObservable.Subscribe(OnShowDataTileOptionsView)
                .AddTo(this);
            _dataTilesDataSource.OnHideDataTileOptionsViewObservable.Subscribe(OnHideDataTileOptionsView)
                .AddTo(this);

            // A percentage pushed by the data source is applied without being saved to
            // PlayerPrefs.
            _dataTilesDataSource.OnSetDragBarPositionPercentage
                .Subscribe(p => { SetVerticalPosition(p, false); });

            // The conversion ignores the stream's handler and returns OnStartPASession itself.
            // Each OnOpenAnalysisCanvasEvent therefore calls that method directly, and the empty
            // Subscribe only keeps the event hooked until this object is destroyed.
            Observable.FromEvent<Action>(
                    handler => OnStartPASession,
                    h => EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>().simpleEvent += h,
                    h => EventManager.Instance.GetEvent<OnOpenAnalysisCanvasEvent>().simpleEvent -= h)
                .ObserveOnMainThread()
                .Subscribe()
                .AddTo(this);

            // Loads or builds _sortOrder, which GetSortedShotParameters needs before it can order
            // tiles.
            SetupSortOrder();
            _mousePosition.SetDisplay(false);
            _positionDot.SetDisplay(false);
        }

        /// <summary>
        /// First hides the buttons and the panel instantly without saving. When show is true, it
        /// waits one second before choosing a state from the current config.
        /// </summary>
        private void OnShowBottomeDataTilesContainer(bool show)
        {
            SetComponentVisibilities(false, false, false);
            SetVisibility(false, false, false);

            if (!show)
            {
                return;
            }

            Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                // A config with no parameters shows only the add button. A null config falls
                // through to the else branch, like a config that has parameters.
                if (_currentConfig != null && _currentConfig.parameters.Count == 0)
                {
                    SetComponentVisibilities(true, false);
                    SetVisibility(false, false, false);
                }
                else
                {
                    SetComponentVisibilities(false, true);

                    // Restores the stored hidden state, so a panel the user hid stays hidden. A
                    // missing key reads as 0, which means shown.
                    if (PlayerPrefs.GetInt(DataTilesIsHidden, 0) == 1)
                    {
                        SetVisibility(false, false, false);
                    }
                    else
                    {
                        SetVisibility(true, true, false);
                    }
                }
            });
        }

        /// <summary>
        /// The stored order is a comma-separated list of ints, and entries that fail to parse are
        /// skipped. For example, "3,1,x,2" loads as [3, 1, 2]. Without a stored order, every shot
        /// parameter is cast to int in the order the factory returns them, and that order is saved
        /// right away.
        /// </summary>
        private void SetupSortOrder()
        {
            // Get the sort order from Player Prefs or generate them.
            _sortOrder = new List<int>();
            if (PlayerPrefs.HasKey(ShotParametersSortOrder))
            {
                var sortOrder = PlayerPrefs.GetString(ShotParametersSortOrder);

                foreach (var sortValue in sortOrder.Split(",").ToList())
                {
                    if (int.TryParse(sortValue, out var parameter))
                    {
                        _sortOrder.Add(parameter);
                    }
                }
            }
            else
            {
                _sortOrder = ServiceLocator.Instance.ViewDataFactory
                    .GetAllShotParameters()
                    .Cast<int>()
                    .ToList();
                SaveSortOrder();
            }
        }

        /// <summary>
        /// Moves shotParameter next to target in the saved order. sortBefore inserts at the target's
        /// index and otherwise one after it, measured after the moved item is removed, and the result
        /// is clamped to the list bounds. Both values must already be in _sortOrder, because
        /// IndexOf returns -1 for a missing value and indexing with -1 throws.
        /// </summary>
        private void MoveShotParameterSort(int shotParameter, int target, bool sortBefore)
        {
            var currentIndex = _sortOrder.IndexOf(shotParameter);
            var targetIndex = _sortOrder.IndexOf(target);
            var tileOrder = _sortOrder[currentIndex];
            _sortOrder.RemoveAt(currentIndex);
            // For example, moving A after C in [A, B, C, D]: currentIndex 0 and targetIndex 2.
            // After the removal the list is [B, C, D], the target becomes 2 + 1 - 1 = 2, and the
            // insert gives [B, C, A, D].
            targetIndex = (sortBefore ? targetIndex : targetIndex + 1) - (currentIndex < targetIndex ? 1 : 0);

            // The clamp uses Count, so an insert can land at the end of the list.
            targetIndex = Mathf.Clamp(targetIndex, 0, _sortOrder.Count);
            _sortOrder.Insert(targetIndex, tileOrder);
            SaveSortOrder();
        }

        private void SaveSortOrder()
        {
            PlayerPrefs.SetString(ShotParametersSortOrder, string.Join(",", _sortOrder));
        }

        /// <summary>
        /// When parameters exist, this branch is the same as in OnHideDataTileOptionsView and keeps
        /// the current open state. With none, it fades the panel out and fades the add button in,
        /// without saving the hidden flag.
        /// </summary>
        private void OnShowDataTileOptionsView()
        {
            if (_currentConfig?.parameters.Count > 0)
            {
                SetComponentVisibilities(false, true);
                SetVisibility(_isOpen, true, false);
            }
            else
            {
                SetVisibility(false, true, false);
                SetComponentVisibilities(true, false);
            }
        }

        /// <summary>
        /// With no parameters, the panel hides and the add button appears instantly, where
        /// OnShowDataTileOptionsView fades both.
        /// </summary>
        private void OnHideDataTileOptionsView()
        {
            if (_currentConfig?.parameters.Count > 0)
            {
                SetComponentVisibilities(false, true);
                SetVisibility(_isOpen, true, false);
            }
            else
            {
                SetVisibility(false, false, false);
                SetComponentVisibilities(true, false, false);
            }
        }

        /// <summary>
        /// Fades the add button and the bottom button row in or out, and reports the add button
        /// state to the action handler. When fade is false, the duration is zero and the change is
        /// instant.
        /// </summary>
        private void SetComponentVisibilities(bool showAddParams, bool showButtons, bool fade = true)
        {
            _addParametersButton.FadeToAndSetInteractive(showAddParams ? OpaqueAlpha : TransparentAlpha,
                showAddParams, ref _addParamsTweener,
                fade ? FadeDuration : InstantDuration, Ease.Linear);

            _buttonContainer.FadeToAndSetInteractive(showButtons ? OpaqueAlpha : TransparentAlpha,
                showButtons, ref _bottomButtonsTweener,
                fade ? FadeDuration : InstantDuration,
                Ease.Linear);

            _actionHandler.OnSetAddButton(showAddParams);

            if (showAddParams)
            {
                // This passes save as true, so the clamped position becomes the stored drag bar
                // position that GetDragBarPosition returns later.
                SetVerticalPosition(MaxBarPosition);
            }

            _addParametersButton.style.display = showAddParams ? DisplayStyle.Flex : DisplayStyle.None;
            // In SFE mode the button row and the drag bar stay hidden whatever showButtons asks
            // for.
            _buttonContainer.style.display = _isSfeMode ? DisplayStyle.None : DisplayStyle.Flex;

            _addParametersButton.SetEnabled(showAddParams);
            _buttonContainer.SetEnabled(!_isSfeMode);

            if (_currentConfig == null)
            {
                return;
            }

            // The drag bar is only shown when the config has parameters, and nothing changes
            // before any config has arrived.
            SetDragBarVisibility(_currentConfig.parameters.Count > 0, fade);
        }

        private void SetDragBarVisibility(bool isVisible, bool fade = true)
        {
            _dragBarButton.style.display = _isSfeMode ? DisplayStyle.None : DisplayStyle.Flex;

            _dragBarButton.FadeToAndSetInteractive(isVisible ? OpaqueAlpha : TransparentAlpha, isVisible,
                ref _dragBarTweener,
                fade ? FadeDuration : InstantDuration,
                Ease.Linear);
        }

        #endregion

        #region Visibility

        private void OnSFEStarted()
        {
            _isSfeMode = true;
            OnLhmVisibility(false);
            SetVisibility(false, true, false);
            SetComponentVisibilities(false, false, false);
        }

        private void OnSfeFinished()
        {
            _isSfeMode = false;
        }

        /// <summary>
        /// Slides the container, the button row, the add-parameters container and the drag area
        /// together to a left offset of 330 or 0. It starts from the container's current left. When
        /// the slide ends, a new tile size is pushed because the grid width has changed.
        /// </summary>
        private void OnLhmVisibility(bool isShowing)
        {
            var toValue = isShowing ? 330f : 0f;

            DOTween.To(value =>
                {
                    _container.style.left = value;
                    _buttonContainer.style.left = value;
                    _addParametersContainer.style.left = value;
                    _dragArea.style.left = value;
                }, _container.style.left.value.value, toValue, FadeDuration)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => { _onTileSizeChangeSubject.OnNext(GetTileSize(_grid.worldBound.width,
                    _grid.worldBound.height,
                    _grid.childCount + 1)); })
                .SetAutoKill(true);
        }

        private void OnSettingsSelected()
        {
            // Both the settings button and the add-parameters button end here, and they toggle the
            // data tile config inside the default layout page.
            var dataPage = _uiManager.GetElement<DefaultLayoutPage>();
            var layoutPageComponent = dataPage.GetPageComponent<DefaultLayoutPageComponent>();
            layoutPageComponent.ToggleDataTileConfig();
        }

        /// <summary>
        /// Returns the stored drag bar percentage, or 70 when none has been saved.
        /// </summary>
        private float GetDragBarPosition()
        {
            var defaultPosition = DefaultDragBarPercentage;

            if (PlayerPrefs.HasKey(DataTilesDragBarPosition))
            {
                defaultPosition = PlayerPrefs.GetFloat(DataTilesDragBarPosition);
            }

            return defaultPosition;
        }

        #endregion
        
        #region Tiles

        

        #region Set Tiles
        
        /// <summary>
        /// A null config is ignored. An empty config clears every tile and returns to the
        /// add-button state. Any other config shows the panel if it is closed and then rebuilds
        /// every tile from scratch.
        /// </summary>
        private void OnDataTilesUpdate(DataTileConfig config)
        {
            if (config == null)
            {
                return;
            }

            _currentConfig = config;

            if (_currentConfig.parameters.Count == 0)
            {
                ResetToZero();
                return;
            }
            
            
            if (!_isOpen)
            {
                SetVisibility(true, true, false);
                SetComponentVisibilities(true, true);
            }
            SetDragBarVisibility(true);

            CreateAllDataTiles();
        }

        /// <summary>
        /// Passing save as true to SetVisibility stores the hidden flag as 1, so
        /// OnShowBottomeDataTilesContainer later restores the panel hidden. The add button is
        /// offered only when DataTileOptionsPage is not active.
        /// </summary>
        private void ResetToZero()
        {
            RemoveAllDataTiles();
            SetDragBarVisibility(false);
            SetComponentVisibilities(!_uiManager.CheckActive<DataTileOptionsPage>(), false, false);
            SetVisibility(false, false);
        }


        /// <summary>
        /// Disposes each tile controller and clears the grid. The drop bar is moved to the drag
        /// area first so that clearing the grid does not take it, then added back to the grid.
        /// Adding an element to a new parent in UI Toolkit removes it from the old one.
        /// </summary>
        private void RemoveAllDataTiles()
        {
            if (_controllers.Count == 0)
            {
                return;
            }

            _dragArea.Add(_dropBar);
            foreach (var controller in _controllers)
            {
               controller.Dispose();
            }

            _grid.RemoveAllChildren();
            _grid.Add(_dropBar);
        }


        /// <summary>
        /// In SFE mode the config order is kept. Otherwise each parameter is ordered by its
        /// position in _sortOrder, where IndexOf gives -1 for values not in the list, so those come
        /// first. OrderBy is stable, so ties keep the config order.
        /// </summary>
        private List<ShotParameter> GetSortedShotParameters()
        {
            if (_isSfeMode)
            {
                return _currentConfig.parameters;
            }

            var sortedShotParameters = _currentConfig.parameters
                .OrderBy(param => _sortOrder.IndexOf(param.GetHashCode())).ToList();

            return sortedShotParameters;
        }

        /// <summary>
        /// After the rebuild, the stored drag bar position is applied again. That also pushes a
        /// fresh tile size to the new tiles. If tiles exist while the add button is displayed, the
        /// view switches to the button row and shows the panel.
        /// </summary>
        private void CreateAllDataTiles()
        {
            RemoveAllDataTiles();

            _controllers = new List<DataTileController>();
            foreach (var shotParameter in GetSortedShotParameters())
            {
                CreateDataTile(shotParameter);
            }
            
            SetVerticalPosition(GetDragBarPosition());
            if (_controllers.Count > 0 && _addParametersButton.style.display == DisplayStyle.Flex)
            {
                _isVisible = true;
                SetComponentVisibilities(false, true);
                SetVisibility(true, true, false);
            }
        }

        /// <summary>
        /// Each tile is named after its shot parameter. Its size, removal and drag-start
        /// subscriptions are added to the controller's Disposables, so they are tied to that
        /// controller's lifetime.
        /// </summary>
        private void CreateDataTile(ShotParameter shotParameter)
        {
            var tileElement = _prefabLoaderFactory.CreateUIElement(_prefabPath);
            tileElement.name = $"{shotParameter}";
            var controller = _factory.Create(tileElement, shotParameter);
            _controllers.Add(controller);
            _grid.Add(tileElement);

            //Subscribers
            _onTileSizeChangeSubject
                .AsObservable()
                .Subscribe(size =>
                {
                    controller.SetToSize(size);
                }).AddTo(controller.Disposables);

            controller
                .OnShotPrameterRemovedObservable
                .Subscribe(OnShotParameterRemoved)
                .AddTo(controller.Disposables);

            controller.OnStartDragObservable.Subscribe(OnStartDragTile).AddTo(controller.Disposables);
        }

        /// <summary>
        /// Removal goes through the action handler. Reapplying the stored bar position then
        /// recomputes the tile size.
        /// </summary>
        private void OnShotParameterRemoved(ShotParameter shotParameter)
        {
            _actionHandler.RemoveParameter(shotParameter);
            SetVerticalPosition(GetDragBarPosition());
        }

        #endregion

        #region Dragging Tiles

        /// <summary>
        /// Maps a point in grid space to a cell, using the dragged tile's resolved size for every
        /// cell. For example, with the grid's offset at 0 and 120 by 120 tiles, the point (250,
        /// 130) gives column 2 and row 1.
        /// </summary>
        private Vector2Int GetRowColumn(Vector2 pos)
        {
            var offsetX = _grid.localBound.xMin;
            var offsetY = _grid.localBound.yMin;

            float tileWidth = _draggedTile.resolvedStyle.width;
            float tileHeight = _draggedTile.resolvedStyle.height;
            int column = (int) ((pos.x - offsetX) / tileWidth);
            int row = (int) ((pos.y - offsetY) / tileHeight);

            return new Vector2Int(column, row);
        }

        /// <summary>
        /// Finds the tile nearest the dragged tile in the grid row under the pointer, ignoring the
        /// drop bar. It sets _closestChild and _indexBefore for the drop, and decides through
        /// DragDeleted whether releasing now deletes the tile.
        /// </summary>
        private void IsOverDroppableLocation()
        {
            var center = _draggedTile.worldBound.center;
            var rowColumn = GetRowColumn(_grid.ScreenToLocal(_inputCoordinator.InvertedMousePosition));
            var row = rowColumn.y;

            var necessaryDistance = float.PositiveInfinity;
            _closestChild = null;
            var nearRows = _grid
                .Children()
                .Where(x => x != _dropBar && GetRowColumn(x.localBound.center).y == row).ToList();

            // No tile shares the pointer's row, so the drop target falls back to the last tile. In
            // this case the delete area only deletes when this is the last parameter.
            if (nearRows.Count == 0)
            {
                var lastTile = _controllers.Last();
                _closestChild = lastTile.DraggableContainer;

                var deleteCenter = _deleteArea.worldBound;
                if (deleteCenter.Contains(_draggedTile.worldBound.center) && _currentConfig.parameters.Count == 1)
                {
                    // Delete when hover
                    _dataTileController.DragDeleted = true;
                    _draggedTile.FadeToAndSetInteractive(DeleteAlpha, true, ref _draggedTileTweener, FadeDuration,
                        Ease.Linear);
                    _dropBar.SetDisplay(false);
                }
                else
                {
                    _dataTileController.DragDeleted = false;
                    _draggedTile.SetOpacity(OpaqueAlpha);
                    _indexBefore = false;
                }

                return;
            }


            // Loop over each element and measure its distance to the new center below.
            foreach (var otherEle in nearRows)
            {
                var dist = Vector2.Distance(center, otherEle.worldBound.center);
                if (dist < necessaryDistance)
                {
                    necessaryDistance = dist;
                    _closestChild = otherEle;
                }
            }

            _dataTileController.DragDeleted = false;
            var deleteY = _deleteArea.worldBound;
            // Inside the delete area, the tile is marked deleted and fades to half alpha, unless
            // it is 500 or more from the nearest tile while other parameters remain.
            if (deleteY.Contains(_draggedTile.worldBound.center))
            {
                if (necessaryDistance >= MaxTileDistance && _currentConfig.parameters.Count != 1)
                {
                    _draggedTile.SetOpacity(OpaqueAlpha);
                }
                else
                {
                    _dataTileController.DragDeleted = true;
                    _draggedTile.FadeToAndSetInteractive(DeleteAlpha, true, ref _draggedTileTweener,
                        FadeDuration,
                        Ease.Linear);
                    _dropBar.SetDisplay(false);
                    return;
                }
            }
            else
            {
                _draggedTile.SetOpacity(OpaqueAlpha);
            }

            if (_closestChild == null)
            {
                return;
            }

            // The drop goes before the nearest tile when the dragged tile's center is at or left
            // of that tile's center.
            _indexBefore = center.x <= _closestChild.worldBound.center.x;
        }

        private void PositionDropBar()
        {
            var dropPos = _indexBefore
                ? _closestChild.localBound.min
                : new Vector2(_closestChild.localBound.xMax, _closestChild.localBound.yMin);

            _dropBar.style.height = _onTileSizeChangeSubject.Value;
            _dropBar.SetPosition(dropPos);
            _dropBar.SetDisplay(true);
        }

        private void ClearDropBar()
        {
            _dropBar.SetDisplay(false);
        }

        /// <summary>
        /// Ignored in SFE mode. Otherwise it records the controller, its draggable container and
        /// its grab offset, lets the drag area catch the pointer, and tilts the tile by -22
        /// degrees.
        /// </summary>
        private void OnStartDragTile(DataTileController controller)
        {
            if (_isSfeMode)
            {
                return;
            }

            _dataTileController = controller;
            _draggedTile = _dataTileController.DraggableContainer;
            _tileOffset = _dataTileController.Offset;

            _dragArea.pickingMode = PickingMode.Position;

            _draggedTile.Rotation(DragRotationAngle);
        }

        private void OnDragTile(Vector2 localPosition)
        {
            if (_draggedTile == null)
            {
                return;
            }

            // On the first move the tile is moved out of the grid into the drag area with absolute
            // position. No drop test runs on that move. Each later move repositions the tile and
            // runs IsOverDroppableLocation again.
            if (_draggedTile.parent != _dragArea)
            {
                _dragArea.Add(_draggedTile);
                _draggedTile.style.position = Position.Absolute;
                localPosition -= _tileOffset;
                _draggedTile.SetPosition(localPosition);
                return;
            }

            localPosition -= _tileOffset;
            _draggedTile.SetPosition(localPosition);
            IsOverDroppableLocation();
        }

        private void OnEndDragTile()
        {
            if (_isSfeMode)
            {
                return;
            }

            if (_draggedTile == null)
            {
                return;
            }

            ClearDropBar();

            // The order only changes when a target was found, the tile is not being deleted, and
            // it actually left the grid. A click without any movement leaves it in the grid.
            if (_closestChild != null && !_dataTileController.DragDeleted && _draggedTile.parent == _dragArea)
            {
                var controller = _controllers.First(x => x.Container == _closestChild);
                MoveShotParameterSort(_dataTileController.ShotParameter.GetHashCode(),
                    controller.ShotParameter.GetHashCode(),
                    _indexBefore);
                CreateAllDataTiles();
            }

            // A deleted tile is removed from the config and from the action handler, and then
            // closed. Otherwise the tile goes back into the grid with relative position and
            // cleared offsets, and its tilt is undone.
            if (_dataTileController.DragDeleted)
            {
                _currentConfig.parameters.Remove(_dataTileController.ShotParameter);
                OnShotParameterRemoved(_dataTileController.ShotParameter);
                _dataTileController.CloseTile();
            }
            else
            {
                if (_draggedTile.parent == _dragArea)
                {
                    _grid.Add(_draggedTile);
                    _draggedTile.style.position = Position.Relative;
                    _draggedTile.style.left = StyleKeyword.Auto;
                    _draggedTile.style.top = StyleKeyword.Auto;
                    _draggedTile.style.right = StyleKeyword.Auto;
                    _draggedTile.style.bottom = StyleKeyword.Auto;
                }

                _draggedTile.Rotation(DragEndRotationAngle);
                _draggedTile.MarkDirtyRepaint();
            }

            _dataTileController = null;
            _draggedTile = null;
            _tileOffset = Vector2.negativeInfinity;

            _dragArea.pickingMode = PickingMode.Ignore;

            // The state is reset before the grid is rebuilt from the changed config. If no
            // parameters are left, the panel returns to its empty state.
            if (_currentConfig.parameters.Count == 0)
            {
                ResetToZero();
            }
            else
            {
                CreateAllDataTiles();
            }
        }

        /// <summary>
        /// Resizing and tile dragging both run from the same pointer stream. The screen position is
        /// converted into drag-area space before it moves the tile.
        /// </summary>
        private void OnPointerMove(Vector2 pos)
        {
            if (_isResizing)
            {
                OnDragBar(pos);
            }

            if (_draggedTile == null)
            {
                return;
            }

            var localPoint = _dragArea.ScreenToLocal(pos);
            _positionDot.SetPosition(localPoint);
            OnDragTile(localPoint);
        }

        /// <summary>
        /// Every left-button release ends a resize and turns tile pointer events back on, whether
        /// or not a tile was being dragged.
        /// </summary>
        private void OnPointerUp(Vector2 pos)
        {
            _isResizing = false;
            TogglePointerEventsOnTiles(false);

            if (_draggedTile == null)
            {
                return;
            }

            OnEndDragTile();
        }

        #endregion

        #endregion

        #region Drag Bar

        /// <summary>
        /// The value is written straight into DisablePointerEvents, so passing true turns tile
        /// pointer events off. OnStartDragBar passes true and OnPointerUp passes false.
        /// </summary>
        private void TogglePointerEventsOnTiles(bool enabled)
        {
            _controllers.ForEach(controller => { controller.DisablePointerEvents = enabled; });
        }

        private void OnStartDragBar(PointerDownEvent evt)
        {
            _isResizing = true;
            TogglePointerEventsOnTiles(true);
        }

        private void OnDragBar(Vector2 pos)
        {
            if (!_isResizing)
            {
                return;
            }

            CalculatePercentageAndSet(pos);
        }

        /// <summary>
        /// Turns the pointer's y position into a percentage of the screen height and clamps it to
        /// 55 to 83. For example, with a height of 1080, y = 864 gives 80%, and y = 1000 gives
        /// 92.6%, which is clamped to 83.
        /// </summary>
        private void CalculatePercentageAndSet(Vector2 pos)
        {
            float height = _screenCoordinator.CurrentResolution.y;
            float percentage = pos.y / height * 100f;
            percentage = Mathf.Clamp(percentage, MinDragBar, MaxDragBar);
            SetVerticalPosition(percentage);
        }

        /// <summary>
        /// Sets the container top as a percentage and tells the action handler about it. Once the
        /// grid is initialized, it pushes a new tile size for the grid's child count plus one. The
        /// clamp applies only while visible, which lets Hide move the container to 100%.
        /// </summary>
        private void SetVerticalPosition(float pos, bool save = true)
        {
            if (_isVisible)
            {
                pos = Mathf.Clamp(pos, MinDragBar, MaxDragBar);
            }

            if (save)
            {
                PlayerPrefs.SetFloat(DataTilesDragBarPosition, pos);
            }

            _container.style.top = new Length(pos, LengthUnit.Percent);
            _actionHandler.OnDragBarPositionChanged(pos);
            if (!_grid.IsInitialized())
            {
                return;
            }

            _onTileSizeChangeSubject.OnNext(GetTileSize(_grid.worldBound.width, _grid.worldBound.height,_grid.childCount + 1));
        }
   

        #endregion

        #region Show/Hide

        /// <summary>
        /// Searches by bisection for a side length that fits n tiles in a w by h area. For example,
        /// with w = 400, h = 200 and n = 3, it tries 200 (2 tiles), then 100 (8), then 150 (2),
        /// then 125 (3 tiles, a match). It then returns min(400/3, 200/1) = 133.3.
        /// </summary>
        private float GetTileSize(float w, float h, int n, int maxIterations = 1000)
        {
            // The search starts with low as the larger side and high as 0. The names are swapped
            // against their values: a larger tileCount means side is too small, so high moves up
            // towards it.
            var low = Math.Max(w, h);
            float high = 0;
            
            float tolerance = 0.000001f; // Smaller tolerance for more accuracy

            for (var i = 0; i < maxIterations; i++)
            {
                var side = (high + low) * 0.5f;
                // This is the number of whole tiles of this side that fit the area. It can only stay
                // the same or drop as side grows, and that is what makes the bisection valid.
                var tileCount = Mathf.FloorToInt(w / side) * Mathf.FloorToInt(h / side);

                // Check for convergence
                if (Math.Abs(low - high) < tolerance || tileCount == n)
                {
                    // Final fine-tuning to adjust width and height perfectly
                    return Mathf.Min(w / Mathf.Floor(w / side),
                        h / Mathf.Floor(h / side));
                }

                if (tileCount > n)
                {
                    high = side;
                }
                else
                {
                    low = side;
                }
            }

            // Fallback in case we don't converge within max iterations
            return Mathf.Min(w / Mathf.Floor(w / high),
                h / Mathf.Floor(h / high));
        }

        /// <summary>
        /// Inverts _isVisible and saves the result, unless an arrow animation is still running.
        /// </summary>
        private void OnToggleVisibility()
        {
            SetVisibility(!_isVisible);
        }

        /// <summary>
        /// Sets _isVisible before Hide or Show runs, and starts the arrow rotation, which blocks
        /// further changes until it finishes. When save is true, the hidden flag is stored for
        /// OnShowBottomeDataTilesContainer.
        /// </summary>
        private void SetVisibility(bool isVisible, bool fade = true, bool save = true)
        {
            if (!_isCanChange)
            {
                return;
            }

            _isVisible = isVisible;

            // Here we trigger "show" and "hide" as well as play the animation of the expansion toggle button.
            if (!isVisible)
            {
                Hide(fade);
                AnimateClose();
                if (save)
                {
                    PlayerPrefs.SetInt(DataTilesIsHidden, 1);
                }
            }
            else
            {
                Show(fade);
                AnimateOpen();
                if (save)
                {
                    PlayerPrefs.SetInt(DataTilesIsHidden, 0);
                }
            }
        }

        public override void Hide(bool fade = true)
        {
            // Any running hide tween is finished first and a running show tween is stopped, so two
            // tweens never drive the container top at once.
            if (_showTween != null && _showTween.IsActive())
            {
                _showTween.Kill();
            }

            if (_hideTween != null && _hideTween.IsActive())
            {
                _hideTween.Pause();
                _hideTween.Complete();
            }

            var toValue = 100f;

            _buttonContainer.SetDisplay(true);

            // Each frame of the tween calls SetVerticalPosition without saving, so the tile size
            // follows the container down. The hide takes 0.5 seconds when fading and is instant
            // otherwise.
            _hideTween = DOTween.To(() => _container.style.top.value.value,
                    value => { SetVerticalPosition(value, false); }, toValue, fade ? HideShowFadeDuration : 0f)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => { SetVerticalPosition(toValue, false); });

            _grid.FadeToAndSetInteractive(TransparentAlpha, true, ref _gridTween, FadeDuration, Ease.Linear);
        }

        /// <summary>
        /// Animates the container top back to the stored position, capped at 83, over 0.25 seconds
        /// when fading. Any running hide tween is stopped first, and any running show tween is
        /// completed first.
        /// </summary>
        public override void Show(bool fade = false, bool instant = false)
        {
            if (_hideTween != null && _hideTween.IsActive())
            {
                _hideTween.Kill();
            }

            if (_showTween != null && _showTween.IsActive())
            {
                _showTween.Pause();
                _showTween.Complete();
            }

            _buttonContainer.SetDisplay(true);

            var toValue = Mathf.Min(MaxDragBar, GetDragBarPosition()); // Start position.

            _showTween = DOTween.To(() => _container.style.top.value.value,
                    value => { SetVerticalPosition(value, false); }, toValue, fade ? FadeDuration : InstantDuration)
                .SetEase(Ease.OutCubic);

            _grid.FadeToAndSetInteractive(OpaqueAlpha, true, ref _gridTween, FadeDuration, Ease.Linear);
        }

        #endregion

        #region Animations

        /// <summary>
        /// Does nothing while an arrow tween runs or when the panel is already open. Otherwise it
        /// turns the icon from 0 to 180 degrees and locks SetVisibility until the tween completes
        /// and _isOpen becomes true.
        /// </summary>
        private void AnimateOpen()
        {
            if (_isAnimating || _isOpen)
            {
                return;
            }

            _isAnimating = true;
            _isCanChange = false;
            _expandButtonIcon.Rotation(RotationClosed);
            _expandButtonIcon.RotateToAndSetInteractivity(RotationToOpen, true, ref _arrowTween, AnimationDuration,
                Ease.OutCubic);

            _arrowTween.OnComplete(() =>
            {
                _isCanChange = true;
                _isAnimating = false;
                _isOpen = true;
            });
        }

        /// <summary>
        /// The mirror of AnimateOpen. It starts from 180 degrees, rotates toward -180, and clears
        /// _isOpen when the tween completes.
        /// </summary>
        private void AnimateClose()
        {
            if (_isAnimating || !_isOpen)
            {
                return;
            }

            _isAnimating = true;
            _isCanChange = false;
            _expandButtonIcon.Rotation(RotationOpen);
            _expandButtonIcon.RotateToAndSetInteractivity(RotationToClosed, true, ref _arrowTween, AnimationDuration,
                Ease.OutCubic);

            _arrowTween.OnComplete(() =>
            {
                _isCanChange = true;
                _isAnimating = false;
                _isOpen = false;
            });
        }

        #endregion

        #region SFE

        /// <summary>
        /// For SFE, the panel appears instantly at the stored position, slides back to left offset
        /// 0, and hides the add button, the button row and the drag bar instantly.
        /// </summary>
        private void OnEnableTilesForSfe()
        {
            Show(false);
            OnLhmVisibility(false);
            SetComponentVisibilities(false, false, false);
            SetDragBarVisibility(false, false);
        }

        /// <summary>
        /// Unlike the data source's percentage, this value is saved as the stored drag bar
        /// position.
        /// </summary>
        private void OnSetDataForSfe(float size)
        {
            SetVerticalPosition(size);
        }

        private void OnDisableTilesForSfe()
        {
            Hide();
        }

        #endregion

        #region Pa session

        /// <summary>
        /// Shows the panel and stores the hidden flag as 0.
        /// </summary>
        private void OnStartPASession()
        {
            SetVisibility(true);
        }

        #endregion

        #region DI

        /// <summary>
        /// Rebuilds every tile so they display under the new polarity setting.
        /// </summary>
        private void OnPolaritySystemChange(Polarity pole)
        {
            CreateAllDataTiles();
        }

        /// <summary>
        /// Some dependencies arrive later through the injection coordinator's callback. Until it
        /// runs, _uiManager and _sfeDataSource stay null, and ResetToZero and OnSettingsSelected
        /// need _uiManager.
        /// </summary>
        [Inject]
        private void Inject(
            IBottomDataTilesDataSource dataTilesCoordinator,
            InjectionCoordinator injectionCoordinator,
            IBottomDataTilesControllerLhmDataSource lhmDataSource,
            IBottomDataTilesActionHandler actionHandler,

            InputCoordinator inputCoordinator,
            global::Tools.Screens.ScreenCoordinator screenCoordinator,
            BottomDataTilesControllerFactory factory,
            PrefabLoaderFactory prefabLoaderFactory,
            LeftMenuDataAggregator leftMenuDataAggregator,

            ISfeBottomTileActionHandler sfeBottomTileActionHandler)
        {
            _dataTilesDataSource = dataTilesCoordinator;
            _inputCoordinator = inputCoordinator;
            _screenCoordinator = screenCoordinator;
            _factory = factory;
            _prefabLoaderFactory = prefabLoaderFactory;

            _lhmDataSource = lhmDataSource;
            _actionHandler = actionHandler;
            _leftMenuDataAggregator = leftMenuDataAggregator;


            _sfeBottomTileActionHandler = sfeBottomTileActionHandler;
            _sfeBottomTileActionHandler.OnSetDataTileSizeForSfeObservable.Subscribe(OnSetDataForSfe).AddTo(this);
            _sfeBottomTileActionHandler.OnEnableTilesForSfeObservable.Subscribe(OnEnableTilesForSfe).AddTo(this);
            _sfeBottomTileActionHandler.OnDisableTilesForSfeObservable.Subscribe(OnDisableTilesForSfe).AddTo(this);

            // Once the UI manager, the SFE data source and the multi-monitor component are all
            // available, this subscribes to display changes and SFE start and finish. Activating
            // the gamer testing workflow also counts as an SFE start, and showing the main menu
            // counts as an SFE finish.
            injectionCoordinator
                .Inject<UiManager, IBottomDataTilesSFEDataSource, MonitorSelection.MultiMonitorComponent>(
                    (uiManager, sfeDataSource, component) =>
                    {
                        _uiManager = uiManager;
                        _sfeDataSource = sfeDataSource;

                        component.OnDisplayIndexChangeObservable
                            .ObserveOnMainThread()
                            .Subscribe(OnDisplayIndexChange)
                            .AddTo(this);
                    
                        _sfeDataSource.onSfeStartObservable.Subscribe(_ => { OnSFEStarted(); }).AddTo(this);
                        _sfeDataSource.onSfeFinishedObservable.Subscribe(_ => { OnSfeFinished(); }).AddTo(this);
                        Observable.FromEvent<Action>(
                                handler => OnSFEStarted,
                                h => EventManager.Instance.GetEvent<OnActivateGamerTestingWorkflowEvent>().simpleEvent +=
                                    h,
                                h => EventManager.Instance.GetEvent<OnActivateGamerTestingWorkflowEvent>().simpleEvent -=
                                    h)
                            .ObserveOnMainThread()
                            .Subscribe()
                            .AddTo(this);
                    
                        Observable.FromEvent<Action>(
                                handler => OnSfeFinished,
                                h => EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += h,
                                h => EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= h)
                            .ObserveOnMainThread()
                            .Subscribe()
                            .AddTo(this);
                    });
        }

        /// <summary>
        /// A display index of -1 is ignored. Any other value moves this document's panel to that
        /// display and asks for a repaint.
        /// </summary>
        private void OnDisplayIndexChange(Vector2Int values)
        {
            if (values.x == -1)
            {
                return;
            }

            _uiDocument.panelSettings.targetDisplay = values.x;
           
            _uiDocument.rootVisualElement.MarkDirtyRepaint();
        }

        #endregion
    }
}
