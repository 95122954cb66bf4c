/*
 * Builds and keeps current a table-style path tree of shot groups for the active performance
 * session. A session switch, a recovery update, re-enabling, or a custom group list destroys the
 * old PathTreeViewModel and builds a new one on the main thread through UnityMainThreadDispatcher.
 * Notifications about a new or deleted group from the facade or the repository add or remove one
 * group node instead. Every group node is created in InsertShotGroup, which puts it at index 0 and
 * gives it the table's horizontal scrollbar, the parent scroll rect, the column parameters and the
 * compare mode. SetParentTableView has to be called before the first insert, because
 * InsertShotGroup reads the scrollbar from that view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TableScreen = MiveZa.UI.Reports.TableScreen;

public class TablePathTreeController : NodeController
{
    [SerializeField]
    private ScrollRect _parentScrollRect;

    /// <summary>
    /// The current tree. It is null until the first queued build runs and is replaced on every full
    /// rebuild.
    /// </summary>
    private PathTreeViewModel tree;
    /// <summary>
    /// The session the tree was last built for. HandleOnActiveManagerChange compares against it,
    /// and each queued build sets it when it finishes.
    /// </summary>
    private PerformanceSession currentSession;
    public ShotParameterEventSetter ShotTreeEvents;
    /// <summary>
    /// Column parameters handed to each new group node. SetTableParameters swaps in a new list, and
    /// nodes created before that are not given it.
    /// </summary>
    private List<ShotParameter> tableParameters = new List<ShotParameter>();
    private TablePathTreeNodeParameterSetter _parameterSetter;
    /// <summary>
    /// Starts from the toggle event's stored state in OnEnable, then follows HandleCompareMode. It
    /// is applied to each group node when the node is inserted.
    /// </summary>
    public bool CompareMode { get; private set; }
    private TableScreen.TableView _tableView;
    
    private IUiManager _uiManager;
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    private void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade, ISessionRepoDataSource sessionRepoDataSource)
    {
        _uiManager = uiManager;
        _dataSystemFacade = dataSystemFacade;
        
        // Repository notifications go through the same insert path as facade events, so a group
        // may arrive twice; InsertShotGroup skips groups already in the tree.
        sessionRepoDataSource.OnAddShotGroupToSessionObservable.Subscribe(NewShotGroupCreated).AddTo(this);
    }
    
    /// <summary>
    /// Unity runs Awake before OnEnable, so ShotTreeEvents already exists when OnEnable's build
    /// wraps it in the root EventContainer.
    /// </summary>
    private void Awake()
    {
        ShotTreeEvents = new ShotParameterEventSetter();
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent += SetShotParameter;
        new UnityEngine.Object[]{_parentScrollRect}.HandleNullChecks();
    }
    private void OnDestroy()
    {
        // Only the shot parameter handler is removed here, because Awake added it. The other
        // handlers are paired across OnEnable and OnDisable.
        EventManager.Instance.GetEvent<OnSetShotTreeParameterEvent>().intEvent -= SetShotParameter;
    }
    
    private void OnEnable()
    {
        _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;
        _dataSystemFacade.OnShotGroupCreated += HandleOnNewShotGroup;
        _dataSystemFacade.OnGroupDeleted += HandleOnRemoveShotGroup;
        EventManager.Instance.GetEvent<OnRecoveryUpdate>().simpleEvent += OnRecoveryUpdateSessionUpdate;
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += HandleCompareMode;
        EventManager.Instance.GetEvent<OnCreateShotGroupForPFE>().shotGroupListEvent += ConstructCustomTree;
        
        CompareMode = EventManager.Instance.GetEvent<OnToggleTracersEvent>().CompareMode;
        // Each enable rebuilds from the active session, so changes missed while the component was
        // disabled are picked up.
        ConstructTree(_dataSystemFacade.GetActiveSession());
    }

    private void OnDisable()
    {
        _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;
        _dataSystemFacade.OnShotGroupCreated -= HandleOnNewShotGroup;
        _dataSystemFacade.OnGroupDeleted -= HandleOnRemoveShotGroup;
        EventManager.Instance.GetEvent<OnRecoveryUpdate>().simpleEvent -= OnRecoveryUpdateSessionUpdate;
        EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= HandleCompareMode;
        EventManager.Instance.GetEvent<OnCreateShotGroupForPFE>().shotGroupListEvent -= ConstructCustomTree;
    }
    
    private void OnRecoveryUpdateSessionUpdate()
    {
        var session = _dataSystemFacade.GetActiveSession();
        // With recovery set, the rebuild takes every group of the session in stored order instead
        // of the filtered, active-first ordering.
        ConstructTree(session, true);
    }

    private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
    {
        var session = args.ActiveSession;

        if (session == null)
        {
            return;
        }

        // The tree is rebuilt only when a different session becomes active. Announcing the same
        // session again changes nothing.
        if (currentSession == null || currentSession != session)
        {
            currentSession = session;
            ConstructTree(session);
        }
    }

    private void NewShotGroupCreated(ShotGroup newShotGroup)
    {
        if (newShotGroup != null)
        {
            // The repository callback has no sender, so null is passed on.
            HandleOnNewShotGroup(null, newShotGroup);
        }
    }

    private void HandleOnNewShotGroup(object sender, ShotGroup newShotGroup)
    {
        if (newShotGroup == null)
        {
            return;
        }

        // With no tree there is no root to insert into. A full rebuild from the active session
        // picks up the new group instead.
        if (tree == null)
        {
            ConstructTree(_dataSystemFacade.GetActiveSession());
            return;
        }
        
        InsertShotGroup(newShotGroup);
    }
    
    private void HandleOnRemoveShotGroup(ShotGroup removedShotGroup)
    {
        // Removes the deleted group's node from the root.
        tree.Root.RemoveChild(removedShotGroup);
    }
    
    private void HandleCompareMode(bool compareMode)
    {
        CompareMode = compareMode;
    }
    
    /// <summary>
    /// Returns the session's groups reversed, with the active group moved to the end. Since each
    /// insert goes to index 0, the active group lands on top. Example: groups A, B, C with B active
    /// give [A, C], then [C, A], then [C, A, B]. Inserting at 0 each time shows B, A, C.
    /// </summary>
    private List<ShotGroup> GetGroupsFromActiveSessionTree()
    {
        var session = _dataSystemFacade.GetActiveSession();
        var activeGroup = _dataSystemFacade.GetActiveShotGroup();
        var result = new List<ShotGroup>();

        foreach (var group in session.ShotGroups)
        {
            // Null entries, groups whose Session is another session, and the active group are left
            // out at this stage.
            if (group != null && group.Session.Equals(session) && !group.Equals(activeGroup))
            {
                result.Add(group);
            }
        }

        result.Reverse();

        // The active group is appended only if it belongs to this session.
        if (activeGroup != null && activeGroup.Session.Equals(session))
        {
            result.Add(activeGroup);
        }

        return result;
    }

    /// <summary>
    /// Rebuilds the tree from an explicit group list sent with the PFE event instead of from the
    /// session. The payload is cast to List&lt;ShotGroup&gt; and reversed in place, which changes
    /// the sender's list object. After the index-0 inserts, the list shows in its original order.
    /// Example: [X, Y, Z] becomes [Z, Y, X], and inserting each at 0 displays X, Y, Z.
    /// </summary>
    public void ConstructCustomTree(object shotGroups)
    {
        var session = _dataSystemFacade.GetActiveSession();
        
        if (session == null)
        {
            return;
        }
        
        // The rebuild is queued, so the old tree stays in place until the dispatcher runs this on
        // the main thread.
        UnityMainThreadDispatcher.Instance().Enqueue(()=>
        {
            tree?.Destroy();

            tree = new PathTreeViewModel(transformChildContainer);
           
            Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, ShotTreeEvents));

            List<ShotGroup> groups = new List<ShotGroup>();
            groups = shotGroups as List<ShotGroup>;
            
            groups.Reverse();
            
            foreach (var group in groups)
            {
                InsertShotGroup(group);
            }
            
            currentSession = session;
        });
        
    }


    /// <summary>
    /// Destroys the current tree and, on the main thread, builds a new root and inserts the
    /// session's groups. Recovery uses session.ShotGroups as stored. Otherwise
    /// GetGroupsFromActiveSessionTree supplies the filtered, ordered list.
    /// </summary>
    private void ConstructTree(PerformanceSession session, bool recovery = false)
    {
        if (session == null)
        {
            return;
        }
        
        UnityMainThreadDispatcher.Instance().Enqueue(()=>
        {
            tree?.Destroy();
            
            // If the child container is gone, the build stops after the old tree has been
            // destroyed.
            if (transformChildContainer == null)
            {
                return;
            }
            tree = new PathTreeViewModel(transformChildContainer);
           
            // The root's event container is built around ShotTreeEvents, so parameter changes sent
            // through SetShotParameter reach the whole tree.
            Initialize(tree.Root, transformChildContainer, new EventContainer(tree.Root, ShotTreeEvents));
            var groups = new List<ShotGroup>();
            
            if (recovery)
            {
                groups = session.ShotGroups.ToList();
            }
            else
            {
                groups = GetGroupsFromActiveSessionTree();
            }

            foreach (var group in groups)
            {
                InsertShotGroup(group);
            }
            
            currentSession = session;
        });
    }
    
    private void InsertShotGroup(ShotGroup group)
    {
        // A group that already has a node under the root is ignored, so the same group arriving
        // from both the facade and the repository yields one node.
        if (tree.Root.FindChild(group) != null)
        {
            return;
        }
        var tableClubGroup = new TableClubGroupNodeViewModel(tree.Root, childNodeGameObjectFactory, group, tableParameters);
        tableClubGroup.SetTableHorizontalScrollbar(_tableView.GetHorizontalScrollbar());
        tableClubGroup.SetTableParentScrollRect(_parentScrollRect);
        // Index 0 puts the most recent insert at the top, and callers order their lists with that
        // in mind.
        tree.Root.InsertChild(tableClubGroup, 0);
        
        tableClubGroup.SetCompareMode(CompareMode, false);
        
        // Only the node whose group is the facade's active shot group is flagged as active.
        tableClubGroup.SetActiveGroup(group == _dataSystemFacade.GetActiveShotGroup());

        // Expands the root on the first insert so the new node shows.
        if (!tree.Root.Expanded)
        {
            tree.Root.Expand();
        }
    }

    /// <summary>
    /// Children of the root get a table-group event container linked to this controller's container
    /// and to the tree root.
    /// </summary>
    protected override EventContainer ConstructChildEventContainer()
    {
        return new TableClubGroupNodeEventContainer(eventContainer, tree.Root);
    }

    public void SetTableParameters(List<ShotParameter> parameters)
    {
      tableParameters = parameters;
    }

    /// <summary>
    /// Called from OnSetShotTreeParameterEvent, which Awake wires up, and passed on to
    /// ShotTreeEvents.
    /// </summary>
    public void SetShotParameter(int parameter)
    {
        ShotTreeEvents.SetShotParameter(parameter);
    }

    public void SetParentTableView(TableScreen.TableView tableView)
    {
        _tableView = tableView;
    }
}
