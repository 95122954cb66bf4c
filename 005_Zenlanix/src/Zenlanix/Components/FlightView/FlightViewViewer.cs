/*
 * Draws a flight view panel from data held on FlightViewRender. The saved or report configuration
 * decides between a split side-and-top layout and a single side or top pane. For that layout it
 * fills the grid labels, sizes the grass fill and places one ball-landing marker per landing
 * position. Awake wires the theme, language, view-size and marker-clearing events and picks the
 * legacy or restructured view. Start draws once and raises the flight-config-changed event after a
 * short delay. Every GenerateView call destroys the markers tracked in _endpoints before it
 * creates new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.Base;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using EventSystemEventManager = Zenlanix.EventSystem.EventManager;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Components.FlightView
{
    public class FlightViewViewer : ComponentViewBase
    {
        /// <summary>
        /// Only Awake toggles these two, and it makes them mutually exclusive.
        /// </summary>
        [SerializeField]
        private GameObject _legacyFlightView;
        [SerializeField]
        private GameObject _restructureFlightView;

        [SerializeField]
        private BallLandingPrefab _endpointPrefab;
        [SerializeField]
        private CanvasGroup _buttonCanvasGroup;

        /// <summary>
        /// _singleImage holds the one-pane Side or Top layout, and _topImage with _bottomImage form
        /// the split layout. Each has a FlightViewRawImage child whose texture is reassigned on
        /// each redraw.
        /// </summary>
        [SerializeField]
        private GameObject _singleImage;
        [SerializeField]
        private GameObject _topImage;
        [SerializeField]
        private GameObject _bottomImage;
        [SerializeField]
        private GameObject _topOverlay;
        [SerializeField]
        private GameObject _sideOverlay;

        /// <summary>
        /// HideObjectsForReport deactivates _hideObjects and activates _showObjects.
        /// HideOnPerformanceFitting fades the first _hideObjects entry that has a CanvasGroup.
        /// </summary>
        [SerializeField]
        private GameObject[] _hideObjects;
        [SerializeField]
        private GameObject[] _showObjects;
        [SerializeField]
        private Image _grassTop;
        [SerializeField]
        private Image _grassSide;
        [SerializeField]
        private Image _grassTopSplit;
        [SerializeField]
        private Image _grassSideSplit;
        [SerializeField]
        private Image _mainBackground;
        [SerializeField] private Image[] _backGrass;
        [SerializeField] private Image[] _gridBackgrounds;

        [SerializeField]
        private RectTransform _singleViewGrid;
        [SerializeField]
        private RectTransform _topViewSplitGrid;
        [SerializeField]
        private RectTransform _sideViewSplitGrid;

        [SerializeField]
        private TMP_Text _viewText;
        /// <summary>
        /// The label loops write indices 0 to 3 of every horizontal array and of the top vertical
        /// arrays, and indices 0 to 4 of the side vertical arrays. The arrays need at least four or
        /// five entries to match.
        /// </summary>
        [SerializeField]
        private TMP_Text[] _horizontalTextsTop;
        [SerializeField]
        private TMP_Text[] _verticalTextsTop;
        [SerializeField]
        private TMP_Text[] _horizontalTextsSide;
        [SerializeField]
        private TMP_Text[] _verticalTextsSide;
        [SerializeField]
        private TMP_Text[] _horizontalTextsTopSplit;
        [SerializeField]
        private TMP_Text[] _verticalTextsTopSplit;
        [SerializeField]
        private TMP_Text[] _horizontalTextsSideSplit;
        [SerializeField]
        private TMP_Text[] _verticalTextsSideSplit;
        /// <summary>
        /// Markers are created under these parents, and their local positions are offsets from the
        /// parent origin, scaled by the matching grid rect's size.
        /// </summary>
        [SerializeField]
        private Transform _sideViewEndpointParent;
        [SerializeField]
        private Transform _topViewEndpointParent;
        [SerializeField]
        private Transform _sideViewSplitEndpointParent;
        [SerializeField]
        private Transform _topViewSplitEndpointParent;

        [SerializeField]
        private RectTransform _containerRect;

        private Vector2 _startPositionOffsetMin;
        /// <summary>
        /// Set once in Awake from this object's RectTransform.offsetMin and read-only from outside.
        /// </summary>
        public Vector2 StartPositionOffsetMin { get => _startPositionOffsetMin; private set => _startPositionOffsetMin = value; }
        private bool _isReporting;

        /// <summary>
        /// Only the setter is public. SetView reads the backing field to choose ReportConfiguration
        /// over SavedConfiguration and to toggle the report objects.
        /// </summary>
        public bool IsReporting { private get => _isReporting; set => _isReporting = value; }

        private const float DelayTimeOnStart = 0.5f;
        /// <summary>
        /// Local units subtracted from each marker's x while SignatureFitState is active.
        /// </summary>
        private const float BallOffsetX = 10;
        /// <summary>
        /// The label loops run five times. Index 4 (MaxLabelSize - 1) is reached only by the side
        /// vertical labels, so the other axes show four labels.
        /// </summary>
        private const int MaxLabelSize = 5;
        private const int MinLabelSize = 4;
        private const string SideViewName = "Side View";
        private const string TopViewName = "Top View";

        private float RectBottomMinPosition;
        private const float RectBottomMin = 470f;
        private const float RectBottomMinIOS = 540f;
        private const float RectBottomMax = 0f;
        private const float MinDragBar = 55f;
        private const float MaxDragBar = 100f;
        private const float AddButtonPosition = 95f;

        private FlightViewRenderConfiguration _configuration;

        /// <summary>
        /// Holds every marker created by CreateEndpoints so that ClearEndpoints can destroy it. The
        /// list is replaced after each clear.
        /// </summary>
        private List<GameObject> _endpoints = new List<GameObject>();

        private IGenericSessionDataSource _sessionDataSource;
        /// <summary>
        /// Awake subscribes to _sessionDataSource, so it relies on this injection having run first.
        /// </summary>
        [Inject]
        private void Inject(IGenericSessionDataSource sessionDataSource)
        {
            _sessionDataSource = sessionDataSource;
        }
        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            _viewKey = "FlightView";   

            SetColor();
            StartPositionOffsetMin = GetComponent<RectTransform>().offsetMin;
            // Each event subscription made in Awake has a matching unsubscribe in OnDestroy, which
            // stops the events from calling into a destroyed component.
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColor;

            EventSystemEventManager.Instance.GetEvent<OnViewSizeChangedEvent>().simpleEvent += SetView;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += SetLanguage;
            EventSystemEventManager.Instance.GetEvent<OnViewSizeChangedEvent>().boolEvent += ShowSettingsButtons;

            // The two conditions are logical opposites, so exactly one view is active. During
            // SignatureFitState the legacy view wins regardless of the feature flag.
            _legacyFlightView.SetActive(ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>() || !FeatureFlagController.UseFlightViewRestructure);
            _restructureFlightView.SetActive(!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>() && FeatureFlagController.UseFlightViewRestructure);

            EventSystemEventManager.Instance.GetEvent<OnRemoveEndpointsOnLegacyFlightView>().simpleEvent += ClearEndpoints;
            // AddTo(this) disposes this subscription when the component is destroyed, which is why
            // OnDestroy has no matching line for it.
            _sessionDataSource.OnClearViewsObservable.Subscribe(_ => ClearEndpoints()).AddTo(this);
        }

        private void Start()
        {
            SetView();
 
            // Fires OnFlightConfigChangedEvent once, DelayTimeOnStart (0.5 s) after the first
            // draw.
            StartCoroutine(StartDelayCoroutine(DelayTimeOnStart, () => EventSystemEventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().Invoke()));

            if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
                HideOnPerformanceFitting();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (PlayerPrefs.HasKey(PlayerPrefsKeys.DataTileDragBarPosition))
            {
                var value = PlayerPrefs.GetFloat(PlayerPrefsKeys.DataTileDragBarPosition);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventSystemEventManager.Instance.GetEvent<OnViewSizeChangedEvent>().simpleEvent -= SetView;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColor;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= SetLanguage;
            EventSystemEventManager.Instance.GetEvent<OnViewSizeChangedEvent>().boolEvent -= ShowSettingsButtons;
            EventSystemEventManager.Instance.GetEvent<OnRemoveEndpointsOnLegacyFlightView>().simpleEvent -= ClearEndpoints;
        }

     

        /// <summary>
        /// Split layout: both images get their top and bottom textures and both overlays show.
        /// Labels come from the side horizontal, top vertical and top horizontal sources, and both
        /// split grass fills are sized. A null label source leaves that text unchanged, but its
        /// visibility still follows gridLabels.
        /// </summary>
        private void GenerateSideAndTopGrid(bool gridLabels)
        {
            _singleImage.gameObject.SetActive(false);
            _topImage.gameObject.SetActive(true);
            _bottomImage.gameObject.SetActive(true);

            _topImage.GetComponentInChildren<FlightViewRawImage>().texture = FlightViewRender.TopViewTexture;
            _bottomImage.GetComponentInChildren<FlightViewRawImage>().texture = FlightViewRender.BottomViewTexture;

            _sideOverlay.SetActive(true);
            _topOverlay.SetActive(true);


            // Example: for i = 0..3 all four split axes are written, and for i = 4 only the side
            // vertical label is.
            for (int i = 0; i < MaxLabelSize; i++)
            {
                if (i != (MaxLabelSize - 1))
                {
                    if (FlightViewRender.SideLabelsHorizontal != null)
                        _horizontalTextsSideSplit[i].text =
                            CorrectTranslation(FlightViewRender.SideLabelsHorizontal[i]);
                    if (FlightViewRender.TopLabelsVertical != null)
                        _verticalTextsTopSplit[i].text = CorrectTranslation(FlightViewRender.TopLabelsVertical[i]);
                    if (FlightViewRender.TopLabelsHorizontal != null)
                        _horizontalTextsTopSplit[i].text =
                            CorrectTranslation(FlightViewRender.TopLabelsHorizontal[i]); ;
                    _horizontalTextsSideSplit[i].gameObject.SetActive(gridLabels);
                    _verticalTextsTopSplit[i].gameObject.SetActive(gridLabels);
                    _horizontalTextsTopSplit[i].gameObject.SetActive(gridLabels);
                }
                // Reached for all five indices, and the text is copied as given.
                if (FlightViewRender.SideLabelsVertical != null)
                    _verticalTextsSideSplit[i].text = FlightViewRender.SideLabelsVertical[i];
                _verticalTextsSideSplit[i].gameObject.SetActive(gridLabels);
            }

            SetGrass(FlightViewRender.SideViewGrassDistance, _grassSideSplit, _sideViewSplitGrid);
            SetGrass(FlightViewRender.TopViewGrassDistance, _grassTopSplit, _topViewSplitGrid);
        }

        /// <summary>
        /// Single-pane side layout: it shows _singleImage and only the side overlay, and titles the
        /// pane with the localized "Side View" string. It fills side horizontal labels 0 to 3 and
        /// side vertical labels 0 to 4.
        /// </summary>
        private void GenerateSideGrid(bool gridLabels)
        {
            _singleImage.gameObject.SetActive(true);
            _topImage.gameObject.SetActive(false);
            _bottomImage.gameObject.SetActive(false);

            _sideOverlay.SetActive(true);
            _topOverlay.SetActive(false);

            _singleImage.GetComponentInChildren<FlightViewRawImage>().texture = FlightViewRender.TopViewTexture;
            _viewText.text = LanguageProcessor.GetString(SideViewName);

            for (int i = 0; i < MaxLabelSize; i++)
            {
                if (i != MaxLabelSize - 1)
                {
                    if (FlightViewRender.SideLabelsHorizontal != null)
                        _horizontalTextsSide[i].text = CorrectTranslation(FlightViewRender.SideLabelsHorizontal[i]);
                    _horizontalTextsSide[i].gameObject.SetActive(gridLabels);
                }
                if (FlightViewRender.SideLabelsVertical != null)
                    _verticalTextsSide[i].text = CorrectTranslation(FlightViewRender.SideLabelsVertical[i]);
                _verticalTextsSide[i].gameObject.SetActive(gridLabels);
            }

            SetGrass(FlightViewRender.SideViewGrassDistance, _grassSide, _singleViewGrid);
        }

        /// <summary>
        /// Single-pane top layout: it shows only the top overlay and the localized "Top View"
        /// title. It fills top vertical and horizontal labels 0 to 3 and no index-4 label.
        /// </summary>
        private void GenerateTopGrid(bool gridLabels)
        {
            _singleImage.gameObject.SetActive(true);
            _topImage.gameObject.SetActive(false);
            _bottomImage.gameObject.SetActive(false);

            _sideOverlay.SetActive(false);
            _topOverlay.SetActive(true);

            _singleImage.GetComponentInChildren<FlightViewRawImage>().texture = FlightViewRender.TopViewTexture;
            _viewText.text = LanguageProcessor.GetString(TopViewName);
            for (int i = 0; i < MaxLabelSize; i++)
            {
                if (i != MaxLabelSize - 1)
                {
                    if (FlightViewRender.TopLabelsVertical != null)
                        _verticalTextsTop[i].text = CorrectTranslation(FlightViewRender.TopLabelsVertical[i]);
                    if (FlightViewRender.TopLabelsHorizontal != null)
                        _horizontalTextsTop[i].text = CorrectTranslation(FlightViewRender.TopLabelsHorizontal[i]);
                    _verticalTextsTop[i].gameObject.SetActive(gridLabels);
                    _horizontalTextsTop[i].gameObject.SetActive(gridLabels);
                }
            }

            SetGrass(FlightViewRender.TopViewGrassDistance, _grassTop, _singleViewGrid);
        }

        /// <summary>
        /// Entry point for redraws from Start, language changes and view-size events. When
        /// reporting, the report objects are toggled even if the configuration is null. A null
        /// configuration then returns before GenerateView, so the current drawing and markers stay.
        /// </summary>
        public void SetView()
        {      
            var configuration = _isReporting ? FlightViewRender.ReportConfiguration : FlightViewRender.SavedConfiguration;
            if(_isReporting)
                HideObjectsForReport();

            if (configuration == null)
            {
                return;
            }

            GenerateView(configuration.FlightViewType, configuration.GridLabels);
        }

        /// <summary>
        /// Clearing first keeps repeated redraws from stacking markers. In the split layout, side
        /// and top landings go to separate split parents. Only top landings are scaled by
        /// TopEndpointCorrectionFactors. An unknown view type logs an error after clearing, which
        /// leaves no markers.
        /// </summary>
        private void GenerateView(FlightViewType viewType, bool showLabels)
        {
            ClearEndpoints();
            switch (viewType)
            {
                case FlightViewType.SideAndTop:
                    GenerateSideAndTopGrid(showLabels);
                    CreateEndpoints(FlightViewRender.BallLandingsSide, _sideViewSplitEndpointParent, _sideViewSplitGrid, FlightViewRender.BallMarkerColor);
                    CreateEndpoints(FlightViewRender.BallLandingsTop, _topViewSplitEndpointParent, _topViewSplitGrid, FlightViewRender.BallMarkerColor, FlightViewRender.TopEndpointCorrectionFactors);
                    break;
                case FlightViewType.Side:
                    GenerateSideGrid(showLabels);
                    CreateEndpoints(FlightViewRender.BallLandingsSide, _sideViewEndpointParent, _singleViewGrid, FlightViewRender.BallMarkerColor);
                    break;
                case FlightViewType.Top:
                    GenerateTopGrid(showLabels);
                    CreateEndpoints(FlightViewRender.BallLandingsTop, _topViewEndpointParent, _singleViewGrid, FlightViewRender.BallMarkerColor, FlightViewRender.TopEndpointCorrectionFactors);
                    break;
                default:
                    Logger.LogError($"Unsupported FlightViewType: {viewType}");
                    break;
            }
        }

        /// <summary>
        /// Waits the given scaled-time seconds and then runs the action if there is one. The wait
        /// ends early if the GameObject is deactivated or destroyed.
        /// </summary>
        private IEnumerator StartDelayCoroutine(float time, Action action)
        {
            yield return new WaitForSeconds(time);

            action?.Invoke();

        }

        /// <summary>
        /// Sets alpha to 0 instead of deactivating, so the object keeps its place in the layout.
        /// </summary>
        private void HideOnPerformanceFitting()
        {
            var tabIconMask = _hideObjects.FirstOrDefault(x => x.GetComponent<CanvasGroup>() != null);
            tabIconMask.GetComponent<CanvasGroup>().alpha = 0;
        }

        /// <summary>
        /// It only hides: true makes the button group transparent and non-interactive, and false
        /// changes nothing.
        /// </summary>
        private void ShowSettingsButtons(bool hideButtons)
        {
            if (hideButtons)
            {
                _buttonCanvasGroup.interactable = false;
                _buttonCanvasGroup.alpha = 0;
            }
        }

        /// <summary>
        /// Each position is a fraction of the grid size, and x * width - width / 2 turns it into an
        /// offset from the grid centre. Example: width 400 and x 0.75 give 300 - 200 = 100, or 90
        /// during SignatureFitState. For y, height 200, y 0.25 and a factor of 0.5 give (50 - 100)
        /// * 0.5 = -25.
        /// </summary>
        private void CreateEndpoints(Vector2[] positionPercentages, Transform parentObject, RectTransform gridRect, Color[] colors, float[] endpointCorrectionArray = null)
        {
            if (positionPercentages != null)
            {
                var delta = ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>() ? BallOffsetX : 0;
                var isFitting = ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>();
                // With no correction array, an array of 1s as long as the positions is used, so y
                // is unscaled. A passed array must be at least that long.
                endpointCorrectionArray ??= Enumerable.Repeat(1f, positionPercentages.Length).ToArray();
                
                for (int i = 0; i < positionPercentages.Length; i++)
                {
                    var endpointPosition = positionPercentages[i];
                    var endpoint = Instantiate(_endpointPrefab, parentObject);
                    _endpoints.Add(endpoint.gameObject);
                    var endpointCorrection = endpointCorrectionArray[i];
                    // Colours are applied only during SignatureFitState and only to markers whose
                    // index has a colour. Other markers keep their instantiated look.
                    if (isFitting)
                        if (i < colors.Length)
                            endpoint.SetMarkerAppearance(colors[i]);
                    var gridSize = new Vector2(gridRect.rect.width, gridRect.rect.height);
                    var yPosition = (endpointPosition.y * gridSize.y - gridSize.y * 0.5f) * endpointCorrection;

                    endpoint.transform.localPosition = new Vector3(endpointPosition.x * gridSize.x - gridSize.x * 0.5f - delta, yPosition);
                }
            }
        }

        /// <summary>
        /// Destroys each tracked marker in reverse order and starts a new list. With no markers it
        /// just replaces the empty list.
        /// </summary>
        private void ClearEndpoints()
        {
            for (int i = _endpoints.Count - 1; i >= 0; i--)
                Destroy(_endpoints[i]);

            _endpoints = new List<GameObject>();
        }

        /// <summary>
        /// Zero empties the fill. Otherwise the fill is the distance fraction plus half the marker
        /// prefab's width over the grid width, so the grass reaches the marker's far edge. Example:
        /// marker 20, grid 400, distance 0.5 give 0.5 + 10 / 400 = 0.525. Image clamps fillAmount
        /// to 0..1.
        /// </summary>
        private void SetGrass(float distancePercentage, Image grassImage, RectTransform gridRect)
        {
            if (distancePercentage == 0)
            {
                grassImage.fillAmount = 0f;
                return;
            }
            var ballRatio = (_endpointPrefab.GetComponent<RectTransform>().rect.width * 0.5f) / gridRect.rect.width;

            grassImage.fillAmount = distancePercentage + ballRatio;

        }

        /// <summary>
        /// Reapplies each themed colour (background, grid backgrounds, back grass, the four front
        /// grass images, all eight label arrays). It runs in Awake and on each theme change.
        /// </summary>
        private void SetColor()
        {
            _mainBackground.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewBackground);
            for (int i = 0; i < _gridBackgrounds.Length; i++)
            {
                _gridBackgrounds[i].color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewGridBackground);
            }

            for (int i = 0; i < _backGrass.Length; i++)
            {
                _backGrass[i].color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewGrassBack);
            }
            _grassTop.color = _grassTopSplit.color = _grassSide.color = _grassSideSplit.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewGrassFront);
            // Joins every label array so that one loop recolours them all.
            var labels = _horizontalTextsTop.Concat(_verticalTextsTop).ToArray();
            var labelsSide = _horizontalTextsSide.Concat(_verticalTextsSide).ToArray();
            var labelsSplitTop = _horizontalTextsTopSplit.Concat(_verticalTextsTopSplit).ToArray();
            var labelsSplitSide = _horizontalTextsSideSplit.Concat(_verticalTextsSideSplit).ToArray();
            var labelsCombined = labels.Concat(labelsSide).Concat(labelsSplitTop).Concat(labelsSplitSide).ToArray();

            foreach (TMP_Text label in labelsCombined)
            {
                label.color =
                    ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.flightViewGridLabelColor);
            }
        }

        /// <summary>
        /// Repeats on each reporting SetView, which leaves the same end state.
        /// </summary>
        private void HideObjectsForReport()
        {
            for (int i = 0; i < _hideObjects.Length; i++)
            {
                _hideObjects[i].SetActive(false);
            }

            for (int i = 0; i < _showObjects.Length; i++)
            {
                _showObjects[i].SetActive(true);
            }
        }

        /// <summary>
        /// The language argument is unused. The redraw reruns each LanguageProcessor lookup for the
        /// titles and labels.
        /// </summary>
        private void SetLanguage(string language)
        {
            SetView();
        }

        /// <summary>
        /// Keeps the first space-separated token as is and localizes only the last. Example: "10 m"
        /// gives "10 " + GetString("m"). A one-token "m" gives "m " + GetString("m"), and middle
        /// tokens of longer strings are dropped. Null or empty input logs a warning and returns "".
        /// </summary>
        private string CorrectTranslation(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
            {
                Logger.LogWarning("The string for translation is null or empty");
                return string.Empty;
            }
            
            var splitString = inputString.Split(' ').ToList();

            var firstPart = splitString.FirstOrDefault();
            var lastPart = splitString.LastOrDefault();

            return firstPart + " " + LanguageProcessor.GetString(lastPart);
        }
    }
}
