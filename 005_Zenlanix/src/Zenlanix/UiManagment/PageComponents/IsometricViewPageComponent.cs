/*
 * Drives the isometric view page. It shows the isometric camera's render texture on a themed
 * background and keeps the line center panel and shot counter lined up with the bottom panel. It
 * keeps the maximize toggle in step with the expand state of the left and bottom panels. Awake
 * subscribes to theme and panel events and wires the two controls, and OnDestroy removes those
 * subscriptions. OnEnable refreshes color and texture, hides the listed panels in
 * SignatureFitState and sends a screen analytics call. The public methods only raise line-move and
 * reset events for other listeners.
 */
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Components.TargetPractice;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    public class IsometricViewPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Image             _backgroundImage;
        [SerializeField] private RawImage          _isometricViewRenderTextureImage;
        [SerializeField] private RectTransform     _lineCenterPanel;
        /// <summary>
        /// These panels are faded out and made non-interactive in SignatureFitState; null entries
        /// are skipped.
        /// </summary>
        [SerializeField] private List<CanvasGroup> _panelsToHide;
        [SerializeField] private Button            _cameraButton;
        [SerializeField] private Toggle _maximizeToggle;
        
        /// <summary>
        /// The last value from the maximize toggle, forwarded with the resize event.
        /// </summary>
        private bool _isShow = true;

        private ShotsCounter _shotsCounter;

        private bool  _panelLeftExpand;
        private bool  _panelBottomExpand;
        /// <summary>
        /// Baseline y of the line center panel. OnBottomPanelMove adds to it: with a base of 40 and
        /// lowerLeftY 120 the panel moves to y 160.
        /// </summary>
        private float _baseOffsetLinePanel;

        private IUiManager _uiManager;
        private CamerasController _camerasController;
        private AnalyticsCoordinator _analyticsCoordinator;

        [Inject]
        private void Constructor(IUiManager uiManager, CamerasController camerasController,
            AnalyticsCoordinator analyticsCoordinator)
        {
            _uiManager = uiManager;
            _camerasController = camerasController;
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void Awake()
        {
            // Captured before any bottom-panel move, so the baseline holds no earlier offset.
            _baseOffsetLinePanel = _lineCenterPanel.anchoredPosition.y;

            // Expects ShotsCounter on the same GameObject; GetComponent returns null otherwise,
            // and OnBottomPanelMove would then fail on it.
            _shotsCounter = GetComponent<ShotsCounter>();

            IColorThemeController colorThemeController = ServiceLocator.Instance.ColorChangeController;
            colorThemeController.OnChangeColorTheme += SetColor;

            // Also reassigned in OnEnable, so re-enabling picks up whatever texture the camera
            // holds at that time.
            _isometricViewRenderTextureImage.texture = _camerasController.GetCamerasByType<IsometricViewCameraItem>
                ().GetCameraRenderTexture();

            EventManager.Instance.GetEvent<OnLeftPanelHideShowStateChangedEvent>().boolEvent += PanelLeftChanged;
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent += PanelBottomChanged;

            _maximizeToggle.onValueChanged.AddListener(OnMaximizePanel);
            _cameraButton.onClick.AddListener(OnIsometricCameraChangedButtonHandler);
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void OnEnable()
        {
            SetColor();
            _isometricViewRenderTextureImage.texture = _camerasController.GetCamerasByType<IsometricViewCameraItem>
            ().GetCameraRenderTexture();

            // The panels are visible and clickable unless the workflow is in SignatureFitState.
            ShowHideUI(!ServiceLocator.Instance.AppWorkflowManager.
                CheckState<SignatureFitState>());

            // The null-conditional skips tracking when no coordinator was injected.
            _analyticsCoordinator?.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, "Range - Pro", new AnalyticsScreenData());
        }

        private void OnDestroy()
        {
            IColorThemeController colorThemeController = ServiceLocator.Instance.ColorChangeController;
            colorThemeController.OnChangeColorTheme -= SetColor;

            EventManager.Instance.GetEvent<OnLeftPanelHideShowStateChangedEvent>().boolEvent -= PanelLeftChanged;
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent -= PanelBottomChanged;
            
            _maximizeToggle.onValueChanged.RemoveAllListeners();
            _cameraButton.onClick.RemoveListener(OnIsometricCameraChangedButtonHandler);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        public void SetColor()
        {
            // Uses the DefaultLayoutPage theme entry rather than one for this page. It is also
            // called after camera switches and theme changes.
            _backgroundImage.color = ServiceLocator.Instance.ColorChangeController.
                GetColor<DefaultLayoutPage>(ContentTypes.backgroundWhite);
        }

        public void EnableLineMove()
        {
            EventManager.Instance.InvokeBool<OnEnableLineMovingEvent>(true);
        }

        public void ConfirmLineReposition()
        {
            EventManager.Instance.InvokeBool<OnEnableLineMovingEvent>(false);
        }

        public void ResetHitLinePosition()
        {
            EventManager.Instance.InvokeBool<OnResetViewportPositionEvent>(true);
        }

        /// <summary>
        /// Moves the line panel to the bottom panel's lower-left y plus the Awake baseline, and
        /// hands the raw y to the shot counter.
        /// </summary>
        public void OnBottomPanelMove(float lowerLeftY)
        {
            _lineCenterPanel.anchoredPosition = new Vector2(_lineCenterPanel.anchoredPosition.x, lowerLeftY + _baseOffsetLinePanel);
            _shotsCounter.SetOffsetY(lowerLeftY);
        }

        private void OnMaximizePanel(bool isShow)
        {
            _isShow = isShow;
            // The toggle value becomes the show/hide argument of the data tile strip resize event.
            OnResizeDataTileStripEvent resizeShortStripEvent = EventManager.Instance.GetEvent<OnResizeDataTileStripEvent>();
            resizeShortStripEvent.InvokeBool(_isShow);
        }

        private void OnIsometricCameraChangedButtonHandler()
        {
            EventManager.Instance.Invoke<OnIsometricCameraChangedEvent>();
            SetColor();
        }

        private void PanelLeftChanged(bool state)
        {
            _panelLeftExpand = state;
            PanelStatesCheck();
        }

        private void PanelBottomChanged(bool state)
        {
            _panelBottomExpand = state;
            PanelStatesCheck();
        }

        /// <summary>
        /// Both panels expanded forces the toggle off, and both collapsed forces it on; mixed
        /// states leave it alone. SetIsOnWithoutNotify keeps OnMaximizePanel from running, so no
        /// resize event fires from this sync.
        /// </summary>
        private void PanelStatesCheck()
        {
            if (_panelLeftExpand && _panelBottomExpand && _maximizeToggle.isOn)
            {
                _maximizeToggle.SetIsOnWithoutNotify(false); 
                return; 
            }
            if (!_panelLeftExpand && !_panelBottomExpand && !_maximizeToggle.isOn)
            {
                _maximizeToggle.SetIsOnWithoutNotify(true); 
                return;
            }
        }
        
        private void ShowHideUI(bool isEnable)
        {
            for (var i = 0; i < _panelsToHide.Count; i++)
            {
                if (_panelsToHide[i] != null)
                {
                    _panelsToHide[i].interactable = isEnable;
                    // Alpha 0 hides a panel, and with interactable and blocksRaycasts false it
                    // also ignores input.
                    _panelsToHide[i].alpha = isEnable ? 1 : 0;
                    _panelsToHide[i].blocksRaycasts = isEnable;
                }
            }
        }

    }
}
