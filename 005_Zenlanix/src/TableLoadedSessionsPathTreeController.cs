/*
 * Keeps the table screen's path tree of selected sessions in step with session loads and unloads.
 * Nodes are TableSessionNodeViewModel instances that receive the table parameters, the table
 * view's horizontal scrollbar and a parent scroll rect. Session ids in _loadedSessions prevent
 * duplicate nodes and are cleared on each rebuild. The rebuild started in OnEnable is stored so
 * that load and unload handlers arriving before the first tree can await it. The shot-parameter
 * event is hooked in Start and released in OnDestroy, so it stays subscribed while the component
 * is disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.UnitDisplay;
using MiveZa.UI.Reports.TableScreen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TableLoadedSessionsPathTreeController : NodeController
{
    PathTreeViewModel tree;

    /// <summary>
    /// The table view that will listen to this path tree
    /// </summary>
    TableView _tableView;

    [SerializeField] private ScrollRect _parentScrollRect = null;


    private bool constructingTree;

    /// <summary>
    /// Holds only the rebuild started by OnEnable; rebuilds started from the add and remove paths
    /// are not stored.
    /// </summary>
    private Task _constructTreeTask;

    public ShotParameterEventSetter ShotTreeEvents;

    DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Ids of the sessions that have a node in the current tree.
    /// </summary>
    private List<int> _loadedSessions;

    /// <summary>
    /// Passed to every new session node; after SetTableParameters replaces it, nodes created later
    /// receive the new list.
    /// </summary>
    private List<ShotParameter> TableParameters = new List<ShotParameter>();

    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        ShotTreeEvents = new ShotParameterEventSetter();
        _loadedSessions = new List<int>();
    }

    private void Start()
    {
        // Paired with OnDestroy rather than OnEnable and OnDisable, unlike the session events.
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent += SetShotParameter;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent -= SetShotParameter;

    }

    private void OnEnable()
    {
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;

        _constructTreeTask = ConstructTreeAsync();
    }

    private void OnDisable()
    {
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;
    }

    public Transform GetChildContainer()
    {
        return transformChildContainer;
    }


    private async Task ConstructTreeAsync()
    {
        var sessions = await GetSelectedSessions();
        ConstructTree(sessions);
    }

    private async void HandleSessionLoaded(PerformanceSession session)
    {
        if (session == null)
            return;

        // Example: a session loaded while the first fetch is still running waits for that rebuild,
        // then is added with overwrite.
        if (tree == null && _constructTreeTask != null)
            await _constructTreeTask;

        AddSessionToTree(session, true);
    }

    private async void HandleSessionUnloaded(PerformanceSession session)
    {
        if (tree == null && _constructTreeTask != null)
            await _constructTreeTask;

        RemoveSessionFromTree(session, true);
    }

    private void AddSessionToTree(PerformanceSession session, bool overwrite = false)
    {
        if (constructingTree && !overwrite)
            return;

        if (tree == null)
        {
            ConstructTreeAsync().ConfigureAwait(false);
        }

        // Example: if id 7 is already listed, a second load of session 7 adds no node; a rebuild
        // whose list contains id 7 twice also gets only one node.
        if (!_loadedSessions.Contains(session.Id))
        {
            _loadedSessions.Add(session.Id);

            var sessionNodeViewModel = new TableSessionNodeViewModel(tree.Root, session, childNodeGameObjectFactory, TableParameters);
            // SetParentTableView must have been called before the first session is added, since
            // the scrollbar is read from _tableView here.
            sessionNodeViewModel.SetTableHorizontalScrollbar(_tableView.GetHorizontalScrollbar());
            sessionNodeViewModel.SetTableParentScrollRect(_parentScrollRect);
            tree.Root.InsertChild(sessionNodeViewModel, 0);

            // If we dont do this. When we load a new session with the same name for performanceSession as one in the path tree.
            // Nothing is in the path tree
            if (!tree.Root.Expanded)
            {
                tree.Root.Expand();
            }
        }
    }

    private void RemoveSessionFromTree(PerformanceSession session, bool overwrite = false)
    {
        if (constructingTree && !overwrite)
            return;

        if (tree == null)
        {
            ConstructTreeAsync().ConfigureAwait(false);
        }

        // List.Remove returns false and changes nothing when the id is not listed.
        _loadedSessions.Remove(session.Id);
        tree.Root.RemoveChild(session);
    }

    private void ConstructTree(List<PerformanceSession> sessions)
    {
        if (tree != null)
        {
            tree.Destroy();
        }

        // The old tree is destroyed before it is replaced, and the id list is cleared with it so
        // it matches the new, empty tree.
        tree = new PathTreeViewModel(transformChildContainer);
        _loadedSessions.Clear();

        // Must follow the tree assignment, because base Initialize calls
        // ConstructChildEventContainer, which reads tree.Root.
        Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, ShotTreeEvents));

        // _loadedSessions is cleared on rebuild, so every session gets a node in the new tree.
        foreach (var session in sessions)
        {
            AddSessionToTree(session);
        }
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        // Wraps the root container stored by base Initialize together with the tree root, for the
        // table's child nodes.
        return new TableClubGroupNodeEventContainer(eventContainer, tree.Root);
    }

    private async Task<List<PerformanceSession>> GetSelectedSessions()
    {
        return await _dataSystemFacade.GetSelectedSessionsByIds(
            ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds);
    }

    public void SetTableParameters(List<ShotParameter> parameters)
    {
        TableParameters = parameters;
    }

    public void SetShotParameter(int parameter)
    {
        // Reaches the nodes through ShotTreeEvents, which each rebuild passes into the root
        // EventContainer.
        ShotTreeEvents.SetShotParameter(parameter);
    }

    public void SetParentTableView(TableView tableView)
    {
        this._tableView = tableView;
    }
}
