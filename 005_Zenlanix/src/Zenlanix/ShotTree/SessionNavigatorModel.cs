/*
 * Keeps the session tree's data in step with the data facade and reports each change through
 * callbacks. At construction it subscribes to session-list changes, builds a tree-list helper over
 * the view's item container, and reads the current active session. Session-list changes go through
 * Diff. On the first call it loads the whole root list; after that it adds or removes only the
 * root groups whose Id appeared or disappeared. Active-selection changes are queued onto Unity's
 * main thread, then recompute the selected index and mark the active items. User actions such as
 * selecting or toggling items are passed back to the facade or the comparison system.
 */
using DataSystem;
using DG.Tweening;
using Zenlanix.ShotTree;
using Zenlanix.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
namespace Zenlanix.ShotTree {
    internal class SessionNavigatorModel : ISessionNavigatorModel {
        public delegate void OnChildrenAdded(IGroupItem group, List<IChildItem<IGroupItem>> children);
        private DataSystemFacade Facade;
        public Action<List<IGroupItem>> OnDataChanged { get; set; }
        public Action<List<IGroupItem>> OnRootGroupsAdded { get; set; }
        public Action<List<IGroupItem>> OnRootGroupsDeleted { get; set; }
        public event Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenAddedEvent;
        public Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenOfGroup { get; set; }
        public Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenOfGroupDelete { get; set; }
        public Action<Tuple<List<IGroupItem>, int>> OnSessionsChanged { get; set; }
        public event Action<int> OnSelectionChanged;
        private IComparisonSystem ComparisonSystem;
        private Func<IList> _itemsContainerGet;
        public List<PerformanceSession> data;
        public PerformanceAppActiveArgs Active;
        private ITreeListSystem viewItems;
        /// <summary>
        /// Re-reads the container through the stored getter on every access and builds a new IItem
        /// list each time.
        /// </summary>
        public List<IItem> _itemsContainer { get => GetList(_itemsContainerGet.Invoke()); }
        public SessionNavigatorModel(DataSystemFacade Facade, IComparisonSystem comparisonSystem, Func<IList> itemsContainer) {
            this.Facade = Facade;
            this.ComparisonSystem = comparisonSystem;
            _itemsContainerGet = itemsContainer;
            // The handler reads the facade's active session at the moment the list change is
            // raised.
            Facade.OnSessionsChanged += (list) => {
                Diff(list, Facade.GetActiveSession());
            };
            // Must run after Facade is assigned, because it reads the active session and
            // subscribes to active changes.
            SetNewViewItems(itemsContainer);
        }
        private void SetNewViewItems(Func<IList> itemsContainer) {
            // Child add and remove notifications from the tree list are forwarded with ?., so
            // unset callbacks are simply skipped.
            viewItems = new ViewItemsUsingTreeList(itemsContainer, (group, children) => {
                OnChildrenOfGroup?.Invoke(group, children);
            }, (group, children) => {
                OnChildrenOfGroupDelete?.Invoke(group, children);
            });
            Active = new PerformanceAppActiveArgs(Facade.GetActiveSession());
            Facade.SubscribeToActiveChanges(Wrapper_OnActiveArgsChanged);
            // Runs synchronously during construction, so subscribers attached afterwards, such as
            // the presenter that receives this model, do not see this first selection event.
            calculateActiveItems(Active);
        }
        private void Wrapper_OnActiveArgsChanged(PerformanceAppActiveArgs args) {
            // Defers the update to Unity's main thread, whatever thread raised the active change.
            main(delegate {
                calculateActiveItems(args);
            });
        }
        private void calculateActiveItems(PerformanceAppActiveArgs args) {
            Active = new PerformanceAppActiveArgs(args);
            // The selection index is looked up and published before ActivateItems marks the active
            // items.
            var newIndex = viewItems.IndexOfSelection(args);
            OnSelectionChanged?.Invoke(newIndex);
            viewItems.ActivateItems(args);
        }
        private void Diff(List<PerformanceSession> changedList, PerformanceSession activeSession) {
            // orgList keeps the previous snapshot; data is replaced further down, so all
            // comparisons use the old list.
            var orgList = data;
            // First call, with no snapshot yet: the whole list becomes the root list, and
            // listeners get a full reload plus the selection index.
            if (data == null) {
                data = new List<PerformanceSession>(changedList);
                viewItems.SetupRootList(changedList);
                OnDataChanged(viewItems.GetCollapedSessions().Cast<IGroupItem>().ToList());
                OnSelectionChanged(viewItems.IndexOfSelection(Active));
                return;
            }
            SessionComparer c = new SessionComparer();
            // Example: old Ids {1,2,3} and new Ids {2,3,4} give reallyNewSessions {4} and
            // deletedList {1}.
            var ids = new HashSet<int>();
            orgList.ForEach(sesh => {
                ids.Add(sesh.Id);
            });
            var reallyNewSessions = changedList.Where(l => !ids.Contains(l.Id)).ToList();
            // With SessionComparer, a session replaced by a different object that has the same Id
            // is not counted as deleted.
            var deletedList = orgList.Except(changedList, c).ToList();
            var insertedList = orgList.Intersect(changedList, c).ToList();
            // Copies the incoming list, so later changes to changedList do not alter the snapshot.
            data = new List<PerformanceSession>(changedList);
            // Sessions present in both lists raise no event; only added and removed ones do.
            if (reallyNewSessions.Count > 0) {
                var newconverted = reallyNewSessions.Select(sesh => new SessionNavigatorItem(sesh)).Cast<IGroupItem>().ToList();
                viewItems.AddRootGroups(newconverted);
                OnRootGroupsAdded(newconverted);
            }
            if (deletedList.Count > 0) {
                Zenlanix.Tools.Logger.Log("Model- Deleting...");
                var deletedconverted = deletedList.Select(sesh => new SessionNavigatorItem(sesh)).Cast<IGroupItem>().ToList();
                viewItems.RemoveRootGroups(deletedconverted);
                OnRootGroupsDeleted(deletedconverted);
            }
        }
        /// <summary>
        /// Enqueues the action on Unity's main-thread dispatcher; a null action is tolerated
        /// through ?.
        /// </summary>
        public void main(Action action) => UnityMainThreadDispatcher.Instance().Enqueue(() => action?.Invoke());
        /// <summary>
        /// Declared async but contains no await, so it runs synchronously on the caller's thread,
        /// and any exception is stored in the returned task. Setting data here makes the next Diff
        /// take the incremental path. The -1 index is a placeholder, because the presenter gets the
        /// initial selection from CalculateSelection.
        /// </summary>
        public async Task<Tuple<List<IGroupItem>, int>> FetchData() {
            ObservableCollection<PerformanceSession> _sessions = Facade.GetActivePlayer().sessions;
            data = new List<PerformanceSession>(_sessions);
            Facade.GetActiveSession();
            viewItems.SetupRootList(_sessions.ToList());
            return new Tuple<List<IGroupItem>, int>(viewItems.GetCollapedSessions().Cast<IGroupItem>().ToList(), -1);
        }
        public void Destroy() {
            Facade.UnsubscribeToActiveChanges(Wrapper_OnActiveArgsChanged);
        }
        /// <summary>
        /// Selection is only forwarded to the facade; Active changes here solely through
        /// calculateActiveItems.
        /// </summary>
        public void SetSessionSelected(SessionNavigatorItem sessionItem) {
            PerformanceSession performanceSession = sessionItem.GetData() as PerformanceSession;
            Facade.SetActiveSession(performanceSession, true);
        }
        public void SetShotSelected(ShotNavigatorItem childNavigatorItem) {
            PerformanceShot shot = childNavigatorItem.Shot;
            Facade.SetActiveShot(shot, false);
        }
        public void SetItemSelected(IItem item) {
        }
        /// <summary>
        /// Only group items are accepted, and the selection index is re-sent only when the collapse
        /// removed the selected row; any other item type throws.
        /// </summary>
        public void SetItemCollapsed(object item, object currentlySelected, bool wasSelectedDestroyedByCollapse) {
            if (item is IGroupItem) {
                if (wasSelectedDestroyedByCollapse) OnSelectionChanged?.Invoke(viewItems.IndexOfSelection(Active));
            } else throw new Exception("item is not a group");
        }
        /// <summary>
        /// Marks the active items, then returns the row index of the active session rather than the
        /// IndexOfSelection result.
        /// </summary>
        public int CalculateSelection() {
            viewItems.ActivateItems(Active);
            return viewItems.IndexOfData(Active.ActiveSession);
        }
        /// <summary>
        /// Session toggles cascade the flag to their direct children. Shot groups go to the
        /// comparison system, and single shots go to the facade followed by a full comparison
        /// recalculation. Club groups only get item.Enabled set.
        /// </summary>
        public void SetItemToggled(IItem item, bool isEnabled) {
            item.Enabled = isEnabled;
            if (item.GetData() is PerformanceSession s) {
                ComparisonSystem.SetSessionEnabledForComparison(s, isEnabled);
                (item as SessionNavigatorItem).ChildItems.ForEach(child => child.Enabled = isEnabled);
            } else if (item.GetData() is ClubGroup) {
            } else if (item.GetData() is ShotGroup g) {
                ComparisonSystem.SetEnabledForComparison(g, isEnabled);
            } else if (item.GetData() is PerformanceShot p) {
                Facade.SetShotEnabled(p, isEnabled);
                ComparisonSystem.Recalculate();
                var clubGroup = (item as ShotNavigatorItem).GetParentItem();
            }
        }
        /// <summary>
        /// Returns null when there is no container; otherwise expects a List&lt;object&gt; and
        /// casts each element to IItem.
        /// </summary>
        public List<IItem> GetList(IList list) {
            if (list == null) return null;
            return (list as List<object>).Cast<IItem>().ToList();
        }
        public void SetSessionExpanded(SessionNavigatorItem item) {
        }
        public void SetSessionCollapsed(SessionNavigatorItem item) {
        }
        public void SetGroupItemExpanded(IGroupItem groupItem) {
        }
        public void SetClubGroupSelected(ClubGroupNavigatorItem clubGroupNavigatorItem) {
        }
    }
}
