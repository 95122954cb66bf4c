/*
 * Lets the user switch data tiles between a one-column list layout and a two-column tile layout,
 * and saves the choice through SaveLibrary. Awake loads the saved config, restores the two toggles
 * without firing their listeners, and places the panel by the left menu's visibility; Start then
 * applies the saved layout. A toggle turning on saves the config and relays out all four tile
 * containers. Closing fades the panel out and destroys the page when the fade completes.
 */
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UiManagment.Pages;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class DataTileOptionsPageComponent : OutsideClickComponent, IPageComponent
    {
        /// <summary>
        /// Found among the children in Awake; SetLowerPanelTilesEvent is forwarded to it.
        /// </summary>
        private DataTileConfigDataModelComponent _dataTileConfigDataModelComponent;
        [SerializeField] private Button _closeBackground;
        [SerializeField] private RectTransform _panel;
        [SerializeField] private Toggle _listViewToggle;
        [SerializeField] private Toggle _tileViewToggle;
        [SerializeField] private GridLayoutGroup _clubContainer;
        [SerializeField] private GridLayoutGroup _ballContainer;
        [SerializeField] private GridLayoutGroup _flightContainer;
        [SerializeField] private GridLayoutGroup _shotGroupContainer;
        [SerializeField] private VerticalLayoutGroup _typesOfTilesLayoutGroup;
        [SerializeField] private VerticalLayoutGroup _clubOfTilesLayoutGroup;
        [SerializeField] private VerticalLayoutGroup _groupTilesLayout;

        private DataTileConfigDataModel _dataTileConfigDataModel;
        /// <summary>
        /// Holds isTileViewEnabled; changes are persisted by writing the whole
        /// _dataTileConfigDataModel.
        /// </summary>
        private DataTileConfig _dataTileConfig;

        private IUiManager _uiManager;
        private SaveLibrary _saveLibrary;
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// List cells are 340 by 33 in one column; tile cells are 167 by 79 in two columns.
        /// </summary>
        private readonly Vector2 ListRectSize = new Vector2(340, 33);
        private readonly Vector2 TileRectSize = new Vector2(167, 79);
        private const int ListColumnCount = 1;
        private const int TileColumnCount = 2;
        /// <summary>
        /// Top padding values for _groupTilesLayout in list and tile layouts.
        /// </summary>
        private const int GroupListPadding = -20;
        private const int GroupTilesPadding = -60;
        /// <summary>
        /// Spacing values for the type and club parent layout groups in each layout.
        /// </summary>
        private const float ListTypeSpacing = 350;
        private const float TileTypeSpacing = 400;
        private const float ListClubSpacing = 490;
        private const float TileClubSpacing = 525;
        private const float AnimationDuration = 0.5f;
        /// <summary>
        /// X positions of the panel, chosen by whether the left menu is visible.
        /// </summary>
        private const float ExpendedPosition = 345;
        private const float CollapsedPosition = 18;

        private LeftMenuDataAggregator _dataSource;

        [Inject]
        private void Constructor(IUiManager uiManager, SaveLibrary saveLibrary, LeftMenuDataAggregator dataSource)
        {
            _uiManager = uiManager;
            _saveLibrary = saveLibrary;
            _dataSource = dataSource;
        }

        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(_closeBackground, _listViewToggle, _tileViewToggle, _clubContainer, _ballContainer, _flightContainer, _shotGroupContainer, _typesOfTilesLayoutGroup);
        }

        private void Awake()
        {
            // This CanvasGroup on _panel is what ShowAnimation and HideAnimation fade.
            _panel.TryGetComponent(out _canvasGroup);
            _dataTileConfigDataModelComponent = GetComponentInChildren<DataTileConfigDataModelComponent>();
            _dataTileConfigDataModel = _saveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as DataTileConfigDataModel;
            _dataTileConfig = _dataTileConfigDataModel.GetConfig() as DataTileConfig;

            // Removed again in OnDestroy.
            EventManager.Instance.GetEvent<SetLowerPanelTilesEvent>().simpleEvent += SetPerformanceFittingTiles;

            _listViewToggle.onValueChanged.AddListener(OnSetListView);
            _tileViewToggle.onValueChanged.AddListener(OnSetTileView);

            _closeBackground.onClick.AddListener(Close);

            _dataTileConfigDataModelComponent?.Initialize();

            // SetIsOnWithoutNotify restores the saved state without calling OnSetListView or
            // OnSetTileView, which would rewrite the save.
            _tileViewToggle.SetIsOnWithoutNotify(_dataTileConfig.isTileViewEnabled);
            _listViewToggle.SetIsOnWithoutNotify(!_dataTileConfig.isTileViewEnabled);

            SetPanelBottomBound();
        }

        private void Start()
        {
            // Applied in Start, after Awake has loaded the config; false gives the list layout,
            // true the tile layout.
            if (_dataTileConfig.isTileViewEnabled == false)
            {
                SetListView();
                return;
            }

            SetTileView();
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<SetLowerPanelTilesEvent>().simpleEvent -= SetPerformanceFittingTiles;

            _listViewToggle.onValueChanged.RemoveListener(OnSetListView);
            _tileViewToggle.onValueChanged.RemoveListener(OnSetTileView);

            _closeBackground.onClick.RemoveListener(Close);
        }

        private void OnEnable()
        {
        }

        public void OnCloseDatTileOptions()
        {
            _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().HideDataTileConfig();
        }

        public void SetPerformanceFittingTiles()
        {
            _dataTileConfigDataModelComponent.SetPerformanceFlowParameters();
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        public void ShowAnimation()
        {
            // Alpha is reset to 0 first so the fade always runs from hidden to fully visible over
            // 0.5 seconds.
            _canvasGroup.alpha = 0;

            _canvasGroup.DOFade(1f, AnimationDuration);
        }

        public void HideAnimation()
        {
            // The UI manager is told of the hide at once; the page is destroyed only in the fade's
            // completion callback.
            _uiManager.OnHideComponentView(typeof(DataTileOptionsPage).ToString());
            _canvasGroup.DOFade(0, AnimationDuration).OnComplete(() => { _uiManager.DestroyPage<DataTileOptionsPage>(); });
        }

        private void OnSetListView(bool isOn)
        {
            // Only the toggle turning on acts, so one switch writes the save once rather than once
            // per toggle.
            if (isOn)
            {
                _dataTileConfig.isTileViewEnabled = false;
                _saveLibrary.WriteJson(_dataTileConfigDataModel);
                SetListView();
            }
        }

        private void OnSetTileView(bool isOn)
        {
            if (isOn)
            {
                _dataTileConfig.isTileViewEnabled = true;
                _saveLibrary.WriteJson(_dataTileConfigDataModel);
                SetTileView();
            }
        }

        protected override void Close()
        {
            HideAnimation();
        }

        private void SetListView()
        {
            CreateListGroup(_clubContainer);
            CreateListGroup(_ballContainer);
            CreateListGroup(_flightContainer);
            CreateListGroup(_shotGroupContainer);
        }

        private void SetTileView()
        {
            CreateGridGroup(_clubContainer);
            CreateGridGroup(_ballContainer);
            CreateGridGroup(_flightContainer);
            CreateGridGroup(_shotGroupContainer);
        }

        /// <summary>
        /// Sets the container's cell size and columns and the shared parent spacing and padding,
        /// then calls SetListType on each child with a DataTileTransformComponent; children without
        /// one are skipped.
        /// </summary>
        private void CreateListGroup(GridLayoutGroup container)
        {
            container.cellSize = ListRectSize;
            container.constraintCount = ListColumnCount;

            _typesOfTilesLayoutGroup.spacing = ListTypeSpacing;
            _clubOfTilesLayoutGroup.spacing = ListClubSpacing;
            _groupTilesLayout.padding.top = GroupListPadding;

            for (int i = 0; i < container.transform.childCount; i++)
            {
                Transform child = container.transform.GetChild(i);

                if (child == null) continue;

                var configComponent = child.GetComponent<DataTileTransformComponent>();

                configComponent?.SetListType();
            }
        }

        /// <summary>
        /// The tile counterpart of CreateListGroup; it calls SetTileType on every child's
        /// DataTileTransformComponent.
        /// </summary>
        private void CreateGridGroup(GridLayoutGroup container)
        {
            container.cellSize = TileRectSize;
            container.constraintCount = TileColumnCount;

            _typesOfTilesLayoutGroup.spacing = TileTypeSpacing;

            _clubOfTilesLayoutGroup.spacing = TileClubSpacing;
            _groupTilesLayout.padding.top = GroupTilesPadding;

            for (int i = 0; i < container.transform.childCount; i++)
            {
                container.transform.GetChild(i).GetComponent<DataTileTransformComponent>().SetTileType();
            }
        }

        private void SetPanelBottomBound()
        {
            // Example: with the left menu visible the panel's x becomes 345, otherwise 18; y is
            // kept. This runs only from Awake.
            _panel.anchoredPosition = new Vector2(_dataSource.IsLhmVisible ? ExpendedPosition : CollapsedPosition, _panel.anchoredPosition.y);
        }
    }
}
