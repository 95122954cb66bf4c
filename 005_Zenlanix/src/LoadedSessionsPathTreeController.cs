/*
 * Keeps a path tree of session nodes in step with the sessions the session coordinator has
 * selected, loaded and unloaded. On enable it subscribes to load, unload and shot-parameter events
 * and starts a rebuild without awaiting it. The rebuild fetches the selected sessions from
 * DataSystemFacade, replaces the PathTreeViewModel, initializes this controller on the new root
 * and adds one node per session. A coroutine then waits until every session node reports its
 * children initialized before it applies the saved average shot parameter and the shared expansion
 * state. The constructingTree flag makes non-overwrite adds and removes do nothing while it is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Saving;
using Zenlanix.Settings;
using UnityEngine;
using Zenject;

public class LoadedSessionsPathTreeController : NodeController
{
    PathTreeViewModel tree;

    /// <summary>
    /// Created in Awake, which runs before OnEnable, so it exists when the first rebuild passes it
    /// into the root EventContainer.
    /// </summary>
    public ShotParameterEventSetter OnSetShotParameter;


    private bool constructingTree;

    /// <summary>
    /// Read fresh from the shared resize event on every access rather than cached.
    /// </summary>
    public bool ShotTreeExpanded => EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded;

    DataSystemFacade _dataSystemFacade;

    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        OnSetShotParameter = new ShotParameterEventSetter();
    }

    private void OnEnable()
    {
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;

        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent += SetShotParameter;

        // The rebuild runs on without being awaited, so OnEnable returns before any sessions are
        // fetched, and loads or unloads that arrive meanwhile still see the old tree or no tree.
        ConstructTreeAsync().ConfigureAwait(false);
    }

    private void OnDisable()
    {
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;

        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent -= SetShotParameter;
    }

    public Transform GetChildContainer()
    {
        return transformChildContainer;
    }

    private void HandleSessionLoaded(PerformanceSession session)
    {
        if (session == null)
            return;

        // overwrite is true so a load is applied even while constructingTree is set.
        AddSessionToTree(session, true);
    }

    private void HandleSessionUnloaded(PerformanceSession session)
    {
        RemoveSessionFromTree(session, true);
    }

    /// <summary>
    /// Example: loading session S when the root already has a child for S makes FindChild return
    /// it, so nothing is added; a new session goes in at index 0, at the top.
    /// </summary>
    private void AddSessionToTree(PerformanceSession session, bool overwrite = false)
    {
        if (constructingTree && !overwrite)
            return;

        if (tree == null)
        {
            // Starts a rebuild that finishes later; the rebuild adds the selected sessions itself.
            ConstructTreeAsync().ConfigureAwait(false);
            return;
        }
        else if (tree.Root.FindChild(session) != null)
        {
            return;
        }

        // Uses this controller's factory, which base Initialize set up with the
        // ShotGroupNodeEventContainer.
        var sessionNodeViewModel =
            new SessionNodeViewModel(tree.Root, session, childNodeGameObjectFactory);
        tree.Root.InsertChild(sessionNodeViewModel,0);

        // If we dont do this. When we load a new session with the same name for performanceSession as one in the path tree.
        // Nothing is in the path tree
        if (!tree.Root.Expanded)
        {
            tree.Root.Expand();
        }
    }

    private void RemoveSessionFromTree(PerformanceSession session, bool overwrite = false)
    {
        if (constructingTree && !overwrite)
            return;

        // With no tree the removal is dropped; the rebuild reads the current selected ids, so the
        // unloaded session is expected not to appear.
        if (tree == null)
        {
            ConstructTreeAsync().ConfigureAwait(false);
            return;
        }

        // Only reached once a tree exists.
        tree.Root.RemoveChild(session);
    }

    private async Task ConstructTreeAsync()
    {
        var sessions = await GetSelectedSessions();
        ConstructTree(sessions);
    }

    private void ConstructTree(List<PerformanceSession> sessions)
    {
        if (tree != null)
        {
            // The old tree is destroyed before the field is replaced, so its nodes do not stay
            // alongside the new ones.
            tree.Destroy();
        }

        tree = new PathTreeViewModel(transformChildContainer);

        // Must follow the assignment above, because base Initialize calls
        // ConstructChildEventContainer, which reads tree.Root.
        Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, OnSetShotParameter));

        foreach (var session in sessions)
        {
            // Called without overwrite, so these adds are skipped whenever constructingTree is
            // set.
            AddSessionToTree(session);
        }
        
        // Stopping coroutines cancels a DelaySetUI left from an earlier rebuild, so only the
        // newest tree's wait applies the defaults.
        StopAllCoroutines();
        StartCoroutine(DelaySetUI());
    }

    private IEnumerator DelaySetUI()
    {
        yield return new WaitUntil(() => tree.Root != null);

        yield return new WaitUntil(() => tree.Root.Children != null);

        yield return new WaitUntil(() =>
        {
            // All returns true on an empty list, so with no sessions the wait ends at once; a
            // child that is not a SessionNodeViewModel keeps it waiting.
            return tree.Root.Children.All((node) => node is SessionNodeViewModel sessionNode && sessionNode.AllChildrenInitialized());
        });
        
        // The saved parameter and the expansion state are applied only after every session node
        // has finished initializing its children.
        SetDefaultShotParameterValue();
        ExpandShotTree(ShotTreeExpanded);
        
        yield return null;
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        // Wraps the root's container, which base Initialize has already stored before calling
        // this, together with the tree root.
        return new ShotGroupNodeEventContainer(eventContainer, tree.Root);
    }

    public void SetShotParameter(int parameter)
    {
        OnSetShotParameter.SetShotParameter(parameter);
    }

    public async Task<List<PerformanceSession>> GetSelectedSessions()
    {
        return await _dataSystemFacade.GetSelectedSessionsByIds(
            ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds);
    }

    private void SetTreeConstruction(bool inProgress)
    {
        constructingTree = inProgress;
    }

    private void SetDefaultShotParameterValue()
    {
        var configObject = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(
            SystemGuids.ShotTreeConfig) as ShotTreeConfigDataModel;
        // The cast gives null when the saved model is missing or of another type, and the
        // parameter is then left unchanged.
        if (configObject != null)
            SetShotParameter((int)configObject.AvgParameter);
    }

    /// <summary>
    /// Both branches pass false as the second argument; only the first argument follows expand.
    /// </summary>
    public void ExpandShotTree(bool expand)
    {
        if (expand)
        {
            OnSetShotParameter?.SetShotTreeExpanded(true, false);
        }
        else
        {
            OnSetShotParameter?.SetShotTreeExpanded(false, false);
        }
    }
}
