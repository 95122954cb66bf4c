/*
 * Connects the session navigator view to its model. The constructor attaches handlers to the
 * model's change callbacks, and each handler forwards its payload to the matching view method.
 * Load shows a loading state and fetches the tree. Then, on Unity's main thread, it either shows
 * the error or loads the items and applies the initial selection. User actions from the view are
 * forwarded to the model's setters. OnDestroy releases the model's facade subscription and
 * detaches the callback handlers.
 */
using DG.Tweening;
using Zenlanix.Tools;
using System;
using System.Collections.Generic;
namespace Zenlanix.ShotTree {
    internal class SessionNavigatorPresenter : ISessionNavigatorPresenter {
        private ISessionNavigatorModel model;
        private ISessionNavigatorView view;
        public SessionNavigatorPresenter(ISessionNavigatorView view, ISessionNavigatorModel model) {
            this.model = model;
            this.view = view;
            // += on these Action properties reads the delegate, combines it and writes it back, so
            // other handlers already set are kept; OnSelectionChanged is a true event.
            model.OnSessionsChanged += OnSessionsChanged;
            model.OnRootGroupsAdded += OnSessionsAdded;
            model.OnRootGroupsDeleted += OnSessionsDeleted;
            model.OnChildrenOfGroup += OnChildrenOfGroupAdded;
            model.OnChildrenOfGroupDelete += OnShotsOfSessionDeleted;
            model.OnSelectionChanged += OnSelectionChanged;
        }
        private void OnSelectionChanged(int index) {
            view.SetSelection(index);
        }
        private void OnSessionsAdded(List<IGroupItem> list) {
            view.AddData(list);
        }
        /// <summary>
        /// Item2 is the selection index handed to LoadData.
        /// </summary>
        private void OnSessionsChanged(Tuple<List<IGroupItem>, int> data) {
            view.LoadData(data.Item1, data.Item2);
        }
        private void OnSessionsDeleted(List<IGroupItem> list) {
            view.DeleteData(list);
        }
        private void OnShotsOfSessionDeleted(IGroupItem sesh, List<IChildItem<IGroupItem>> shots) {
            view.DeleteShots(sesh, shots);
        }
        private void OnChildrenOfGroupAdded(IGroupItem sesh, List<IChildItem<IGroupItem>> shots) {
            view.AddChildrenToGroup(sesh, shots);
        }
        /// <summary>
        /// ShowLoading runs on the caller's thread before the fetch; HideLoading runs in the
        /// continuation whether the fetch succeeded or failed.
        /// </summary>
        public void Load() {
            view.ShowLoading();
            // The continuation runs on a thread-pool thread by default, so these view calls are
            // queued onto Unity's main thread.
            model.FetchData().ContinueWith(data => main(() => {
                view.HideLoading();
                // Checked before touching Result, because reading Result of a faulted task throws;
                // data.Exception is an AggregateException wrapping the original error.
                if (data.IsFaulted) {
                    view.ShowError(data.Exception);
                    return;
                }
                view.LoadData(data.Result.Item1, data.Result.Item2);
                // Computed after LoadData, so the index refers to the rows just loaded;
                // CalculateSelection also marks the active items.
                view.SetInitialSelection(model.CalculateSelection());
            }));
        }
        public void OnDestroy() {
            model.Destroy();
            model.OnSessionsChanged -= OnSessionsChanged;
            model.OnRootGroupsAdded -= OnSessionsAdded;
            model.OnRootGroupsDeleted -= OnSessionsDeleted;
            model.OnChildrenOfGroup -= OnChildrenOfGroupAdded;
            model.OnChildrenOfGroupDelete -= OnShotsOfSessionDeleted;
        }
        public void OnSessionItemSelected(SessionNavigatorItem sessionItem) {
            model.SetSessionSelected(sessionItem);
        }
        public void OnShotItemSelected(ShotNavigatorItem childNavigatorItem) {
            model.SetShotSelected(childNavigatorItem);
        }
        public void OnSessionItemExpanded(SessionNavigatorItem item) {
            model.SetSessionExpanded(item);
        }
        public void OnSessionItemCollapsed(SessionNavigatorItem item) {
            model.SetSessionCollapsed(item);
        }
        public void OnSessionItemExpanded(IGroupItem groupItem) {
            model.SetGroupItemExpanded(groupItem);
        }
        /// <summary>
        /// The action is invoked directly, so it must be non-null.
        /// </summary>
        public void main(Action action) => UnityMainThreadDispatcher.Instance().Enqueue(() => action());
        public void OnClubGroupSelected(ClubGroupNavigatorItem clubGroupNavigatorItem) {
            model.SetClubGroupSelected(clubGroupNavigatorItem);
        }
        /// <summary>
        /// A non-IItem object arrives at the model as null.
        /// </summary>
        public void OnItemSelected(object newItem) {
            model.SetItemSelected(newItem as IItem);
        }
        public void OnItemCollapsed(object item, object currentlySelected, bool wasSelectedDestroyedByCollapse) {
            model.SetItemCollapsed(item, currentlySelected, wasSelectedDestroyedByCollapse);
        }
        /// <summary>
        /// The model updates the Enabled flags first, then the view rebinds the item's parent
        /// against those new flags.
        /// </summary>
        public void OnItemToggled(IItem item, bool isEnabled) {
            model.SetItemToggled(item, isEnabled);
            view.RebindItemParent(item);
        }
        /// <summary>
        /// Only sessions and shot groups open an editor; other item types are ignored.
        /// </summary>
        public void OnItemEditClicked(IItem item) {
            if (item is SessionNavigatorItem)
                view.OpenEditSession((item as SessionNavigatorItem).GetData() as PerformanceSession);
            else if (item is ShotGroupNavigatorItem)
                view.OpenEditShotGroup((item as ShotGroupNavigatorItem).GetData() as ShotGroup);
        }
    }
}
