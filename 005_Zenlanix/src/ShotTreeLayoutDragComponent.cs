/*
 * Specializes the layout drag component for the shot tree side bar. It shows and hides the tree's
 * objects, animates or snaps the panel open or closed, and reports each change through the
 * OnShotTreeResizeEvent expansion state. Open and close requests come from drags, ToggleTween,
 * event-manager events for the side bar, reports and compare mode, and the left menu through
 * ILeftMenuLayoutActionHandler, which Awake registers with the injection coordinator. Horizontal
 * mode moves the panel left or right, and vertical mode uses the base top coroutines. Each
 * coroutine override runs the base motion, then raises the settled expansion state; some also
 * announce the motion start beforehand.
 */
using System;
using System.Collections;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UniRx;
using UnityEngine;
using Zenlanix.Extensions;

public class ShotTreeLayoutDragComponent : LayoutDragComponent, ILeftMenuLayoutActionHandler
{
    public GameObject MinimizeButton;
    public GameObject MaximizeButton;

    public GameObject[] LoadedSessionTreeObjects;
    /// <summary>
    /// Set true by every close request and false by every open request or ShowSideBar, before the
    /// motion finishes.
    /// </summary>
    public bool ShotTreeHidden;

    public LayoutDragComponent OppositeLayoutDragComponent;
    /// <summary>
    /// Passed to MaximizeLeft by both open paths; zero unless set in the inspector.
    /// </summary>
    [SerializeField] private float maxValueOverride = 0;
    /// <summary>
    /// True while reports are open; drags and ToggleTween are then blocked.
    /// </summary>
    private bool _reporting;
    
    /// <summary>
    /// The x position ShowSideBar moves the splitter to before snapping open.
    /// </summary>
    private const float BaseUncollapsedSize = 330;
    /// <summary>
    /// Durations handed to MinimizeLeft for closing and MaximizeLeft for opening.
    /// </summary>
    private const float HideMenuTime = .0075f;
    private const float ShowMenuTime = .085f;

    private IUiManager _uiManager;
    private InjectionCoordinator _injectionCoordinator;

    /// <summary>
    /// Awake calls the injected coordinator, so this must have run before Awake.
    /// </summary>
    [Zenject.Inject]
    private void Constructor(IUiManager uiManager, InjectionCoordinator injectionCoordinator)
    {
        _uiManager = uiManager;
        _injectionCoordinator = injectionCoordinator;
    }

    

    void Awake()
    {
        _injectionCoordinator.Install(this, typeof(ILeftMenuLayoutActionHandler));
        
        MaximizeButton.SetActive(false);

        // Subscribed in Awake and removed in OnDestroy, so the side bar can still be reopened
        // while this component is disabled.
        EventManager.Instance.GetEvent<MaximizeSidebarAfterSfe>().simpleEvent += ShowSideBar;
    }

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls(true);
    }

    private void OnDestroy()
    {
        // An exception during this teardown is logged as a warning instead of thrown; the data
        // tile strip handler removed here is the one added in Initialize.
        try
        {
            EventManager.Instance.GetEvent<MaximizeSidebarAfterSfe>().simpleEvent -= ShowSideBar;
            EventManager.Instance.GetEvent<OnResizeDataTileStripEvent>().boolEvent -= HideShowShotTree;
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.LogWarning($"Excepton caught: {e}");
        }
    }

    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += RespondToCompareMode;
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += RespondToReportsClosed;
        EventManager.Instance.GetEvent<MinimizeSideBarEvent>().simpleEvent += TweenDownLeftWithoutAnimation;
        EventManager.Instance.GetEvent<MaximizeSideBarEvent>().simpleEvent += TweenUpRight;

        // On enable, the panel jumps to the state the resize event currently holds; horizontal
        // mode skips the opening animation.
        if (EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded)
        {
            TweenUpRightWithoutAnimation();
        }
        else
        {
            TweenDownLeftWithoutAnimation();
        }
    }

    private void OnDisable()
    {
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= RespondToCompareMode;
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= RespondToReportsClosed;
        EventManager.Instance.GetEvent<MinimizeSideBarEvent>().simpleEvent -= TweenDownLeftWithoutAnimation;
        EventManager.Instance.GetEvent<MaximizeSideBarEvent>().simpleEvent -= TweenUpRight;
    }

    /// <summary>
    /// Turning compare mode on opens a closed shot tree, first announcing the expansion as in
    /// motion. Turning it off changes nothing, and in the SignatureFitState nothing happens at all.
    /// </summary>
    private void RespondToCompareMode(bool compareMode)
    {
        if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
        {
            return;
        }
        
        if (compareMode && !EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded)
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, true);
            TweenUpRight();
        }
    }

    private void RespondToReportsOpened()
    {
        _reporting = true;
    }

    private void RespondToReportsClosed()
    {
        _reporting = false;
    }

    public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (_reporting)
        {
            // Clearing pointerDrag cancels the drag; the resize event is still raised with true,
            // and the base handler still runs.
            eventData.pointerDrag = null;
        }

        EventManager.Instance.InvokeBool<OnShotTreeResizeEvent>(true);
        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (_reporting)
        {
            return;
        }

        // Open or closed is decided by whether the splitter's coordinate on its drag axis reached
        // the midpoint of the container minimums; with a midpoint of 200, a release at 250 opens
        // and one at 150 closes. The choice goes out as 1 or -1, and closing invokes
        // OnMidPointCross with -1 a second time.
        bool maxmize = (dragMode == DragMode.Vertical ? local.y : local.x) >= _midPointOfContainerMinimums;
        int tweenState = maxmize ? 1 : -1;
        OnMidPointCross?.Invoke(tweenState);

        if (maxmize)
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeInt(1);
        }
        else
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeInt(-1);
            OnMidPointCross?.Invoke(-1);
        }

        // With snapping, the panel animates to the chosen end and the coroutines raise the
        // expansion state; without it, the state is raised at once and motion is reported
        // finished.
        if (snapping)
        {
            if (maxmize)
            {
                TweenUpRight();
            }
            else
            {
                TweenDownLeft();
            }
        }
        else
        {
            EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(maxmize, false);
            OnResizeInMotion?.Invoke(false);
        }

        // Releases the container's drag slot only if this object holds it.
        if (container.ObjectBeingDragged == gameObject)
        {
            container.ObjectBeingDragged = null;
        }
    }

    /// <summary>
    /// Closes the shot tree: hides the tree objects, stops running motions and destroys the
    /// AvgParameterSelectionPage, then animates. Vertical mode runs MaximizeTop, and horizontal
    /// mode runs MinimizeLeft with the hide duration.
    /// </summary>
    public override void TweenDownLeft()
    {
        foreach (GameObject obj in LoadedSessionTreeObjects)
        {
            obj.SetActive(false);
        }

        ShotTreeHidden = true;

        StopAllCoroutines();
        _uiManager.DestroyPage<AvgParameterSelectionPage>();

        if (dragMode == DragMode.Vertical)
        {
            StartCoroutine(MaximizeTop(false));
        }
        else if (dragMode == DragMode.Horizontal)
        {
            StartCoroutine(MinimizeLeft(true, HideMenuTime));
        }
    }

    /// <summary>
    /// Differs from TweenDownLeft only in vertical mode, where the top moves without animation;
    /// horizontal mode still runs MinimizeLeft with the short hide duration.
    /// </summary>
    public void TweenDownLeftWithoutAnimation()
    {
        foreach (GameObject obj in LoadedSessionTreeObjects)
        {
            obj.SetActive(false);
        }

        ShotTreeHidden = true;

        StopAllCoroutines();
        _uiManager.DestroyPage<AvgParameterSelectionPage>();
        if (dragMode == DragMode.Vertical)
        {
            StartCoroutine(MaximizeTopNoAnimation(false));
        }
        else if (dragMode == DragMode.Horizontal)
        {
            StartCoroutine(MinimizeLeft(true, HideMenuTime));
        }
    }

    /// <summary>
    /// Opens the shot tree; unlike closing, no page is destroyed.
    /// </summary>
    public override void TweenUpRight()
    {
        foreach (GameObject obj in LoadedSessionTreeObjects)
        {
            obj.SetActive(true);
        }

        ShotTreeHidden = false;

        StopAllCoroutines();

        if (dragMode == DragMode.Vertical)
        {
            StartCoroutine(MinimizeTop());
        }
        else if (dragMode == DragMode.Horizontal)
        {
            StartCoroutine(MaximizeLeft(maxValueOverride, ShowMenuTime));
        }
    }

    /// <summary>
    /// Vertical mode still uses the animated MinimizeTop; only horizontal mode skips the animation.
    /// </summary>
    public void TweenUpRightWithoutAnimation()
    {
        foreach (GameObject obj in LoadedSessionTreeObjects)
        {
            obj.SetActive(true);
        }

        ShotTreeHidden = false;

        StopAllCoroutines();
        if (dragMode == DragMode.Vertical)
        {
            StartCoroutine(MinimizeTop());
        }
        else if (dragMode == DragMode.Horizontal)
        {
            StartCoroutine(MaximizeLeftNoAnimation(maxValueOverride));
        }
    }

    public override void ToggleTween()
    {
        if (_reporting)
        {
            return;
        }
        
        // isExpanded comes from the base class and selects the opposite state.
        if (isExpanded)
        {
            TweenDownLeft();
        }
        else
        {
            TweenUpRight();
        }
    }

    public void HideShowShotTree(bool state)
    {
        if (state)
        {
            TweenUpRight();
        }
        else
        {
            TweenDownLeft();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        EventManager.Instance.GetEvent<OnResizeDataTileStripEvent>().boolEvent += HideShowShotTree;
    }

    public override void InitializePosition(Vector2 position, bool expandedTree = true)
    {
        _startPosSet = true;
        // Only a direction is stored: right when the tree starts expanded, left otherwise.
        _startingPostion = expandedTree ? Vector2.right : Vector2.left;
    }

    /// <summary>
    /// In vertical mode, minimizing the top opens the shot tree, so expansion is true: in motion
    /// while the base runs, settled afterwards.
    /// </summary>
    protected override IEnumerator MinimizeTop()
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, true);
        yield return base.MinimizeTop();
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, false);
        yield return null;
    }

    /// <summary>
    /// Maximizing the top closes the tree; only the settled closed state is raised, after the base
    /// motion.
    /// </summary>
    protected override IEnumerator MaximizeTop(bool init = false)
    {
        yield return base.MaximizeTop(false);
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(false, false);
        yield return null;
    }

    protected override IEnumerator MaximizeTopNoAnimation(bool init = false)
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(false, true);
        yield return base.MaximizeTopNoAnimation(false);
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(false, false);
        yield return null;
    }

    /// <summary>
    /// After closing, the left-panel state event also reports the panel hidden.
    /// </summary>
    protected override IEnumerator MinimizeLeft(bool minimize = false, float duration = HideMenuTime)
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(false, true);
        yield return base.MinimizeLeft(minimize, duration);
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(false, false);
        EventManager.Instance.GetEvent<OnLeftPanelHideShowStateChangedEvent>().InvokeBool(false);
        yield return null;
    }

    /// <summary>
    /// The open state is raised only after the motion, together with the left-panel shown event.
    /// </summary>
    protected override IEnumerator MaximizeLeft(float maxValueOverride = 0, float duration = ShowMenuTime)
    {
        yield return base.MaximizeLeft(maxValueOverride, duration);
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, false);
        EventManager.Instance.GetEvent<OnLeftPanelHideShowStateChangedEvent>().InvokeBool(true);
        yield return null;
    }

    /// <summary>
    /// Unlike MaximizeLeft, no left-panel state event is raised.
    /// </summary>
    protected override IEnumerator MaximizeLeftNoAnimation(float maxValueOverride = 0)
    {
        yield return base.MaximizeLeftNoAnimation(maxValueOverride);
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, false);
        yield return null;
    }

    /// <summary>
    /// Opens the side bar at once: announces expansion, moves the splitter to x 330 keeping y and
    /// z, re-enables dragging, reports motion finished and the side bar and club view resizes, then
    /// stops running motions and snaps open.
    /// </summary>
    private void ShowSideBar()
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().InvokeExpansion(true, false);
        ShotTreeHidden = false;
        SetLocalAndAdjust(new Vector3(BaseUncollapsedSize, local.y, local.z), false);
        Draggable = true;

        OnResizeInMotion?.Invoke(false);
        EventManager.Instance.Invoke<OnSideBarExpand>();
        EventManager.Instance.Invoke<OnClubViewResized>();
        
        StopAllCoroutines();
        SnapMaximizeLeft();
    }

    void ILeftMenuLayoutActionHandler.HideLeftSide()
    {
        // Observable.FromCoroutine with Subscribe runs the coroutine through UniRx's dispatcher
        // instead of StartCoroutine on this component.
        Observable.FromCoroutine<Unit>(observer => MinimizeLeft(true, HideMenuTime)).Subscribe();

    }

    void ILeftMenuLayoutActionHandler.ShowLeftSide(float xPosition)
    {
        // The requested x position becomes MaximizeLeft's max value override.
        Observable.FromCoroutine<Unit>(observer => MaximizeLeft(xPosition, ShowMenuTime)).Subscribe();
    }
}
