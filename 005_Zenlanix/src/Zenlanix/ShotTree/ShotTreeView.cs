/*
 * Keeps a virtualizing tree of sessions, shot groups and shots in step with the data system and a
 * session navigator presenter. Start wires the tree events, the active-change subscriptions and
 * the edit-option events, then a coroutine builds the model and presenter one frame later and
 * loads. Most public view methods queue their tree edits on the main-thread dispatcher through
 * main. Besides real items, the tree and the child lists hold placeholders: a null item after each
 * empty shot group, and a "shot goes here" marker whose holder is tracked in
 * currentAddtionalElementHolder and moved as the active group, session, expansion or collapse
 * changes. The selection handler is detached around programmatic selection changes so they do not
 * reach the presenter.
 */
namespace Zenlanix.ShotTree
{
    using SelmeDex;
    using Battlehub.UIControls;
    using DataSystem;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Profiling;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Zenject;
    using DG.Tweening;
    using System.Collections;
    using System.Collections.Generic;
    using VacuumShaders.TerrainToMesh;
    using DG.Tweening.Core;
    using static Battlehub.UIControls.VirtualizingTreeView;

    public class ShotTreeView : ShotDataDisplay, ISessionNavigatorView, INavigatorItemActions
    {
        /// <summary>
        /// Both stay null until DelayedModelPresenterInit runs; Refresh uses ?. so it does nothing
        /// before then.
        /// </summary>
        private ISessionNavigatorPresenter presenter;
        private ISessionNavigatorModel model;
        // stored in inspector by tree view prefab
        public VirtualizingTreeView TreeView;
        [SerializeField] private Text LoadingText;
        [SerializeField] private OnSessionEvent OnSessionEditClicked;
        [SerializeField] private OnShotGroupEvent OnShotGroupEditClicked;
        [SerializeField] private OnShotGroupEvent OnTagClicked;
        public VirtualizingScrollRect scrollRect;
        [SerializeField] private ShotTreeOptionsController editOptions;
        private const string LoadingMessage = "LOADING";
        private DataSystemFacade _dataSystemFacade;

        private ShotTreeView.SingleSubscriberOfSelection singleSubscriberOfSelection = new ShotTreeView.SingleSubscriberOfSelection();

        private Zenlanix.UnitDisplay.ShotParameter _shownParameter;

        private bool adding;

        public IComparisonSystem ComparisonSystem { get; private set; }

        /// <summary>
        /// Builds a fresh args object on every read by calling GenerateActiveArgs, so two reads in
        /// one expression may call it twice.
        /// </summary>
        private PerformanceAppActiveArgs TrackedArgs
        {
            get { return _dataSystemFacade.GenerateActiveArgs(); }
        }

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        /// <summary>
        /// Treats an object whose scene has a negative build index as a prefab. It throws when run
        /// in the editor outside play mode.
        /// </summary>
        public static bool IsPrefab(Transform This)
        {

            if (Application.isEditor && !Application.isPlaying)
                throw new System.InvalidOperationException("Does not work in edit mode");

            return This.gameObject.scene.buildIndex < 0;

        }

        internal void Refresh()
        {
            presenter?.Load();
        }

        private void Start()
        {
            // Read before the model is built in DelayedModelPresenterInit, which passes it to the
            // model constructor.
            ComparisonSystem = ServiceLocator.Instance.ComparisonSystem;

            TreeView.ItemDataBinding += OnItemDataBinding;
            TreeView.SelectionChanged += OnSelectionChanged;
            TreeView.ItemsRemoved += OnItemsRemoved;
            TreeView.ItemExpanding += OnItemExpanding;
            TreeView.ItemCollapsed += OnItemCollapsed;
            TreeView.ItemsRemoving += OnItemRemoving;
            TreeView.OnItemsHiddenByCollapse += OnItemsHiddenByCollapse;

            // Subscribe when another SessionCollection has become active
            _dataSystemFacade.SubscribeToActiveChanges(ActiveArgsAdditionalElements);

            // Subscribe to Active Changes
            _dataSystemFacade.SubscribeToActiveChanges(ActiveArgsPlayerSwitch);

            // Both handlers only rebind rows, because OnItemDataBinding reads the edit mode and
            // the chosen parameter each time a row is bound.
            editOptions.OnShotTreeEditMode += OnEditModeChange;
            editOptions.OnChangeChosenParameter += OnChangeChosenParameter;

            // Model and presenter creation is deferred, so tree events that fire before it
            // finishes find presenter still null.
            StartCoroutine(DelayedModelPresenterInit());
        }

        private IEnumerator DelayedModelPresenterInit()
        {
            yield return new WaitForEndOfFrame();
            // The model gets a delegate rather than the list, so it reads scrollRect.Items at the
            // time it calls it, not the items present now.
            System.Func<IList> GetItems = () => scrollRect.Items;
            
            model = new SessionNavigatorModel(_dataSystemFacade, ComparisonSystem, GetItems);
            presenter = new SessionNavigatorPresenter(this, model);

            Refresh();
            // Assigning through the property raises ShownParamterChanged; the same single
            // parameter is then pushed to the edit options so both sides start with the saved
            // choice.
            ShownParameter = SaveParameterSelectionSystem.LoadParameterSelection().GetSingleParameter();
            editOptions.ReceiveDataSelection(new System.Collections.Generic.List<Zenlanix.UnitDisplay.ShotParameter>() {ShownParameter});
        }

        /// <summary>
        /// Acts only when the change came from the live player type: it unsubscribes the previous
        /// player's session collection, if any, subscribes the new active player's one and reloads
        /// through the presenter.
        /// </summary>
        private void ActiveArgsPlayerSwitch(PerformanceAppActiveArgs args)
        {
            main(() =>
            {

                if (args.TriggeredBy == typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>))
                {
                    if (args.InactivePlayer != null)
                    {
                        _dataSystemFacade.SessionCollectionSubscribe(args.InactivePlayer, false);
                    }

                    _dataSystemFacade.SessionCollectionSubscribe(args.ActivePlayer, true);

                    System.Func<IList> GetItems = () => scrollRect.Items;

                    Refresh();

                }

            });

        }

        /// <summary>
        /// Holds the pending rebind coroutine; null when none is waiting.
        /// </summary>
        Coroutine BindAllCoroutine;
        /// <summary>
        /// Debounces full rebinds: a pending rebind is stopped and restarted, so for example an
        /// edit-mode toggle and a parameter change in the same frame lead to a single BindAll after
        /// the next fixed update.
        /// </summary>
        private void TriggerBindAll()
        {
            if(BindAllCoroutine == null)
            {
                BindAllCoroutine = StartCoroutine(StartBindAll());
                return;
            }

            StopCoroutine(BindAllCoroutine);
            BindAllCoroutine = StartCoroutine(StartBindAll());
        }

        private IEnumerator StartBindAll()
        {
            yield return new WaitForFixedUpdate();
            TreeView.BindAll();
            // Cleared after BindAll so the next trigger starts a new coroutine instead of stopping
            // a finished one.
            BindAllCoroutine = null;
        }

        private void OnEditModeChange(bool edit)
        {
            TriggerBindAll();
        }

        private void OnChangeChosenParameter(Zenlanix.UnitDisplay.ShotParameter param)
        {
            TriggerBindAll();
        }

        

        private void OnItemsHiddenByCollapse(object sender, VirtualizingItemsHiddenByCollapseArgs e)
        {
        }

        private void OnItemRemoving(object sender, ItemsCancelArgs e)
        {
        }

        private void FindItem(PerformanceSession session)
        {

        }

        /// <summary>
        /// For a shot group, the presenter is told of the collapse; if that group is the active one
        /// and no children are being added, the marker moves up to the group's session, removed
        /// first only when this group held it. For a session, the active session is expanded again
        /// at once and takes the marker if it is held elsewhere; any other session collapse goes to
        /// the presenter.
        /// </summary>
        private void OnItemCollapsed(object sender, VirtualizingItemCollapsedArgs e)
        {

            IGroupItem item = e.Item as IGroupItem;
            Debugger($"OnItemCollapsed - {item}");
            if (item is ShotGroupNavigatorItem)
            {
                ShotGroupNavigatorItem shotGroupItem = item as ShotGroupNavigatorItem;
                presenter.OnItemCollapsed(item, TreeView.SelectedItem, e.wasSelectedDestroyedByCollapse);

                // The active group is compared by reference with the freshly generated active
                // args; null args give no match.
                if (shotGroupItem.ShotGroup == _dataSystemFacade.GenerateActiveArgs()?.ActiveShotGroup)
                {
                    Debugger("Calling Transition in OnItemCollapsed...");
                    if (!adding)
                    {
                        if (item == currentAddtionalElementHolder)
                        {
                            RemoveShotGoesHereSearch();
                        }
                        InsertShotGoesHere(shotGroupItem.GetParentItem());
                    }
                }
            }
            else if (item is SessionNavigatorItem)
            {
                if ((item as SessionNavigatorItem).GroupData == TrackedArgs?.ActiveSession)
                {
                    // The active session is not allowed to stay collapsed.
                    TreeView.Expand(item);

                    // Skipped during AddChildrenToGroup, which places the marker itself once it
                    // has finished inserting.
                    if (!adding && currentAddtionalElementHolder != item)
                    {
                        RemoveShotGoesHereSearch();
                        InsertShotGoesHere(item);
                    }
                }
                else
                {
                    presenter.OnItemCollapsed(item, TreeView.SelectedItem, e.wasSelectedDestroyedByCollapse);
                }
            }
            

        }

        /// <summary>
        /// Removes the subscriptions made in Start for binding, selection, removal and expansion,
        /// and the two active-change listeners, and lets the presenter release its own resources.
        /// </summary>
        private void OnDestroy()
        {
            TreeView.ItemDataBinding -= OnItemDataBinding;
            TreeView.SelectionChanged -= OnSelectionChanged;
            TreeView.ItemsRemoved -= OnItemsRemoved;
            TreeView.ItemExpanding -= OnItemExpanding;
            presenter.OnDestroy();

            _dataSystemFacade.UnsubscribeToActiveChanges(ActiveArgsAdditionalElements);
            _dataSystemFacade.UnsubscribeToActiveChanges(ActiveArgsPlayerSwitch);
        }

        /// <summary>
        /// Supplies the children straight from the item's ChildItems, which also hold any null and
        /// marker placeholders, so those appear as rows. Non-group items are ignored.
        /// </summary>
        private void OnItemExpanding(object sender, VirtualizingItemExpandingArgs e)
        {

            if (!(e.Item is IGroupItem))
            {
                return;
            }

            IGroupItem item = e.Item as IGroupItem;
            e.Children = item.ChildItems;

            if(item is ShotGroupNavigatorItem)
            {

                
                ShotGroupNavigatorItem shotGroup = item as ShotGroupNavigatorItem;

                // When the active group expands outside an add, the marker is placed at the top of
                // its children; an existing marker elsewhere is removed first.
                if (shotGroup.ShotGroup == _dataSystemFacade.GenerateActiveArgs()?.ActiveShotGroup && !adding)
                {
                    if(currentAddtionalElementHolder != item)
                    {
                        RemoveShotGoesHereSearch();
                    }
                    InsertShotGoesHere(item);
                }
                

            }
            else
            {
                var session = (item as SessionNavigatorItem).GroupData;
            }

            // Queued, so the presenter hears about the expansion after the current tree operation
            // has finished.
            main(() => {
                presenter.OnSessionItemExpanded(item);
            });
        }

        private void OnSelectionChanged(object sender, SelectionChangedArgs e)
        {
            Debugger($"OnSelectionChanged - new  = {e.NewItem} | old = {e.OldItem}");
            DeselectOldItem(e);
            SelectNewItem(e);
        }

        /// <summary>
        /// Clears the Selected flag on the previous item, except on shot items, which are left as
        /// they are. Any other item is cast to BaseNavigatorItem.
        /// </summary>
        private void DeselectOldItem(SelectionChangedArgs e)
        {

            var oldItem = e.OldItem;
            
            if (oldItem == null || oldItem is ShotNavigatorItem)
            {
                return;
            }

            (oldItem as BaseNavigatorItem).Selected = false;

        }

        /// <summary>
        /// Routes the new selection by item kind: sessions go to the presenter and are expanded on
        /// a later queued step, shots go to the presenter and are flagged selected, groups go to
        /// the presenter, and a null placeholder selects its owning group instead.
        /// </summary>
        private void SelectNewItem(SelectionChangedArgs e)
        {
            

            var item = e.NewItem;

            if(item == null)
            {
                return;
            }

            if(item is SessionNavigatorItem)
            {
                 
                presenter.OnSessionItemSelected(item as SessionNavigatorItem);

                main(() => 
                { 
                    if (!TreeView.IsExpanded(item))
                    {
                        TreeView.Expand(item); 
                    } 
                });

                return;
            }
            else if(item is ShotNavigatorItem)
            {
                
                presenter.OnShotItemSelected(item as ShotNavigatorItem);
                (item as BaseNavigatorItem).Selected = true;
                return;
            }
            else if(item is ShotGroupNavigatorItem)
            {
                
                presenter.OnItemSelected(item);
                return;
            }
            else if (item is NullNavigatorItem)
            {
                
                ShotGroupNavigatorItem group = (item as NullNavigatorItem).GetParentItem();
                presenter.OnItemSelected(group);

                return;
            }

        }

        /// <summary>
        /// Each row gets this view as its action sink, plus the current edit mode and chosen
        /// parameter, so rows reflect those options at bind time.
        /// </summary>
        private void OnItemDataBinding(object sender, VirtualizingTreeViewItemDataBindingArgs e)
        {

            var navItem = e.ItemPresenter.GetComponentInChildren<ParentRowContainerComponent>(true);
            navItem.actions = this;

            bool inEditMode = editOptions != null ? editOptions.InEditMode : false;
            Zenlanix.UnitDisplay.ShotParameter param = editOptions.GetChosenParameter;
            navItem.Bind(e, inEditMode, param);
            
        }

        private void OnItemsRemoved(object sender, ItemsRemovedArgs e){
        }

        private void OnItemBeginDrag(object sender, ItemArgs e)
        {
        }
        private void OnItemBeginDrop(object sender, ItemDropCancelArgs e)
        {
        }
        private void OnItemEndDrag(object sender, ItemArgs e)
        {
        }
        private void OnItemDrop(object sender, ItemDropArgs e)
        {
            var dest = e.DropTarget;

        }

        /// <summary>
        /// Rebuilds the whole tree from the presenter's data on the main thread. Selection events
        /// are detached and the marker holder cleared, since the old marker leaves with the old
        /// items. The top level is reversed on a copy, while the group and shot lists are reversed
        /// in place inside the caller's items. Empty groups get null placeholders, the active
        /// session gets the marker, and the target row is the active shot, or the active group when
        /// it has no shots.
        /// </summary>
        public void LoadData(List<IGroupItem> data, int selectedIndex)
        {


            main(() => {
                Zenlanix.Tools.Logger.Log($"LoadData : count = {data.Count}, selected = {selectedIndex}");

                TreeView.SelectionChanged -= OnSelectionChanged;
                TreeView.SelectedIndex = -1;
                currentAddtionalElementHolder = null;

                // Example: sessions [A, B, C] from the presenter become [C, B, A] in the tree.
                List<IGroupItem> reverseData = new List<IGroupItem>(data);

                reverseData.Reverse();
                data = reverseData;

                for (int i = 0; i < data.Count; i++)
                {
                    // Every second-level child is cast to IGroupItem, so each session child is
                    // expected to be a group whose shots can be reversed too.
                    data[i].ChildItems.Reverse();

                    for (int j = 0; j < data[i].ChildItems.Count; j++)
                    {
                        ((IGroupItem)data[i].ChildItems[j]).ChildItems.Reverse();
                    }
                }

                IItem nextTarget = null;
                foreach (IGroupItem session in data)
                {

                    PopulateEmptySessionWithNull(session);

                    // Each comparison calls GenerateActiveArgs again, so the active session, group
                    // and shot are read afresh for every item.
                    if ((session.GetData() as PerformanceSession) == _dataSystemFacade.GenerateActiveArgs().ActiveSession)
                    {
                        InsertShotGoesHere(session);
                        foreach(var group in session.ChildItems)
                        {

                            if(group.GetData() == _dataSystemFacade.GenerateActiveArgs().ActiveShotGroup)
                            {
                                if(_dataSystemFacade.GenerateActiveArgs().ActiveShotGroup.Shots.Count > 0)
                                {
                                    foreach (var shot in (group as IGroupItem).ChildItems)
                                    {
                                        if (shot.GetData() == _dataSystemFacade.GenerateActiveArgs().ActiveShot)
                                        {
                                            nextTarget = shot;
                                        }
                                    }
                                }
                                else
                                {
                                    nextTarget = group;
                                }
                                
                                continue;
                            }

                        }
                    }
                }

                TreeView.Items = data;
                // Set while the handler is detached, so this index does not reach the presenter.
                TreeView.SelectedIndex = selectedIndex;
                TreeView.SelectionChanged += OnSelectionChanged;

                // Starts from all sessions collapsed, then opens only the path to the target.
                CollapseAll();
                if(nextTarget != null)
                {
                    // The resolver walks up through GetParentItem and returns null for items that
                    // are not children, which ends the walk at the session.
                    TreeView.ExpandTo(nextTarget, (IItem childItem) =>
                    {
                        if(childItem is IChildItem<IGroupItem>)
                        {
                            return (childItem as IChildItem<IGroupItem>).GetParentItem();
                        }

                        return null;
                    });
                }


                // Set after the handler is reattached, so selecting the target does reach
                // OnSelectionChanged; a null target clears the selection.
                TreeView.SelectedItem = nextTarget;

            });
        }





        /// <summary>
        /// Adds a null placeholder after every shot group in the session that has no children. The
        /// targets are collected first because InsertNullElement inserts into session.ChildItems,
        /// and changing a List while a foreach walks it throws.
        /// </summary>
        private void PopulateEmptySessionWithNull(IGroupItem session)
        {
            var nullTargets = new List<(SessionNavigatorItem,ShotGroupNavigatorItem)>();

            foreach (IChildItem<IGroupItem> shotGroup in session.ChildItems)
            {
                if (shotGroup is ShotGroupNavigatorItem && (shotGroup as ShotGroupNavigatorItem).ChildItems.Count == 0)
                {
                    nullTargets.Add((session as SessionNavigatorItem,shotGroup as ShotGroupNavigatorItem));
                }
            }

            foreach (var target in nullTargets)
            {
                var group = target.Item2;
                InsertNullElement(session, group);
            }
        }


        /// <summary>
        /// Sets the text directly on the calling thread, unlike HideLoading, which queues its
        /// change.
        /// </summary>
        public void ShowLoading()
        {
            LoadingText.text = LoadingMessage;
        }

        public void HideLoading()
        {

            main(() => {
                LoadingText.text = string.Empty;
            });

        }

        /// <summary>
        /// Every action passed here runs later on the main thread, in the order queued, so view
        /// updates from other threads touch Unity objects only there.
        /// </summary>
        public void main(System.Action action)
        {
            Zenlanix.Tools.UnityMainThreadDispatcher.Instance().Enqueue(() => { action(); });
        }

        /// <summary>
        /// Each new session goes to the top of the tree and is selected with the handler attached,
        /// so the presenter hears each selection; empty groups then get placeholders and all
        /// sessions end collapsed.
        /// </summary>
        public void AddData(List<IGroupItem> list)
        {
            main(() =>
            {
                Debugger($"0:==: in AddData() :==:");
                foreach(IGroupItem groupItem in list)
                {
                    
                    Debugger($"0a:==: {groupItem} being added to top");
                    TreeView.AddToTop(groupItem);
                    TreeView.SelectedItem = groupItem;

                    PopulateEmptySessionWithNull(groupItem);
                }
                CollapseAll();
            });
        }

        /// <summary>
        /// Collapses every top-level session. Sessions are collected into a separate list first, so
        /// the collapse calls do not run while TreeView.Items is being enumerated.
        /// </summary>
        private void CollapseAll()
        {

            var sessionList = new List<SessionNavigatorItem>();
            foreach (object item in TreeView.Items)
            {
                if (item is SessionNavigatorItem)
                {
                    sessionList.Add((SessionNavigatorItem)item);
                }
            }
            foreach (SessionNavigatorItem session in sessionList)
            {
                TreeView.Collapse(session);
            }
        }

        /// <summary>
        /// Removes each item from the tree as a root item; the items' own child lists are not
        /// changed here.
        /// </summary>
        public void DeleteData(List<IGroupItem> list)
        {
            Debugger("View - Deleting...");
            main(() =>

            {
                foreach(IGroupItem group in list)
                {
                    TreeView.RemoveChild(null, group);
                }
            });
        }

        /// <summary>
        /// Inserts new children at the front of a parent, on the main thread, with adding set so
        /// the expand and collapse handlers leave the marker alone. For shots, the session's null
        /// placeholders for groups that now have shots go first; the marker is always removed and
        /// later reinserted in groupParent if no holder remains. Example: a group [s2, s1]
        /// receiving s3 becomes [s3, s2, s1], and s2 is linked to follow s3.
        /// </summary>
        public void AddChildrenToGroup(IGroupItem groupParent, List<IChildItem<IGroupItem>> childList)
        {
            main(() =>
            {
                Debugger("1:==: in AddShotTreeChild() :==:");

                adding = true;

                // The kind of the whole batch is judged from its first element.
                if (childList[0] is ShotNavigatorItem)
                {
                    var shotgroup = groupParent as ShotGroupNavigatorItem;
                    var shotGroupParent = shotgroup.GetParent() as PerformanceSession;
                    var sessionItem = shotGroupParent.NavigatorItem as IGroupItem;

                    RemoveNullElement(sessionItem, groupParent as IChildItem<IGroupItem>);
                }

                RemoveShotGoesHereSearch();



                Debugger("1:==: in AddShotTreeChild() :==:");

                // Detached while rows are inserted so the SelectedItem assignment below is not
                // reported to the presenter.
                TreeView.SelectionChanged -= OnSelectionChanged;

                foreach (IChildItem<IGroupItem> groupItem in childList)
                {
                    Debugger($"1a:==: current " + StringOfGroupChildren(groupParent));
                    Debugger($"1aa:==: currentTree " + StringOfTreeView());
                    Debugger($"1aaa:==: inserting item {groupItem} into {groupParent} @index = 0 | childList count {childList.Count}");
                    // Removing an existing copy first keeps the item from appearing twice after
                    // the insert at index 0.
                    if (groupParent.ChildItems.Contains(groupItem))
                    {
                        groupParent.ChildItems.Remove(groupItem);
                    }
                    Debugger($"1aaaa:==: current " + StringOfGroupChildren(groupParent));
                    groupParent.ChildItems.Insert(0, groupItem);

                    Debugger($"1aaab:==: current " + StringOfGroupChildren(groupParent));



                    TreeView.AddChildToTop(groupParent, groupItem);
                    Debugger($"1aaac:==: current " + StringOfGroupChildren(groupParent));
                    Debugger($"1b:==: " + StringOfTreeView());


                    if (!groupParent.Expanded && groupParent.ChildItems.Count > 1)
                    {
                        TreeView.Expand(groupParent);
                    }
                    Debugger($"1bb:==: " + StringOfTreeView());
                    Debugger($"1bb:==: current " + StringOfGroupChildren(groupParent));

                    // The former first child, now at index 1, is linked to follow the new item in
                    // the tree. If it is the same object as the new item, an exception is thrown.
                    if (groupParent.ChildItems.Count > 1)
                    {
                        var sibling = groupParent.ChildItems[1];
                        Debugger($"1ba:==: current " + StringOfGroupChildren(groupParent));
                        var prevSibling = groupItem;
                        Debugger($"1ba:==: sibling {sibling} \n prevSibling = {groupItem} \n {StringOfGroupChildren(groupParent)}");
                        if (sibling != prevSibling)
                        {
                            TreeView.SetPrevSibling(sibling, groupItem);
                        } else { throw new System.Exception(); }

                    }

                    Debugger($"1bbb:==: " + StringOfTreeView());
                    if (groupParent.ChildItems.Count > 1)
                    {
                        TreeView.ExpandTo(groupItem, (IItem childItem) =>
                        {
                            if (childItem is IChildItem<IGroupItem>)
                            {
                                return (childItem as IChildItem<IGroupItem>).GetParentItem();
                            }

                            return null;
                        });
                    }
                    Debugger($"1c:==: " + StringOfTreeView());

                    // Selects the new row only when it is not the very first row of the flattened
                    // tree.
                    if (TreeView.IndexOf(groupItem) > 0)
                    {
                        TreeView.SelectedItem = groupItem;
                    }
                }

                Debugger($"1d:==: " + StringOfGroupChildren(groupParent));
                Debugger($"1dd:==: " + StringOfTreeView());
                TreeView.SelectionChanged += OnSelectionChanged;

                // A single new shot group starts empty, so it gets a null placeholder after it and
                // all sessions are collapsed.
                if (childList.Count == 1 && childList[0] is ShotGroupNavigatorItem)
                {

                    InsertNullElement(groupParent, childList[0]);
                    Debugger($"1e:==: collapse all!");
                    CollapseAll();
                }

                // RemoveShotGoesHereSearch cleared the holder above when it found a marker, so
                // this reinserts the marker under the parent.
                if(currentAddtionalElementHolder == null)
                {
                    InsertShotGoesHere(groupParent);
                }

                
                Debugger($"1f:==: expanding {groupParent}");
                TreeView.Expand(groupParent);

                Debugger($"1h:==: " + StringOfTreeView());

                Debugger($"1j:==: AddShotTreeChild() - END :==:");

                if (childList[0] is ShotNavigatorItem)
                {
                    var shotGroup = groupParent as ShotGroupNavigatorItem;
                    var shotGroupParent = shotGroup.GetParent() as PerformanceSession;
                    var sessionItem = shotGroupParent.NavigatorItem;
                }


                // Reset at the end of the queued body, so the handlers see adding as true only
                // while this body runs.
                adding = false;
            });


        }
        private void RemoveAllNull()
        {
        }

        /// <summary>
        /// Moves the marker when the active shot group changes within the same player. It returns
        /// early when the active and inactive players differ and ignores changes raised by the live
        /// player type. The marker goes into the active group when its row is expanded, otherwise
        /// into the active session; a null active group throws.
        /// </summary>
        private void ActiveArgsAdditionalElements(PerformanceAppActiveArgs args)
        {
            main(() =>
            {
                Debugger($"ShotTreeView - ActiveArgsAdditionalElements");
                // Checks freshly generated args, not the args that were passed in.
                if (_dataSystemFacade.GenerateActiveArgs().ActivePlayer != _dataSystemFacade.GenerateActiveArgs().InactivePlayer)
                {
                    return;
                }

                var activeGroup = args.ActiveShotGroup;
                var inactiveGroup = args.InactiveShotGroup;
                var activeSession = args.ActiveSession;
                var inactiveSession = args.InactiveSession;


                if (args.TriggeredBy != typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>) &&
                    activeGroup != inactiveGroup
                    )
                {
                    IGroupItem sessionOrGroupItem = null;

                    Debugger("0a:==: ShotTreeView " + (activeGroup != null ? activeGroup.ToString() : "but activeGroup is null!"));

                    if (activeGroup != null)
                    {
                        if (activeGroup.NavigatorItem != null && activeGroup.NavigatorItem.Expanded)
                        {
                            sessionOrGroupItem = activeGroup?.NavigatorItem as IGroupItem;
                        }
                        else
                        {
                            sessionOrGroupItem = activeSession?.NavigatorItem as IGroupItem;
                        }
                    }
                    else
                    {
                        throw new System.Exception("An active selection has to include a shotgroup");
                    }

                    Debugger("0a:==: ShotTreeView " + (sessionOrGroupItem != null ? sessionOrGroupItem.ToString() : "null"));

                    RemoveShotGoesHereSearch();
                    InsertShotGoesHere(sessionOrGroupItem);
                }



                return;
            });
        }

        /// <summary>
        /// Debug string printing of the list in IGroupItem
        /// </summary>
        private string StringOfGroupChildren(IGroupItem groupItem)
        {
            if(groupItem == null)
            {
                return $"NULL group item";
            }
            var str = $"X:==: printing children of {groupItem} ";
            foreach (var child in groupItem.ChildItems)
            {
                str += $"\n:==: {child} ";
            }
            return str;
        }

        /// <summary>
        /// Debug string printing of the TreeView.Items
        /// </summary>
        private string StringOfTreeView()
        {
            var str = "X:==: printing children of TreeView ";
            if(TreeView.Items == null)
            {
                return "X:==: printing children of TreeView - TreeView items = null";
            }
            foreach (var child in TreeView.Items)
            {
                str += $"\n:==: {child} ";
            }
            return str;
        }




        /// <summary>
        /// Inserts the NullNavigatorItem into the HierarchicalNavigatorItem's Child list after the given child
        /// To Tree View and child list
        /// </summary>
        private void InsertNullElement(IGroupItem groupItem, IChildItem<IGroupItem> childItem)
        {

            Debugger("2:==: in InsertNullElement() :==:");
            if( groupItem.ChildItems.Count == 0)
            {
                return;
            }
            var nullItem = new NullNavigatorItem(childItem as ShotGroupNavigatorItem);
            var index = groupItem.ChildItems.IndexOf(childItem) + 1; // bending time and space, since null isn't actually there
            Debugger($"2a:==: inserting empty into index = {index}");
            groupItem.ChildItems.Insert(index, nullItem);
            TreeView.AddChild(groupItem, nullItem);
            // AddChild alone does not fix the row order, so the placeholder is linked to follow
            // its group's row.
            TreeView.SetPrevSibling(nullItem, childItem);
            Debugger($"2b:==: " + StringOfGroupChildren(groupItem));

        }
        /// <summary>
        /// Removes every null placeholder in the session whose group now has at least one shot,
        /// from both the tree and the session's child list; placeholders of groups that are still
        /// empty stay.
        /// </summary>
        private void RemoveNullElement(IGroupItem sessionItem, IChildItem<IGroupItem> shotGroupItem )
        {

            Debugger($"3:==: in RemoveNullElement() :==:");
            var nulls = sessionItem.ChildItems.FindAll(item => item is NullNavigatorItem);

            Debugger($"3a:==: " + StringOfGroupChildren(sessionItem));
            Debugger($"3aa:==: " + StringOfTreeView());

            if (nulls != null)
            {
               foreach(var placeholder in nulls)
               {
                    if((placeholder as NullNavigatorItem).GetParentItem().ShotGroup.Shots.Count > 0)
                    {
                        TreeView.RemoveChild(sessionItem, placeholder);
                        sessionItem.ChildItems.Remove(placeholder);
                    }
               }
            }

            Debugger($"3ca:==: " + StringOfGroupChildren(sessionItem));
            Debugger($"3cb:==: " + StringOfTreeView());
            Debugger($"3cc:==: RemoveNullElement() - END :==:");
        }

        /// <summary>
        /// The group or session whose child list currently holds the marker; null when no marker is
        /// placed.
        /// </summary>
        IGroupItem currentAddtionalElementHolder = null;
        /// <summary>
        /// Records groupParent as the holder even when it is null or neither kind, in which case
        /// nothing is inserted. In a group, the marker goes first and the former first child is
        /// linked after it. In a session, it goes right after the active group.
        /// </summary>
        private void InsertShotGoesHere(IGroupItem groupParent)
        {
            Debugger($"4:==: in InsertShotGoesHere() :==:");

            currentAddtionalElementHolder = groupParent;

            Debugger($"4a:==: Current Element Holder is now: {currentAddtionalElementHolder}");

            if (currentAddtionalElementHolder is ShotGroupNavigatorItem)
            {
                Debugger("4b:==: Current Element Holder is a Shot Group");
                ShotGoesHereNavigatorItem editShowShotGoesHere = new ShotGoesHereNavigatorItem(currentAddtionalElementHolder as ShotGroupNavigatorItem);
                currentAddtionalElementHolder.ChildItems.Insert(0, editShowShotGoesHere);
                TreeView.AddChild(currentAddtionalElementHolder, editShowShotGoesHere);
                Debugger($"4ba:==: " + StringOfTreeView());
                if(currentAddtionalElementHolder.ChildItems.Count > 1)
                {
                    Debugger($"4c:==: setting previous sibling of {currentAddtionalElementHolder.ChildItems[1]} to {currentAddtionalElementHolder.ChildItems[0]} = {editShowShotGoesHere}");
                    TreeView.SetPrevSibling(currentAddtionalElementHolder.ChildItems[1], editShowShotGoesHere);
                }
            }
            else if (currentAddtionalElementHolder is SessionNavigatorItem)
            {
                Debugger($"4d:==: Current Element Holder is a Session - Looking for " + (TrackedArgs?.ActiveShotGroup != null ? TrackedArgs.ActiveShotGroup.Name : "ActiveShotgroup is null"));


                ShotGoesHereNavigatorItem editShowShotGoesHere = new ShotGoesHereNavigatorItem(currentAddtionalElementHolder as SessionNavigatorItem);

                // Counts up to and including the active group, so the marker lands just after it.
                // Example: [G1, G2, G3] with G2 active gives index 2, then [G1, G2, M, G3], G3
                // linked after M and M after G2. With no match, the index equals the count and the
                // marker is appended.
                int index = 0;
                foreach (var siblingGroup in currentAddtionalElementHolder.ChildItems)
                {
                    index++;
                    if (siblingGroup?.GetData() == _dataSystemFacade.GenerateActiveArgs()?.ActiveShotGroup)
                    {
                        break;
                    }
                }


                Debugger($"4d:==: inserting ShotGoesHere at index {index}");
                currentAddtionalElementHolder.ChildItems.Insert(index, editShowShotGoesHere);
                TreeView.AddChild(currentAddtionalElementHolder, editShowShotGoesHere);
                Debugger($"4da:==: " + StringOfTreeView());
                if (index < currentAddtionalElementHolder.ChildItems.Count - 1)
                {
                    Debugger($"4e:==: setting previous sibling of {currentAddtionalElementHolder.ChildItems[index+1]} to {currentAddtionalElementHolder.ChildItems[index]}( = {editShowShotGoesHere})");
                    TreeView.SetPrevSibling(currentAddtionalElementHolder.ChildItems[index + 1], editShowShotGoesHere);
                }
                // With an empty session the index is 0, so index - 1 is out of range; the
                // exception is logged as a warning instead of stopping the insert.
                try
                {
                    Debugger($"4f:==: setting previous sibling of {currentAddtionalElementHolder.ChildItems[index]}( = {editShowShotGoesHere}) to {currentAddtionalElementHolder.ChildItems[index -1]}");
                    TreeView.SetPrevSibling(editShowShotGoesHere, currentAddtionalElementHolder.ChildItems[index - 1]);
                }
                catch(System.Exception e)
                {
                    Debug.LogWarning(e);
                }
            }
            Debugger($"4g:==: " + StringOfGroupChildren(groupParent));
            Debugger($"4h:==: Tree " + StringOfTreeView());

        }

        /// <summary>
        /// Used only to build debug log text.
        /// </summary>
        private string GetGroupParentName(IGroupItem groupParent)
        {
            if (groupParent is SessionNavigatorItem)
            {
                return ((groupParent as SessionNavigatorItem).GetData() as PerformanceSession).Name;
            }else if(groupParent is ShotGroupNavigatorItem)
            {
                return ((groupParent as ShotGroupNavigatorItem).GetData() as ShotGroup).Name;
            }
            else
            {
                return groupParent == null? ">null<" : groupParent.GetType().ToString();
            }
        }

        /// <summary>
        /// Removes the markers found in the holder's list, from the tree under groupParent and from
        /// the holder's list, then links the first two children of groupParent in order. Unlike
        /// RemoveShotGoesHereSearch it leaves the holder set.
        /// </summary>
        private void RemoveShotGoesHere(IGroupItem groupParent)
        {
            Debugger($"5:==: in RemoveShotGoesHere() :==: " + GetGroupParentName(groupParent));
            if(groupParent == null)
            {
                return;
            }
            if(currentAddtionalElementHolder != null)
            {
                Debugger($"5a:==: Current Element Holder {currentAddtionalElementHolder}");
                var existingAdditional = currentAddtionalElementHolder.ChildItems.FindAll(nav => nav is ShotGoesHereNavigatorItem );
                Debugger($"5aa:==: existingAdditional is null = {existingAdditional == null}");

                if (existingAdditional != null)
                {
                    if(existingAdditional.Count > 0)
                    {
                        foreach (var additional in existingAdditional)
                        {
                            Debugger($"5aaa: remove Additional at index = {TreeView.IndexOf(additional)}");
                            TreeView.RemoveChild(groupParent, additional);

                            currentAddtionalElementHolder.ChildItems.Remove(additional);
                        }
                        if (groupParent.ChildItems.Count > 1)
                        {
                            Debugger($"5b:==: set prev sibling {groupParent.ChildItems[1]} to {groupParent.ChildItems[0]}");
                            TreeView.SetPrevSibling(groupParent.ChildItems[1], groupParent.ChildItems[0]);
                        }
                    }
                }

                Debugger($"5c:==: " + StringOfGroupChildren(groupParent));
            }
            else
            {
                Debugger($"5d:==: Current Element Holder is NULL at start remove");
            }

            Debugger($"5end:==:RemoveShotGoesHere() - End");
        }

        /// <summary>
        /// Removes the marker from whichever item holds it and clears the holder, with selection
        /// events detached throughout. The row that followed the marker is then linked to the row
        /// before it, or to the parent when the marker was first. Example: [G1, G2, M, G3] with M
        /// at 2 becomes [G1, G2, G3], and G3 is linked after G2.
        /// </summary>
        private void RemoveShotGoesHereSearch()
        {
            Debugger($"555:==: in RemoveShotGoesHere() :==:");
            TreeView.SelectionChanged -= OnSelectionChanged;

            if (currentAddtionalElementHolder != null)
            {
                Debugger($"5a:==: Current Element Holder {currentAddtionalElementHolder}");
                var existingAdditional = currentAddtionalElementHolder.ChildItems.FindAll(nav => nav is ShotGoesHereNavigatorItem);
                var parent = currentAddtionalElementHolder;


                if (existingAdditional != null)
                {
                    if (existingAdditional.Count > 0)
                    {
                        Debugger($"5aa:==: " + StringOfGroupChildren(parent));
                        Debugger($"5aaa:==: Tree " + StringOfTreeView());


                        // Keeps the index of the last removed marker, used below to find its
                        // neighbours.
                        int index = -1;
                        foreach (ShotGoesHereNavigatorItem additional in existingAdditional)
                        {
                            index = currentAddtionalElementHolder.ChildItems.IndexOf(additional);

                            Debugger($"5aba: remove Additional at index = {index} ->\n{additional}");

                            currentAddtionalElementHolder = null;

                            TreeView.RemoveChild(currentAddtionalElementHolder, additional);
                            
                            parent.ChildItems.Remove(additional);
                        }
                        if (parent.ChildItems.Count > 1)
                        {
                            //setting the previous sibling on the item after the deleted
                            Debugger($"5ca:==: " + StringOfGroupChildren(parent));
                            Debugger($"5cc:==: Tree " + StringOfTreeView());

                            var previousIndex = index - 1;
                            object nextItem = null;
                            // An index equal to the count means the marker was last, so there is
                            // no following row to relink.
                            if (index != parent.ChildItems.Count)
                            {
                                if (index >= 0)
                                {
                                    nextItem = parent.ChildItems[index];
                                }
                                object previousItem = null;
                                if (previousIndex >= 0)
                                {
                                    previousItem = parent.ChildItems[previousIndex];
                                }
                                else
                                {
                                    previousItem = parent;
                                }

                                Debugger($"5cb:==: setting prev sibling - sib {{{index}}} {nextItem}  to {{{previousIndex}}} {previousItem}");
                                TreeView.SetPrevSibling(nextItem, previousItem);
                            }



                        }
                    }
                }

                Debugger($"5c:==: " + StringOfGroupChildren(parent));
                Debugger($"5cc:==: Tree " + StringOfTreeView());
            }
            else
            {
                Debugger($"5d:==: Current Element Holder is NULL at start remove");
            }

            TreeView.SelectionChanged += OnSelectionChanged;
            


            Debugger($"5f:==: Tree " + StringOfTreeView());
            Debugger($"5end:==:RemoveShotGoesHere() - End");
        }

        /// <summary>
        /// Removes the shot rows from the tree only; sesh's child list is left unchanged.
        /// </summary>
        public void DeleteShots(IGroupItem sesh, List<IChildItem<IGroupItem>> shots)
        {
            main(() =>
            {
                foreach (IChildItem<IGroupItem> shot in shots)
                {
                    TreeView.RemoveChild(sesh, shot);
                }


            });
        }

        public void ShowError(System.AggregateException exception)
        {
            Zenlanix.Tools.Logger.Log($"SHOT TREE ERROR: {exception}");
        }

        /// <summary>
        /// Sets the selection without notifying the presenter, since the handler is detached around
        /// the assignment.
        /// </summary>
        public void SetInitialSelection(int index)
        {

            main(() =>
            {
                TreeView.SelectionChanged -= OnSelectionChanged;
                TreeView.SelectedIndex = index;
                TreeView.SelectionChanged += OnSelectionChanged;
            });

        }

        /// <summary>
        /// Same silent index change as SetInitialSelection.
        /// </summary>
        public void SetSelection(int index)
        {
            main(() =>
            {
                TreeView.SelectionChanged -= OnSelectionChanged;
                TreeView.SelectedIndex = index;
                TreeView.SelectionChanged += OnSelectionChanged;
            });
        }

        public void OnItemToggled(IItem item, bool isEnabled)
        {
            presenter.OnItemToggled(item, isEnabled);
        }

        public void OnItemEditPressed(IItem item)
        {
            presenter.OnItemEditClicked(item);
        }

        /// <summary>
        /// Rebinds the parent row so it shows the effect of a change made on one of its children.
        /// </summary>
        public void RebindItemParent(IItem item)
        {
            if (item is IChildItem<IGroupItem>)
            {
                TreeView.DataBindItem((item as IChildItem<IGroupItem>).GetParentItem());
            }
        }

        public void OpenEditSession(PerformanceSession performanceSession)
        {
            OnSessionEditClicked?.Invoke(performanceSession);
        }

        public void OpenEditShotGroup(ShotGroup shotGroup)
        {
            OnShotGroupEditClicked?.Invoke(shotGroup);
        }


        public delegate void OnParameterChange(Zenlanix.UnitDisplay.ShotParameter param);
        public event OnParameterChange ShownParamterChanged;
        /// <summary>
        /// The setter raises ShownParamterChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public Zenlanix.UnitDisplay.ShotParameter ShownParameter { get => _shownParameter; set 
            { 
                _shownParameter = value;
                ShownParamterChanged?.Invoke(_shownParameter);
            } 
        }

        public override System.Collections.Generic.List<Zenlanix.UnitDisplay.ShotParameter> SendDataSelection()
        {
            return new System.Collections.Generic.List<Zenlanix.UnitDisplay.ShotParameter>() {ShownParameter};
        }

        /// <summary>
        /// Only the first parameter is kept; an empty list throws.
        /// </summary>
        public override void ReceiveDataSelection(System.Collections.Generic.List<Zenlanix.UnitDisplay.ShotParameter> parameters)
        {
            
            ShownParameter = parameters[0];
        }

        /// <summary>
        /// Subscribe keeps the first handler passed, combined with Trigger, and ignores later calls
        /// until Unsubscribe clears Subbed. Trigger forwards to Action when it is set.
        /// </summary>
        private class SingleSubscriberOfSelection
        {
            private System.Action<object, SelectionChangedArgs> Action;
            public bool Subbed;
            private System.EventHandler<SelectionChangedArgs> eventHandler;

            public void Subscribe(System.EventHandler<SelectionChangedArgs> eventHandler)
            {
                if (!Subbed)
                {
                    this.eventHandler = eventHandler;
                    this.eventHandler += Trigger;
                    Subbed = true;
                }
            }

            public void Unsubscribe()
            {
                if (eventHandler != null)
                {
                    eventHandler -= Trigger;
                }
                Subbed = false;
            }


            public void Trigger(object sender, SelectionChangedArgs e)
            {
                Action?.Invoke(sender, e);
            }

        }


        /// <summary>
        /// With the flag false, Debugger logs nothing, but callers still build their interpolated
        /// strings, including the full tree dumps, before the check.
        /// </summary>
        private readonly bool DebugEnabled = false;
        private void Debugger(string log)
        {
            if (DebugEnabled)
            {
                Zenlanix.Tools.Logger.Log(log);
            }
        }
    }
}
