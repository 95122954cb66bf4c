/*
 * Keeps a path tree of shot groups in step with the active performance session. A change of active
 * session, or the creation or deletion of a shot group, restarts a single coroutine. That
 * coroutine waits for a session, rebuilds the whole tree from the session's shot groups, then
 * waits until every group node has created its children. The constructingTree flag is set for the
 * whole rebuild, so AddShotGroupToTree ignores calls that do not pass overwrite. Splitter,
 * compare-mode and shot-parameter events from the global EventManager are forwarded to one
 * ShotParameterEventSetter, which is created in Awake and wrapped by every root event container
 * built here.
 */
using DataSystem;
using System;
using System.Collections;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.PathTree;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.SDK.SDKDataModel;
using UnityEngine;
using Zenject;

public class ActiveSessionPathTreeController : NodeController
{
    /// <summary>
    /// View model of the current tree. It is null until the first build, and each rebuild destroys
    /// it and replaces it.
    /// </summary>
    private PathTreeViewModel tree;

    /// <summary>
    /// Session the tree was last built from. HandleOnActiveManagerChange compares against it so
    /// that the same session does not cause a rebuild.
    /// </summary>
    private PerformanceSession currentSession;

    /// <summary>
    /// Created in Awake, before OnEnable can start a build, because every root EventContainer made
    /// below wraps it.
    /// </summary>
    public ShotParameterEventSetter ShotTreeEvents;

    /// <summary>
    /// True from the start of WaitForActiveSession until all group nodes report their children
    /// initialized.
    /// </summary>
    private bool constructingTree;

    private DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Read from the resize event's state on every access rather than cached, so it always reflects
    /// the latest splitter state.
    /// </summary>
    public bool ShotTreeExpanded => EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded;
    public bool CompareMode { get; private set; }

    public Action<ProjectileData> OnScreenImpactCalculated {get; set;}

    
    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        ShotTreeEvents = new ShotParameterEventSetter();
    }

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so these two handlers stay live while the
        // object is disabled, unlike the OnEnable subscriptions.
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent += SetShotParameter;
        EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent += ClearTree;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent -= SetShotParameter;
        EventManager.Instance.GetEvent<OnSessionEndedEvent>().simpleEvent -= ClearTree;
    }

    private void OnEnable()
    {
        _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;
        _dataSystemFacade.OnShotGroupCreated += HandleOnNewShotGroup;
        _dataSystemFacade.OnGroupDeleted += HandleOnShotGroupRemoved;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().intEvent += HandleSplitterDirection;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().boolEvent += HandleSplitterMotion;
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += HandleCompareMode;
        // Seeds compare mode from the event's current state, because a toggle raised while this
        // object was disabled was not heard.
        CompareMode = EventManager.Instance.GetEvent<OnToggleTracersEvent>().CompareMode;

        // Stops any earlier rebuild so that only one WaitForActiveSession runs at a time. The
        // handlers below use the same restart pattern.
        StopAllCoroutines();
        StartCoroutine(WaitForActiveSession());
    }

    private void OnDisable()
    {
        _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;
        _dataSystemFacade.OnShotGroupCreated -= HandleOnNewShotGroup;
        _dataSystemFacade.OnGroupDeleted -= HandleOnShotGroupRemoved;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().intEvent -= HandleSplitterDirection;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().boolEvent -= HandleSplitterMotion;
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= HandleCompareMode;
    }

    public Transform GetChildContainer()
    {
        return transformChildContainer;
    }

    private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
    {
        var newActiveSession = args.ActiveSession;
        if (newActiveSession == null)
        {
            return;
        }
        
        // A null new session is ignored. A session equal to currentSession does not restart the
        // build.
        if (!newActiveSession.Equals(currentSession))
        {
            StopAllCoroutines();
            StartCoroutine(WaitForActiveSession());
        }
    }

    private void HandleOnNewShotGroup(object sender, ShotGroup newShotGroup)
    {
        // Any group creation triggers a full rebuild rather than inserting a single node.
        StopAllCoroutines();
        StartCoroutine(WaitForActiveSession());
    }

    private void HandleOnShotGroupRemoved(ShotGroup removedShotGroup)
    {
        StopAllCoroutines();
        StartCoroutine(WaitForActiveSession());
    }

    private void AddShotGroupToTree(ShotGroup newShotGroup, bool overwrite = false)
    {
        // During a rebuild, only calls with overwrite, as ConstructTree makes, may add nodes.
        if (constructingTree && !overwrite)
        {
            return;
        }

        if (tree == null)
        {
            // Builds the tree lazily from the facade's active session. ConstructTree adds every
            // group of that session itself.
            ConstructTree(_dataSystemFacade.GetActiveSession());
        }

        // Groups already in the tree are skipped, so a repeated call for the same group does
        // nothing.
        if (tree.Root.FindChild(newShotGroup) != null)
        {
            return;
        }

        var newNode = new ShotGroupNodeViewModel(tree.Root, newShotGroup, childNodeGameObjectFactory);

        // Each new group is inserted at index 0. Because ConstructTree walks ShotGroups in order,
        // the last group in the list ends up at the top.
        tree.Root.InsertChild(newNode, 0);
        if (!tree.Root.Expanded)
        {
            tree.Root.Expand();
        }

        // this will set the appropriate color and width, but not invalidate the path
        newNode.SetCompareMode(CompareMode, false);
        // Marks the node active only when it matches the facade's active shot group. Passing false
        // again leaves the path uninvalidated.
        newNode.SetActiveGroup(newShotGroup == _dataSystemFacade.GetActiveShotGroup(), false);
    }

    private void HandleSplitterDirection(int direction)
    {
        // The direction value is not used. Any direction change re-sends the current expansion
        // with motion set to true.
        ShotTreeEvents.SetShotTreeExpanded(ShotTreeExpanded, true);
    }

    // Set the splitter animation status
    private void HandleSplitterMotion(bool inMotion)
    {
        ShotTreeEvents.SetShotTreeExpanded(ShotTreeExpanded, inMotion);
    }

    private void HandleCompareMode(bool compareMode)
    {
        CompareMode = compareMode;
    }

    public void UpdateTreeAftersessionUpdate()
    {
        // Same rebuild as ConstructTree, but the session comes from ActiveManager. It expects a
        // non-null active session, since ShotGroups is read from it.
        var activeSession = _dataSystemFacade.ActiveManager.ActiveSession;

        currentSession = activeSession;
        tree?.Destroy();

        tree = new PathTreeViewModel(transformChildContainer);
        // Binds this controller to the new root with a fresh event container that wraps the shared
        // ShotTreeEvents.
        Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, ShotTreeEvents));

        foreach (var shotGroup in activeSession.ShotGroups)
        {
            AddShotGroupToTree(shotGroup, true);
        }

        // Runs once, after all groups are added, so the comparison is recalculated against the
        // complete tree.
        ServiceLocator.Instance.ComparisonSystem.Recalculate();
    }

    private void ConstructTree(PerformanceSession session)
    {
        currentSession = session;
        tree?.Destroy();

        tree = new PathTreeViewModel(transformChildContainer);
        Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, ShotTreeEvents));

        foreach (var shotGroup in session.ShotGroups)
        {
            AddShotGroupToTree(shotGroup, true);
        }

        ServiceLocator.Instance.ComparisonSystem.Recalculate();
    }

    private IEnumerator WaitForActiveSession()
    {
        Zenlanix.Tools.Logger.Log($"{this} waiting for active session in {nameof(WaitForActiveSession)}...");
        SetTreeConstruction(true);
        // Suspends until ActiveManager reports a session, checking again on each later frame.
        yield return new WaitUntil(() => _dataSystemFacade.ActiveManager.ActiveSession != null);
        Zenlanix.Tools.Logger.Log(1, $"...session found for {this}");

        // Checks through the facade getter, but builds from ActiveManager.ActiveSession.
        if (_dataSystemFacade.GetActiveSession() != null)
        {
            var activeSession = _dataSystemFacade.ActiveManager.ActiveSession;

            ConstructTree(activeSession);
            // Waits to the end of the frame after building, before the readiness polling below.
            yield return new WaitForEndOfFrame();
        }

        // Wait until all nodes have children created and are updated.
        yield return new WaitUntil(() =>
        {
            return tree != null && 
                tree.Root.Children.All(node =>
                {
                    return ((node as ShotGroupNodeViewModel).AllChildrenInitialized());
                });
        });

        // Clears the flag, then re-applies the current splitter expansion to the finished tree.
        SetTreeConstruction(false);
        ExpandShotTree(ShotTreeExpanded);

        yield return null;
    }
    
    private void SetTreeConstruction(bool inProgress)
    {
        constructingTree = inProgress;
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        // Children of the root get a ShotGroupNodeEventContainer chained to this controller's
        // container.
        return new ShotGroupNodeEventContainer(eventContainer, tree.Root);
    }

    public void SetShotParameter(int parameter)
    {
        ShotTreeEvents.SetShotParameter(parameter);
    }

    private void UpdateContainerShadows(ShotGroup bottomShotGroup)
    {
        
    }

    public void ExpandShotTree(bool expand)
    {
        // Both branches send motion as true; only the expanded flag differs.
        if (expand)
        {
            ShotTreeEvents?.SetShotTreeExpanded(true, true);
        }
        else
        {
            ShotTreeEvents?.SetShotTreeExpanded(false, true);
        }
    }

    public void ClearTree()
    {
        // Destroys the tree view but keeps both the tree reference and currentSession.
        tree?.Destroy();
    }
}
