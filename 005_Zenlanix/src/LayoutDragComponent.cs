using System;
using System.Collections;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Cinemachine.Utility;
using Components.Layout.Coordinators;
using Zenlanix;
using Zenlanix.CameraManagment.Locator;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools.CanvasManagement;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

public class LayoutDragComponent : DragComponent
{
    #region Constants

    private const float MinEnd = 0f;
    private const float MaxEnd = 190f;
    private const float TilesMaximumPosition = 200f;
    private const float TilesMinimumPosition = 5f;
    private const float ExpendScaleModificator = 1.35f;
    private const float ExpendUnscaledModificator = 1.25f;
    private const float MaximizeAnimationDelay = 0.1f;
    private const float AnimationStep = 0.016f;
    private const float LocalOffset = 0.01f;
    private const float RectTransformsBottomOffset = 10;
    private const float DragDelay = 0.5f;
    private const float DefaultDragComponentLocalYPosition = 250;
    private const float DefaultDuration = 0.3f;

    #endregion Constants

    #region Public Fields

    public ShotTreeLayoutDragComponent OppositeShotTreeLayoutDragComponent;

    #endregion Public Fields

    #region Protected Fields

    [SerializeField]
    protected DragMode dragMode;

    [SerializeField]
    protected LayoutSizeLimiter topRight;

    [SerializeField]
    protected LayoutSizeLimiter bottomLeft;

    [SerializeField]
    protected RectTransform parentCanvas;

    [SerializeField]
    protected Vector3 positionOffset;

    [SerializeField]
    protected bool snapping;

    [SerializeField]
    protected RectTransform drivingRangeImage;

    [FormerlySerializedAs("maximazie")]
    [SerializeField]
    protected GameObject _maximizeScreenBlocker;

    [FormerlySerializedAs("minimize")]
    [SerializeField]
    protected GameObject _minimizeScreenBlocker;

    [SerializeField]
    protected bool listenToEvents;

    [SerializeField]
    protected string _layoutDragComponentId;

    /// <summary>
    /// The on hide event.
    /// </summary>
    [SerializeField]
    protected UnityEvent onHideEvent;

    /// <summary>
    /// The on show event.
    /// </summary>
    [SerializeField]
    protected UnityEvent onShowEvent;

    [SerializeField]
    protected float padding = 9f;

    [SerializeField]
    [Range(0.1f, 5f)]
    protected float tweenSpeed = 1f;

    [SerializeField]
    protected bool Draggable = true;

    [HideInInspector]
    public LayoutDragComponent mirrorCanvas;

    protected float _minimum;

    protected float _maximum;

    /// <summary>
    /// Determines if any initialization procedures have been run.
    /// </summary>
    protected bool _initialized;

    protected bool _hasInitRunOnce = false;

    protected bool _startPosSet;

    protected float _midPointOfContainerMinimums;

    protected LayoutDragComponent _parentSplitter;

    protected Vector2 _startingPostion;

    #endregion Protected Fields

    #region Private Fields

    private UniRx.Subject<bool> _onHideLayoutSubject = new UniRx.Subject<bool>();
    private LayoutDragComponentCoordinator _layoutDragComponentCoordinator;
    private DataTileConfigDataModel _dataTileConfigDataModel;
    private DataTileConfig _dataTileConfig;

    private IUiManager _uiManager;
    /// <summary>
    /// Screen.height is read once when the object is constructed, so a later resize does not change
    /// this init target.
    /// </summary>
    private float _topInitValue = Screen.height / 1.5f;
    private CanvasCoordinator _canvasCoordinator;
    private SaveLibrary _saveLibrary;

    private float _savedYposition;

    private bool _tilesHidden;

    private UniRx.Subject<bool> _onBeginShowHideTilesSubject = new UniRx.Subject<bool>();
    private UniRx.Subject<bool> _onEndShowHideTilesSubject = new UniRx.Subject<bool>();

    private bool _isHidding;

    private bool _panelButtonChangedBinded;

    /// <summary>
    /// These are fractions of screen height: 0.2 to 0.32 is the band where dragging moves the
    /// divider.
    /// </summary>
    private Vector2 _dragBounds = new Vector2(0.2f, 0.32f);

    private RectTransform _rect;

    private Canvas _canvas;

    private CanvasGroup _canvasGroup;

    #endregion Private Fields

    #region Public Properties

    public Action<bool> OnResizeInMotion;

    public Action<int> OnMidPointCross;

    public IObservable<bool> OnHideLayoutObservable => _onHideLayoutSubject.AsObservable();

    public IObservable<bool> OnBeginShowHideTiles => _onBeginShowHideTilesSubject.AsObservable();

    public IObservable<bool> OnEndShowHideTiles => _onEndShowHideTilesSubject.AsObservable();

    #endregion Public Properties

    #region Private Properties

    private static IEnumerable AllLayoutIds => LayoutDragComponentId.ALL_LAYOUT_IDS;

    [Inject]
    private void Inject(
        LayoutDragComponentCoordinator layoutDragComponentCoordinator,
        CameraLocationCoordinator cameraLocationCoordinator,
        CanvasCoordinator canvasCoordinator,
        IUiManager uiManager,
        SaveLibrary saveLibrary)
    {
        _uiManager = uiManager;
        _saveLibrary = saveLibrary;

        _layoutDragComponentCoordinator = layoutDragComponentCoordinator;
        _layoutDragComponentCoordinator.AddLayout(_layoutDragComponentId, this);

        _canvasCoordinator = canvasCoordinator;
        _canvasCoordinator.GetCanvas("DefaultDisplay1").Subscribe(OnCanvasReceived).AddTo(this);
    }

    /// <summary>
    /// This property is essential to not break the rest of the code base.
    /// Do not include it in future iterations!
    /// </summary>
    public bool TilesHidden
    {
        get => _tilesHidden;
        set
        {
            _tilesHidden = value;
            // Subscribers are notified before the blocker objects are updated.
            _onHideLayoutSubject.OnNext(value);

            if (drivingRangeImage == null)
            {
                var idp = FindObjectOfType<IsometricViewPageComponent>();
                if (idp != null)
                {
                    var mask = idp.transform.GetComponentInChildren<Mask>();
                    if (mask != null)
                    {
                        drivingRangeImage = mask.GetComponent<RectTransform>();
                    }
                }
            }

            // The blockers are only switched when drivingRangeImage and both blockers are present.
            if (!_tilesHidden)
            {
                if (drivingRangeImage != null && _maximizeScreenBlocker != null && _minimizeScreenBlocker != null)
                {
                    _maximizeScreenBlocker.SetActive(false);
                    _minimizeScreenBlocker.SetActive(true);
                }
            }
            else if (FindObjectOfType<ShotTreeCollapseImageComponent>() &&
                     FindObjectOfType<ShotTreeCollapseImageComponent>().GetImage.gameObject.activeSelf)
            {
                if (drivingRangeImage != null && _maximizeScreenBlocker != null && _minimizeScreenBlocker != null)
                {
                    // Null conditional added for Unity 2021 compiler compatibility.
                    _maximizeScreenBlocker?.SetActive(true);
                    _minimizeScreenBlocker?.SetActive(false);
                }
            }
            else if (FindObjectOfType<ShotTreeCollapseImageComponent>() &&
                     !FindObjectOfType<ShotTreeCollapseImageComponent>().GetImage.gameObject.activeSelf)
            {
                if (drivingRangeImage != null && _maximizeScreenBlocker != null && _minimizeScreenBlocker != null)
                {
                    _maximizeScreenBlocker?.SetActive(true);
                    _minimizeScreenBlocker?.SetActive(false);
                }
            }
        }
    }

    public float GetPadding => padding;

    public Vector3 GetOffset => positionOffset;

    public RectTransform myRect => GetComponent<RectTransform>();

    public Vector3 local
    {
        get => myRect.localPosition;
        private set
        {
            if (value.IsNaN())
            {
                return;
            }

            myRect.localPosition = value;
        }
    }

    public bool isExpanded
    {
        get
        {
            var pos = _midPointOfContainerMinimums;
            if (dragMode == DragMode.Vertical)
                pos = local.y;
            else if (dragMode == DragMode.Horizontal)
                pos = local.x;
            return pos > _midPointOfContainerMinimums;
        }
    }

    #endregion Private Properties

    #region MonoBehaviour Methods

    private void Awake()
    {
        // The save model cast is not checked for null. A missing model throws here, and again in
        // the identical lookup at the end of Awake.
        _dataTileConfigDataModel =
            _saveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as
                DataTileConfigDataModel;
        _dataTileConfig = _dataTileConfigDataModel.GetConfig("") as DataTileConfig;

        TryGetComponent<RectTransform>(out _rect);
        TryGetComponent<CanvasGroup>(out _canvasGroup);

        // Each subscription is tied to this object's lifetime through AddTo, and the handlers run
        // on the main thread.
        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<OnClubViewResized>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnClubViewResized>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnDataTileFooterChangedEvent>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<OnNewSessionOpenEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<OnNewSessionOpenEvent>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        Observable.FromEvent<Action>(handler => new Action(HandleParametersChangedEvent),
                h => EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent += h,
                h => EventManager.Instance.GetEvent<CreatePerformanceFittingSessionEvent>().simpleEvent -= h)
            .ObserveOnMainThread()
            .Subscribe()
            .AddTo(this);

        _dataTileConfigDataModel =
            _saveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as
                DataTileConfigDataModel;
        _dataTileConfig = _dataTileConfigDataModel.GetConfig("") as DataTileConfig;
    }

    protected void Start()
    {
        Initialize();
    }

    protected void OnDestroy()
    {
        _layoutDragComponentCoordinator.RemoveLayout(_layoutDragComponentId);
    }

    #endregion MonoBehaviour Methods

    #region Protected Methods

    protected virtual void Initialize()
    {
        //NOTE: This method can get hit multiple times when we press the Test Session, so it only runs once.
        if (_initialized) return;

        // This is set before anything else so that OnEnable can reapply the saved position on
        // later enables while leaving the first enable to Initialize.
        _hasInitRunOnce = true;

        topRight.Initialize(this);
        bottomLeft.Initialize(this);

        container = GetComponent<DragContainer>();

        // A position given through InitializePosition takes priority. Otherwise the current
        // position is kept as the start.
        if (_startPosSet)
        {
            local = _startingPostion;
        }
        else
        {
            _startingPostion = local;
        }

        InitializeSavedLocalYPosition();

        _minimum = MinEnd;

        if (dragMode == DragMode.Vertical)
            _maximum = parentCanvas.rect.height;
        else if (dragMode == DragMode.Horizontal)
            _maximum = parentCanvas.rect.width;

        // The midpoint is where the divider crosses between the expanded and collapsed halves, and
        // snapping and ToggleTween decide by it. For example, a 1000 height, a topRight minimum of
        // 100 and a bottomLeft minimum of 50 give (1000 - 100 + 50) / 2 = 475.
        _midPointOfContainerMinimums = (_maximum - topRight.GetMinimumSize + bottomLeft.GetMinimumSize) / 2;

        _parentSplitter = GetComponent<LayoutSplitterReference>()?.DragComponent;

        // ResetTiles is started before the event handlers are bound. Its first step waits
        // MaximizeAnimationDelay before it moves anything.
        StartCoroutine(ResetTiles());

        _initialized = true;

        if (listenToEvents)
        {
            EventManager.Instance.GetEvent<OnResizeDataTileStripEvent>().boolEvent += HandleResizeEvent;
            EventManager.Instance.GetEvent<OnLogoutEvent>().simpleEvent += ClearTilesPosition;
            EventManager.Instance.GetEvent<OnSessionEndedEvent>().boolEvent += PanelBottomChanged;
        }
    }

    /// <summary>
    /// <para>The On Enable function has been added to separate the function that gets called on Enable/loading from the LayoutSplitter.
    /// This was done in order to stop the BUG that causes the DynamicClubTile window to teleport way off the screen once the
    /// application was logged in for a second time.</para>
    /// </summary>
    private void OnEnable()
    {
        if (!_hasInitRunOnce) return;
        // The saved y is applied one frame late, after the layout has settled on re-enable.
        StartCoroutine(DelayedInitializeSavedLocalYPosition());
    }

    private IEnumerator DelayedInitializeSavedLocalYPosition()
    {
        yield return null;
        InitializeSavedLocalYPosition();
    }

    /// <summary>
    /// The InitializeSavedLocalYPosition function was added to be shared between the Start and the OnEnable function.
    /// </summary>
    private void InitializeSavedLocalYPosition()
    {
        if (dragMode == DragMode.Vertical)
        {
            var yPos = GetLayoutConfigDataModel().DataTileDragComponentYPosition;
            // A saved y of zero is treated as "not saved", so a divider really placed at 0 comes
            // back at the default of 250.
            if (yPos == 0) { yPos = DefaultDragComponentLocalYPosition; }
            var localY = new Vector3(local.x, yPos, local.z);
            SetLocalAndAdjust(localY);
        }
    }

    private void OnCanvasReceived(Canvas canvas)
    {
        if (canvas == null) return;
        _canvas = canvas;
    }

    /// <summary>
    /// <para>The system will attempt to initialize the local position of the LayoutDragComponent system. If it is within the bound area,
    /// the dynamic data tile will be shown and undergo a hide animation till placed in the appropriate location. If the DDT falls below the set bounds,
    /// the DDT will remain hidden and the GUI will position the DDT and the hidden resize pawn will undergo a hide animation till it is placed in the appropriate
    /// location. </para>
    /// </summary>
    private IEnumerator ResetTiles()
    {
        yield return ShowTilesNoAnimation();

        // Positions below 5 are treated as already hidden, once ShowTilesNoAnimation has run.
        if (local.y < TilesMinimumPosition)
        {
            onHideEvent.Invoke();
            TilesHidden = true;
        }

        // A zero saved position falls back to TilesMaximumPosition, which is 200.
        if (_savedYposition == 0)
        {
            _savedYposition = TilesMaximumPosition;
        }
    }

    #endregion Protected Methods

    #region Private Methods

    private void HandleParametersChangedEvent()
    {
        // Tiles are shown only when at least one parameter is configured. With none, the group
        // fades out.
        SwapTilesAndButtons(_dataTileConfig.parameters.Count > 0);
    }

    private void SwapTilesAndButtons(bool isTiles)
    {
        if (_canvasGroup == null) return;

        // SignatureFitState always fades the group out, whatever the parameters are.
        if (ServiceLocator.Instance!.AppWorkflowManager.CheckState<SignatureFitState>())
        {
            if (_canvasGroup.IsInteractable())
            {
                _canvasGroup.FadeOutAndDisable(0.5f);
            }
        }
        else
        {
            if (isTiles && !TilesHidden)
            {
                _canvasGroup.FadeInAndEnable(0.5f);
            }
            else if (_canvasGroup.IsInteractable())
            {
                _canvasGroup.FadeOutAndDisable(0.5f);
            }
        }
    }

    private void HandleResizeEvent(bool max)
    {
        if (max)
        {
            // Each direction does nothing if the strip is already in the requested state.
            if (!TilesHidden) return;

            StopAllCoroutines();
            _isHidding = false;
            StartCoroutine(ShowTiles());
        }
        else
        {
            if (TilesHidden) return;

            StopAllCoroutines();
            _isHidding = false;
            StartCoroutine(HideTiles());
        }
    }

    private void CheckPosition()
    {
        if (local.y < TilesMinimumPosition)
        {
            onHideEvent.Invoke();
        }
        else
        {
            onShowEvent.Invoke();
        }
    }

    /// <summary>
    /// <para>This systems sets the local position for the GUI tool that is responsible for adjusting the view of the DDT. This system is used to properly position the pawn
    /// that allows for the DDT to be adjusted to the players liking while maintain a visually pleasing shot results. </para>
    /// </summary>
    /// <param name="local">The GUI element(s) the represent the pawn that is used to adjust the positioning of the DDT tiles.</param>
    /// <param name="minimize">Mechanic used for determining the if the pawn, during the pawns inital establishment, is a representation of the pawn at the maximale or mimimale states thus altering the position.</param>
    protected virtual bool SetLocalAndAdjust(Vector3 local, bool minimize = false)
    {
        if (dragMode == DragMode.Vertical)
        {
            local.x = 0;
            // Padding keeps the divider off both edges of the parent canvas. For example, padding
            // 9 on a 1080-tall canvas clamps y to the range 9 to 1071.
            local.y = Mathf.Clamp(local.y, padding, parentCanvas.rect.height - padding);
        }
        else if (dragMode == DragMode.Horizontal)
        {
            local.y = 0;
            local.x = Mathf.Clamp(local.x, padding, parentCanvas.rect.width - padding);
        }

        this.local = local;

        var overage = SetRectTransforms(this.local, minimize);

        // A non-zero overage means a limiter could not take the requested size. The tween loops
        // use this as their signal to stop early.
        return (Vector3)overage != Vector3.zero;
    }

    /// <summary>
    /// <para>Rectranformers line up the object per LocalAndAdjuest function and set the boundaries and the inherient relationship with
    /// the respective parent data tile holder. </para>
    /// </summary>
    /// <param name="position">The adjusted height of the parent data tile canvas</param>
    /// <param name="minimize">Mechanic used to determine if the Dynamic Data Tile canvas  is to be set to a mimimized or maximized state.</param>
    private Vector2 SetRectTransforms(Vector2 position, bool minimize = false)
    {
        var overage = Vector2.zero;

        switch (dragMode)
        {
            case DragMode.Vertical:
                var myHeight = myRect.rect.height;
                var val = topRight.SetBottom(position.y, myHeight, positionOffset.y);
                if (val < 0)
                    overage.y = val;
                // The bottom limiter gets the position measured from the top edge, so its value is
                // zero or negative, for example 400 - 1080 = -680. Its overage is not used.
                val = bottomLeft.SetTop(position.y - _maximum, myHeight, positionOffset.y);
                break;

            case DragMode.Horizontal:

                var isSignatureFit = ServiceLocator.Instance!.AppWorkflowManager.CheckState<SignatureFitState>();
                // In SignatureFitState, horizontal layouts are left as they are and report no
                // overage.
                if (isSignatureFit) return Vector2.zero;

                // The padding on both sides is added to the handle width, so the side panels leave
                // room for it. The result from topRight replaces the one from bottomLeft when both
                // are negative.
                var myWidth = myRect.rect.width + padding * 2;
                val = bottomLeft.SetRight(position.x, myWidth, minimize ? 0 : positionOffset.x, minimize);
                if (val < 0)
                    overage.x = -val;

                val = topRight.SetLeft(position.x, myWidth, positionOffset.x, minimize);
                if (val < 0)
                    overage.x = val;

                break;
        }

        // Flight config listeners are told on every adjustment, including every animation frame.
        EventManager.Instance.GetEvent<OnFlightConfigChangedEvent>().Invoke();
        return overage;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from miniumum to maximum across the service component.</para>
    /// </summary>
    protected virtual IEnumerator MinimizeTop()
    {
        Draggable = false;

        float time = 0f;
        float timepassed = 0f;
        float start = local.y;
        float end = _maximum - topRight.GetMinimumSize;

        while (local.y < end && timepassed < 1)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime * tweenSpeed;
            timepassed += Time.deltaTime;
            float y = Mathf.Lerp(start, end, time);
            var lerp = new Vector3(local.x, y);
            if (SetLocalAndAdjust(lerp))
                break;
        }

        // The small extra nudge moves the divider just past the end it was tweened to.
        SetLocalAndAdjust(local + new Vector3(0, LocalOffset));
        Draggable = true;

        OnResizeInMotion?.Invoke(false);
        EventManager.Instance.Invoke<OnClubViewResized>();

        TilesHidden = false;
        yield return null;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from miniumum to maximum across the service component.</para>
    /// </summary>
    /// <param name="init">Determines if the DDT elements are to be updated in the canvas based on the DDT initial value.</param>
    protected virtual IEnumerator MaximizeTop(bool init = false)
    {
        Draggable = false;

        float time = 0f;
        float timepassed = 0f;
        float start = local.y;
        float end = bottomLeft.GetMinimumSize;
        if (init)
        {
            end = _topInitValue;
        }

        while (local.y > end && timepassed < 1)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime * tweenSpeed;
            timepassed += Time.deltaTime;
            float y = Mathf.Lerp(start, end, time);
            var lerp = new Vector3(local.x, y);
            if (SetLocalAndAdjust(lerp))
                break;
        }

        // The final position snaps to the exact end even when the loop stopped early on overage or
        // the one-second cap.
        local = new Vector3(local.x, end, local.z);
        SetLocalAndAdjust(local - new Vector3(0, LocalOffset));
        Draggable = true;

        OnResizeInMotion?.Invoke(false);
        EventManager.Instance.Invoke<OnClubViewResized>();

        TilesHidden = true;
        yield return null;
    }

    protected virtual IEnumerator MaximizeTopNoAnimation(bool init = false)
    {
        yield return new WaitForSeconds(MaximizeAnimationDelay);
        Draggable = false;

        float time = 0f;
        float timepassed = 0f;
        float start = local.y;
        float end = bottomLeft.GetMinimumSize;
        if (init)
        {
            end = _topInitValue;
        }

        {
            time += Time.deltaTime * tweenSpeed;
            timepassed += Time.deltaTime;
            float y = Mathf.Lerp(start, end, 1); // no animation
            var lerp = new Vector3(local.x, y);
            SetLocalAndAdjust(lerp);
        }

        Draggable = true;

        OnResizeInMotion?.Invoke(false);
        EventManager.Instance.Invoke<OnClubViewResized>();

        TilesHidden = true;
        yield return null;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from maximum to miniumum across the service component.</para>
    /// </summary>
    protected virtual IEnumerator HideTiles()
    {
        // A show or hide that is already running turns away any new one, so the two never fight
        // over the position.
        if (_isHidding) yield break;

        EventManager.Instance.Invoke<StartCollapsingLowerPanelEvent>();

        _isHidding = true;

        // Eliminate the popup on Test Session
        onHideEvent?.Invoke();

        // The stored position is read only before the panel handlers are bound. After binding, the
        // live position is taken, so a drag made in this session wins over the stored value.
        if (PlayerPrefUtils.StaticAsyncPlayerPrefs.HasKey(PlayerPrefUtils.Pref.TilesPosition.ToString())&& !_panelButtonChangedBinded)
        {
            _savedYposition = PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.TilesPosition.ToString(), 0);
        }
        else
        {
            // A y of zero or below is not a usable restore point, so TilesMaximumPosition is used
            // instead.
            _savedYposition = local.y > 0 ? local.y : TilesMaximumPosition;
        }

        Draggable = false;

        float time = 0f;
        float seconds = DefaultDuration;
        float start = local.y;
        // The min canvas proportion is set to zero so the bottom panel can shrink all the way down
        // during the collapse. It is put back after TilesHidden is set, so a coroutine stopped
        // partway leaves the proportion at zero.
        float savedProportion = bottomLeft.GetMinCanvasProportion();
        bottomLeft.SetMinCanvasProportion(0f);
        var end = bottomLeft.GetMinimumSize;

        _onBeginShowHideTilesSubject.OnNext(false);

        // The loop ends on whichever comes first: the target is reached, a full second passes, or
        // SetRectTransforms reports overage. With seconds at 0.3, time/seconds goes past 1 after
        // about 19 steps, and Lerp clamps it at end until the one-second cap.
        while (local.y > end && time < 1f)
        {
            var y = Mathf.Lerp(start, end, time / seconds);
            var lerp = new Vector3(local.x, y);
            var adjusted = SetLocalAndAdjust(lerp);
            yield return new WaitForSeconds(AnimationStep);
            time += AnimationStep;
            if (adjusted) break;
        }

        SetLocalAndAdjust(local - new Vector3(0, LocalOffset));
        Draggable = false;
        OnResizeInMotion?.Invoke(false);

        EventManager.Instance.Invoke<OnClubViewResized>();
        _onEndShowHideTilesSubject.OnNext(false);
        bottomLeft.SetMinCanvasProportion(savedProportion);
        TilesHidden = true;

        _isHidding = false;

        EventManager.Instance
            .GetEvent<OnBottomPanelHideShowStateChangedEvent>()
            .InvokeBool(true);

        EventManager.Instance.Invoke<OnClubViewResized>();
        yield return null;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from miniumum to maximum across the service component.</para>
    /// </summary>
    protected virtual IEnumerator ShowTiles()
    {
        // Don't interrupt while animating
        if (_isHidding)
        {
            yield break;
        }

        _isHidding = true;

        // Eliminate the popup on Test Session
        onShowEvent.Invoke();

        Draggable = false;

        float time = 0;

        var start = 0f;

        // Unlike HideTiles and ShowTilesNoAnimation, this read of the stored position does not
        // check the bound flag, so the stored value is always used when it is present.
        if (PlayerPrefUtils.StaticAsyncPlayerPrefs.HasKey(PlayerPrefUtils.Pref.TilesPosition.ToString()))
        {
            _savedYposition = PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.TilesPosition.ToString(), 0);
        }
        else
        {
            _savedYposition = local.y > 0 ? local.y : TilesMaximumPosition;
        }


        var end = _savedYposition;
        var seconds = DefaultDuration;

        _onBeginShowHideTilesSubject.OnNext(true);

        // The show always starts from y 0 instead of the current position, so the strip grows up
        // from the bottom. The loop runs for DefaultDuration in AnimationStep increments and
        // ignores overage.
        while (time <= seconds)
        {
            var y = Mathf.Lerp(start, end, time / seconds);
            var lerp = new Vector3(local.x, y);
            SetLocalAndAdjust(lerp);
            yield return new WaitForSeconds(AnimationStep);
            time += AnimationStep;
        }

        // The exact target is forced after the loop, because stepping in 0.016 s increments can
        // stop short of time/seconds being exactly 1.
        local = new Vector3(local.x, end, local.z);
        SetLocalAndAdjust(local);
        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        TilesHidden = false;

        _onEndShowHideTilesSubject.OnNext(true);
        _isHidding = false;

        // The flag keeps the PanelBottomChanged handlers from being added more than once across
        // repeated shows. Nothing here ever removes them.
        if (!_panelButtonChangedBinded)
        {
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent += PanelBottomChanged;
            EventManager.Instance.GetEvent<OnClubViewResized>().boolEvent += PanelBottomChanged;
            _panelButtonChangedBinded = true;
        }

        EventManager.Instance.Invoke<OnClubViewResized>();
        EventManager.Instance
            .GetEvent<OnBottomPanelHideShowStateChangedEvent>()
            .InvokeBool(true);
        yield return null;
    }

    protected virtual IEnumerator HideTilesNoAnimation()
    {
        onHideEvent.Invoke();
        EventManager.Instance.Invoke<StartCollapsingLowerPanelEvent>();
        yield return new WaitForSeconds(MaximizeAnimationDelay);
        _savedYposition = local.y;
        Draggable = false;

        float time = 0f;
        var start = local;
        float savedProportion = bottomLeft.GetMinCanvasProportion();
        bottomLeft.SetMinCanvasProportion(0f);
        var end = bottomLeft.GetMinimumSize;
        SetLocalAndAdjust(local - new Vector3(0, LocalOffset));
        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        EventManager.Instance.Invoke<OnClubViewResized>();
        TilesHidden = true;
        EventManager.Instance
            .GetEvent<OnBottomPanelHideShowStateChangedEvent>()
            .InvokeBool(false);
        bottomLeft.SetMinCanvasProportion(savedProportion);
        yield return null;
    }

    protected virtual IEnumerator ShowTilesNoAnimation()
    {
        onShowEvent.Invoke();
        yield return new WaitForSeconds(MaximizeAnimationDelay);
        Draggable = false;

        var start = 0f;
        var localStart = local;

        if (PlayerPrefUtils.StaticAsyncPlayerPrefs.HasKey(PlayerPrefUtils.Pref.TilesPosition.ToString()) && !_panelButtonChangedBinded)
        {
            _savedYposition = PlayerPrefUtils.StaticAsyncPlayerPrefs.GetInt(PlayerPrefUtils.Pref.TilesPosition.ToString(), 0);
        }
        else
        {
            _savedYposition = local.y > 0 ? local.y : TilesMaximumPosition;
        }


        var end = _savedYposition;

        // The lerp factor is 0, so this keeps the current y. The end value is not applied here.
        local = new Vector3(local.x, Mathf.Lerp(local.y, end, start), local.z); // no animation
        SetLocalAndAdjust(local + new Vector3(0, LocalOffset));
        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        if (!_panelButtonChangedBinded)
        {
            EventManager.Instance.GetEvent<OnBottomPanelHideShowStateChangedEvent>().boolEvent += PanelBottomChanged;
            EventManager.Instance.GetEvent<OnClubViewResized>().boolEvent += PanelBottomChanged;
            _panelButtonChangedBinded = true;
        }

        EventManager.Instance.Invoke<OnClubViewResized>();
        TilesHidden = false;
        EventManager.Instance
            .GetEvent<OnBottomPanelHideShowStateChangedEvent>()
            .InvokeBool(true);
        yield return null;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from miniumum to maximum across the service component.</para>
    /// </summary>
    /// <param name="minimize">Determines if the min/max resize componenet is to be set to the minimized or maximized state.</param>
    /// <param name="duration">Determines the duration of the tween/lerp for animating the associated objects.</param>
    protected virtual IEnumerator MinimizeLeft(bool minimize = false, float duration = DefaultDuration)
    {
        Draggable = false;

        float time = 0f;
        float start = local.x;
        float end = MinEnd;
        float seconds = duration;

        while (local.x > end && time <= 1)
        {
            var x = Mathf.Lerp(start, end, time / seconds);
            var lerp = new Vector3(x, local.y);
            var adjusted = SetLocalAndAdjust(lerp, minimize);
            yield return new WaitForSeconds(AnimationStep);
            time += AnimationStep;
            if (adjusted)
                break;
        }

        SetLocalAndAdjust(local - new Vector3(LocalOffset, 0), minimize);
        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        EventManager.Instance.Invoke<OnSideBarExpand>();
        EventManager.Instance.Invoke<OnClubViewResized>();
        yield return null;
    }

    /// <summary>
    /// <para>Tween mechanics are written into a coroutine to supply a smooth flow of animation to transition from "Tiles Hidden" to "Tiles Revealed" states which allows for setting the hidden state of the DDT. This particular corountine sets the mechanic
    /// from miniumum to maximum across the service component.</para>
    /// </summary>
    /// <param name="maxValueOverride">Determines the max value override for the tween. If not specified, it will use topIright as normal.</param>
    /// <param name="duration">Determines the duration of the tween/lerp for animating the associated objects.</param>
    protected virtual IEnumerator MaximizeLeft(float maxValueOverride = 0, float duration = DefaultDuration)
    {
        Draggable = false;

        float time = 0f;
        float start = local.x;
        float end = MinEnd;
        float seconds = duration;

        if (maxValueOverride == 0f)
        {
            end = _maximum - topRight.GetMinimumSize;
        }
        else
        {
            end = maxValueOverride;
        }

        // If end is zero this divides by zero. That can only happen when topRight's minimum size
        // equals _maximum, because a zero override is replaced by the computed end.
        float startProgress = start / end;

        while (local.x < end && time <= seconds)
        {
            // Subtracting startProgress makes the lerp pick up from the current x instead of
            // restarting at zero. For example, start 95 and end 190 gives startProgress 0.5, so
            // the first frame is already halfway. Subtracting it can drive the lerp factor
            // negative, and Mathf.Lerp clamps that to start.
            var x = Mathf.Lerp(start, end, (time / seconds) - startProgress);
            var lerp = new Vector3(x, local.y);
            var adjusted = SetLocalAndAdjust(lerp);
            yield return new WaitForSeconds(AnimationStep);
            time += AnimationStep;
            if (adjusted)
                break;
        }

        local = new Vector3(end, local.y, local.z);
        SetLocalAndAdjust(local + new Vector3(LocalOffset, 0));
        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        EventManager.Instance.Invoke<OnSideBarExpand>();
        EventManager.Instance.Invoke<OnClubViewResized>();
        yield return null;
    }

    protected virtual IEnumerator MaximizeLeftNoAnimation(float maxValueOverride = 0)
    {
        yield return new WaitForSeconds(MaximizeAnimationDelay);
        Draggable = false;

        float time = 0f;
        float start = local.x;
        float end = MinEnd;

        if (maxValueOverride == 0f)
        {
            end = _maximum - topRight.GetMinimumSize;
        }
        else
        {
            end = maxValueOverride;
        }

        float startProgress = start / end;

        {
            var x = Mathf.Lerp(start, end, 1);
            var lerp = new Vector3(x, local.y); //No animation
            SetLocalAndAdjust(lerp);
        }

        SetLocalAndAdjust(local + new Vector3(LocalOffset, 0));

        Draggable = true;

        OnResizeInMotion?.Invoke(false);

        EventManager.Instance.Invoke<OnClubViewResized>();
        yield return null;
    }

    protected virtual void SnapMinimizeLeft()
    {
        // These snaps go straight to MinEnd (0) or MaxEnd (190) without animation and ignore the
        // limiter sizes.
        local = new Vector3(MinEnd, local.y, local.z);
        SetLocalAndAdjust(local);
    }

    protected virtual void SnapMaximizeLeft()
    {
        local = new Vector3(MaxEnd, local.y, local.z);
        SetLocalAndAdjust(local);
    }

    private LayoutConfigDataModel GetLayoutConfigDataModel()
    {
        return (ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.LayoutConfigDataModelGuid) as
            LayoutConfigDataModel);
    }

    private void SaveLayoutConfigDataModel(LayoutConfigDataModel layoutConfigDataModel)
    {
        ServiceLocator.Instance.SaveLibrary.WriteJson(layoutConfigDataModel);
    }

    private void PanelBottomChanged(bool obj)
    {
        // A zero y is skipped so that a fully collapsed strip does not overwrite the remembered
        // position. The position is stored as an int, so the fraction is dropped (for example,
        // 212.7 is saved as 212).
        if (local.y != 0) { _savedYposition = local.y; }
        // The stored ShowTiles value is the opposite of the hidden flag. ShowTilesOnStart reads it
        // back to choose between ShowTiles and HideTiles.
        PlayerPrefUtils.StaticAsyncPlayerPrefs.SetBool(PlayerPrefUtils.Pref.ShowTiles.ToString(), !_tilesHidden);
        PlayerPrefUtils.StaticAsyncPlayerPrefs.SetInt(PlayerPrefUtils.Pref.TilesPosition.ToString(), (int)_savedYposition);
    }

    private void ClearTilesPosition()
    {
        PlayerPrefUtils.StaticAsyncPlayerPrefs.DeleteKey(PlayerPrefUtils.Pref.TilesPosition.ToString());
        PlayerPrefUtils.StaticAsyncPlayerPrefs.DeleteKey(PlayerPrefUtils.Pref.ShowTiles.ToString());
    }

    #endregion Private Methods

    #region Public Methods

    public virtual void InitializePosition(
        UnityEngine.Vector2 position,
        bool expandedTree = true)
    {
        if (!snapping)
        {
            // Snapping layouts ignore a given start position.
            _startPosSet = true;
            _startingPostion = new UnityEngine.Vector3(position.x, position.y);
        }
    }

    #endregion Public Methods

    #region Pointer Handlers

    public override void OnBeginDrag(PointerEventData eventData)
    {
        TilesHidden = false;
        base.OnBeginDrag(eventData);
        OnResizeInMotion?.Invoke(true);
        EventManager.Instance.Invoke<OnClubViewResized>();
    }

    public override void OnDrag(PointerEventData data)
    {
        if (!Draggable || _canvas == null) return;
        base.OnDrag(data);

        // Moving the divider only follows the pointer while it is between 20% and 32% of screen
        // height. Outside that band the drag is accepted but the position does not change.
        float relativeInputPosition = data.position.y / Screen.height;
        if (relativeInputPosition > _dragBounds.x && relativeInputPosition < _dragBounds.y)
        {
            // The raw screen y is passed in as a local position, so this assumes screen pixels
            // line up with the parent's local units.
            SetLocalAndAdjust(new Vector3(0, data.position.y));
        }

        CheckPosition();

        EventManager.Instance.Invoke<OnClubViewResized>();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // The split point is the same one isExpanded uses, but ties here count as expanded because
        // the comparison is >=, while isExpanded uses >.
        var isExpanded = ((dragMode == DragMode.Vertical) ? local.y : local.x) >= _midPointOfContainerMinimums;
        CheckPosition();
        if (isExpanded)
        {
            TilesHidden = false;
            OnMidPointCross?.Invoke(1);
        }
        else
        {
            // The anchored-position check only matters below the midpoint: at or below -530 the
            // strip counts as hidden, anything higher still counts as shown even though it stays
            // collapsed.
            if (_rect.anchoredPosition.y <= -530)
            {
                TilesHidden = true;
            }
            else
            {
                TilesHidden = false;
            }
            OnMidPointCross?.Invoke(-1);
        }

        if (snapping)
        {
            if (isExpanded)
                TweenUpRight();
            else TweenDownLeft();
        }
        else
        {
            OnResizeInMotion?.Invoke(false);
        }
        var layoutConfigDataModel = GetLayoutConfigDataModel();
        layoutConfigDataModel.DataTileDragComponentYPosition = local.y;
        SaveLayoutConfigDataModel(layoutConfigDataModel);
        EventManager.Instance.Invoke<OnClubViewResized>();
        PanelBottomChanged(this);
        base.OnEndDrag(eventData);
    }

    /// <summary>
    /// <para>This calls the drivining range image from the instance of the camera or any changes that may require to raw image to be
    /// altered in order to match the desired scaling of the DDT.</para>
    /// </summary>
    /// <param name="expand">The expansion mechanism being called based on if the raw image does not equal the desired size of 1:1, which requests for the raw image to be adjusted to a 1:1.25 ratio scaling to account for the scale of the 3D graphic that is showing in
    /// tags with the DPL/flight when the parameters are updated.</param>
    public void SetRawImageScale(bool expand)
    {
        try
        {
            if (drivingRangeImage == null)
            {
                var idp = FindObjectOfType<IsometricViewPageComponent>();
                if (idp != null)
                {
                    var mask = idp.transform.GetComponentInChildren<Mask>();
                    if (mask != null)
                    {
                        drivingRangeImage = mask.GetComponent<RectTransform>();
                    }
                }
            }

            if (drivingRangeImage != null)
            {
                // The scale is only changed when it is already something other than 1, so an image
                // at scale 1 is never touched.
                if (drivingRangeImage.localScale.y != 1 && !expand)
                {
                    drivingRangeImage.localScale = Vector3.one * ExpendUnscaledModificator;
                }

                if (drivingRangeImage.localScale.y != 1 && expand)
                {
                    drivingRangeImage.localScale =
                        new Vector3(ExpendUnscaledModificator, ExpendScaleModificator,
                            ExpendUnscaledModificator);
                }
            }
        }
        catch { }
    }

    public virtual void TweenDownLeft()
    {
        StopAllCoroutines();
        _isHidding = false;

        if (dragMode == DragMode.Vertical)
            StartCoroutine(MaximizeTop());
        else if (dragMode == DragMode.Horizontal)
            StartCoroutine(MinimizeLeft());
        // onHideEvent fires right away, before the coroutine has done its first frame.
        onHideEvent.Invoke();
    }

    public virtual void TweenUpRight()
    {
        StopAllCoroutines();
        _isHidding = false;

        if (dragMode == DragMode.Vertical)
        {
            StartCoroutine(MinimizeTop());
        }
        else if (dragMode == DragMode.Horizontal)
            StartCoroutine(MaximizeLeft());

        onShowEvent.Invoke();
    }

    /// <summary>
    /// <para>This method is called as part of the LayoutDragComponent function that Hides or Shows the DDT based on if the DDT is in the list of hidden states;
    /// else the DDT the same method is used to set the shot tree corresponding to the state of the DDT when it comes to it's symetrical functionality.</para>
    /// </summary>
    public virtual void HideShowTiles()
    {
        // Don't interrupt while animating

        if (_isHidding) return;

        StopAllCoroutines();
        // Tiles are only shown here when the opposite shot tree is hidden, so the two panels are
        // never expanded together from this toggle.
        if (!TilesHidden)
        {
            StartCoroutine(HideTiles());
        }
        else if (OppositeShotTreeLayoutDragComponent.ShotTreeHidden)
        {
            StartCoroutine(ShowTiles());
        }
    }

    public void HideShowTilesButton()
    {
        // Don't interrupt while animating

        if (_isHidding) return;

        StopAllCoroutines();

        // Both checks run one after the other. Only the coroutine's first synchronous part runs
        // before the second check, and it does not change TilesHidden, so when the tiles start
        // hidden both ShowTiles and HideTiles are started. The _isHidding guard then turns
        // HideTiles away.
        if (TilesHidden)
        {
            StartCoroutine(ShowTiles());
        }

        if (!TilesHidden)
        {
            StartCoroutine(HideTiles());
        }
    }

    /// <summary>
    /// <para>This method is called as part of the logic to determine that a state toggle state is to be tgged between the initial maximized and final min states
    /// called. Useful when troublehtiing an issue tied to the rawimg/dynamic data tile holder resquiing a layoutsplitter component hold at the end of the request state.
    /// (This function is tied to another tool that calls this toggle mechanic.</para>
    /// </summary>
    public virtual void ToggleTween()
    {
        if (isExpanded)
        {
            TweenDownLeft();
        }
        else
        {
            TweenUpRight();
        }
    }

    public void ShowDataTiles()
    {
        StartCoroutine(ResetTiles());
    }

    /// <summary>
    /// <para>This function orchestrates the a couroutine calling the initial state of the Dynamic Data Tile holder to be revmaled by calling the ShowTiles command to reveal the rest of the associated
    /// elements corresponding to the immediate setup of the DDT. With the causality of the game datastream architecture, as the hole cards are created, the pawn located under the DDT are responsible
    /// for adjusting to the end user. Setting the DDT component cards to show will reset the DDT back to the inital protocol called as part of "InitializeSavedLocalYPosition" protocol.</para>
    /// </summary>
    public void ShowTilesOnStart()
    {
        if (PlayerPrefUtils.StaticAsyncPlayerPrefs.HasKey(PlayerPrefUtils.Pref.ShowTiles.ToString()))
        {
            StartCoroutine(PlayerPrefUtils.StaticAsyncPlayerPrefs.GetBool(PlayerPrefUtils.Pref.ShowTiles.ToString()) ? ShowTiles() : HideTiles());
        }
        else
        {
            StartCoroutine(ShowTiles());
        }
    }

    #endregion Public Methods

    protected enum DragMode
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
