/*
 * Keeps the shot tree's flat item list in step with a tree of sessions, shot groups and shots.
 * Each group item is subscribed, recursively, to its own child-added and child-deleted
 * notifications. New child groups are subscribed, and removed ones unsubscribed, before the change
 * is forwarded to the two callbacks given at construction. The item list is never stored and is
 * read through a getter delegate on every access. The class also tracks the active session, shot
 * group and shot items and moves their Activated and Selected flags when the app's active
 * selection changes.
 */
using Zenlanix.ShotTree.Models;
using Zenlanix.UiManagment.PageComponents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Zenlanix.ShotTree {
    [Serializable]
    internal class OnSessionEvent : UnityEvent<PerformanceSession> {
    }

    [Serializable]
    internal class OnShotGroupEvent : UnityEvent<ShotGroup> {
    }

    //note: this has two jobs, arrange the items, provide the actions of managing these objetss
    internal class ViewItemsUsingTreeList : ITreeListSystem {
        public Func<IList> _itemsContainerGet { get; private set; }
        /// <summary>
        /// Each read invokes the getter and builds a new List&lt;IItem&gt; copy, so lookups see the
        /// latest items but changes to this list do not reach the source.
        /// </summary>
        public List<IItem> _itemsContainer {
            get {
                return GetList(_itemsContainerGet.Invoke());
            }
        }

        /// <summary>
        /// Session items created by SetupRootList; GetCollapedSessions returns this same list
        /// instance.
        /// </summary>
        public List<SessionNavigatorItem> State = new List<SessionNavigatorItem>();

        //cached events
        private Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupAdded;
        private Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupDeleted;

        private int SelectedIndex;
        #region active status

        /// <summary>
        /// The last activated items are cached so the next ActivateItems call can clear their flags
        /// even if their positions in the list have moved.
        /// </summary>
        private SessionNavigatorItem activeSessionItem;
        private ShotGroupNavigatorItem activeShotGroupItem;
        private ShotNavigatorItem activeShotItem;
        #endregion
        public ViewItemsUsingTreeList(Func<IList> itemsContainer, Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupAdded, Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupDeleted) {
            _itemsContainerGet = itemsContainer;
            this.ChildrenOfGroupAdded = ChildrenOfGroupAdded;
            this.ChildrenOfGroupDeleted = ChildrenOfGroupDeleted;
        }

        public List<IItem> GetList(IList list) {
            if (list == null) {
                return null;
            }
            // The getter must return a List<object> whose entries all implement IItem. Any other
            // list type makes the as-cast null, and Cast then throws, and an entry that is not an
            // IItem throws an InvalidCastException.
            return (list as List<object>).Cast<IItem>().ToList();
        }

        public void AddRootGroups(List<IGroupItem> items) {
            items.ForEach(item => {
                Subscribe(item);
            });
        }

        public List<SessionNavigatorItem> GetCollapedSessions() {
            return State;
        }

        public int IndexOfData(object data) {
            // Matches with Equals, whereas the other lookups here compare data by reference.
            return _itemsContainer.FindIndex(item => item.GetData().Equals(data));
        }

        public void RemoveRootGroups(List<IGroupItem> toBeDeleted) {
            toBeDeleted.ForEach(item => {
                Unsubscribe(item);
            });
        }

        #region Moved from list using item to the viewlist

        /// <summary>
        /// Releases the list entry whose data is the same object as item's data, which may be a
        /// different instance from item itself. It then recurses into those children that appear in
        /// the list as group items, and children absent from the list are not visited. item's data
        /// must implement IGroupData&lt;IChildData&gt;, since the cast result is dereferenced.
        /// </summary>
        public void Unsubscribe(IGroupItem item) {
            var indexOfItem = _itemsContainer.FindIndex(listItems => listItems.GetData() == item.GetData());

            if (indexOfItem > -1) {
                (_itemsContainer[indexOfItem] as IGroupItem)?.Subscriber?.Unsubscribe();
            }

            (item.GetData() as IGroupData<IChildData>).GetChildren().ToList().ForEach(child => {
                var itemIndex = _itemsContainer.FindIndex(listItems => listItems.GetData() == child);
                if (itemIndex > -1 && _itemsContainer[itemIndex] is IGroupItem) {
                    Unsubscribe(_itemsContainer[itemIndex] as IGroupItem);
                }
            });
        }

        public void SetupRootList(List<PerformanceSession> changedList) {
            // Every entry in the current list is unsubscribed, not only sessions, because the
            // whole tree is replaced; the list itself is not modified here.
            if (_itemsContainer != null) {
                _itemsContainer.ForEach(item => {
                    item.Subscriber?.Unsubscribe();
                });
            }
            State.Clear();
            changedList.ForEach(sesh => {
                var item = new SessionNavigatorItem(sesh);
                Subscribe(item);
                State.Add(item);
            });
        }

        /// <summary>
        /// Registers the add and delete handlers on groupItem, then walks its existing children so
        /// the whole subtree below is subscribed, not only groups added later.
        /// </summary>
        public void Subscribe(IGroupItem groupItem) {
            groupItem.Subscribe(
                (group, children) => {
                    children.ForEach(child => {
                        // New child groups are subscribed before the added callback runs, so their
                        // own later changes are observed from then on.
                        if (child is IGroupItem) {
                            Subscribe(child as IGroupItem);
                        }
                    });
                    ChildrenOfGroupAdded.Invoke(group, children);
                },
                (group, children) => {
                    // Removed child groups are unsubscribed before the deleted callback runs.
                    children.ForEach(child => {
                        if (child is IGroupItem) {
                            Unsubscribe(child as IGroupItem);
                        }
                    });
                    ChildrenOfGroupDeleted.Invoke(group, children);
                }
            );

            groupItem.ChildItems.ForEach(child => {
                if (child is IGroupItem) {
                    Subscribe(child as IGroupItem);
                }
            });
        }

        #endregion moved from listitem

        #region active shot tools

        /// <summary>
        /// Picks the list position to select. A shot is used only when a shot triggered the change,
        /// and a group only when a group triggered it; otherwise the session's position is used.
        /// Example: a PerformanceShot trigger whose shot is not in the list, with its session at 2,
        /// gives 2, because the group branch needs a ShotGroup trigger. Any exception, such as from
        /// null args or a null list, yields -1.
        /// </summary>
        public int IndexOfSelection(PerformanceAppActiveArgs args) {
            try {
                var shotindex = _itemsContainer.FindIndex(item => item.GetData() == args.ActiveShot);
                var groupindex = _itemsContainer.FindIndex(item => item.GetData() == args.ActiveShotGroup);
                var sessionIndex = _itemsContainer.FindIndex(item => item.GetData() == args.ActiveSession);
                if (shotindex > -1 && args.TriggeredBy == typeof(PerformanceShot)) {
                    return shotindex;
                }
                else if (groupindex > -1 && args.TriggeredBy == typeof(ShotGroup)) {
                    return groupindex;
                }
                else if (sessionIndex > -1) {
                    return sessionIndex;
                }
                return -1;
            } catch (Exception e) {
                return -1;
            }
        }

        public void ActivateItems(PerformanceAppActiveArgs args) {
            if (args != null) {
                // Deactivation runs before activation. With no cached session it clears the flags
                // at the new positions, which the activation step then sets again.
                var indecies = ActivationIndeces(args);
                var sessionIndex = indecies[0];
                var groupIndex = indecies[1];
                var shotIndex = indecies[2];
                DeactivateActiveOldItems(args, sessionIndex, groupIndex, shotIndex);
                ActivateNewActiveItems(args, sessionIndex, groupIndex, shotIndex);
            }
        }

        private Vector3Int ActivationIndeces(PerformanceAppActiveArgs args) {
            // A null list makes each FindIndex result null, which becomes -1 below.
            var shotIndex = _itemsContainer?.FindIndex(item => item.GetData() == args.ActiveShot);
            var groupIndex = _itemsContainer?.FindIndex(item => item.GetData() == args.ActiveShotGroup);
            var sessionIndex = _itemsContainer?.FindIndex(item => item.GetData() == args.ActiveSession);
            if (!shotIndex.HasValue) {
                shotIndex = -1;
            }
            if (!groupIndex.HasValue) {
                groupIndex = -1;
            }
            if (!sessionIndex.HasValue) {
                sessionIndex = -1;
            }
            // Packed as x = session, y = group and z = shot, matching the [0], [1] and [2] reads
            // in ActivateItems.
            return new Vector3Int((int) sessionIndex, (int) groupIndex, (int) shotIndex);
        }

        private void DeactivateActiveOldItems(PerformanceAppActiveArgs args, int sessionIndex, int groupIndex, int shotIndex) {
            if (activeSessionItem != null) { //this is a hot cache have to be able to handle if the index of the stale items has changed since cached
                // The session's shot group children are cleared only when the session was still
                // activated.
                if (activeSessionItem.Activated) {
                    activeSessionItem.Activated = false;
                    activeSessionItem.ChildItems.ForEach(item => {
                        if (item != null && item is ShotGroupNavigatorItem) {
                            (item as ShotGroupNavigatorItem).Activated = false;
                        }
                    });
                }

                // The cached shot is not cleared directly; its flags are cleared along with the
                // rest of the cached group's shot children.
                if (activeShotGroupItem != null) {
                    activeShotGroupItem.Activated = false;
                    activeShotGroupItem.ChildItems.ForEach(item => {
                        if (item != null && item is ShotNavigatorItem) {
                            (item as ShotNavigatorItem).Activated = false;
                            (item as ShotNavigatorItem).Selected = false;
                        }
                    });
                }
                // All three caches are emptied here, so ActivateNewActiveItems starts from the new
                // indices.
                activeSessionItem = null;
                activeShotGroupItem = null;
                activeShotItem = null;
            } else {
                // With nothing cached, the items at the new positions are cleared instead.
                if (sessionIndex > -1) {
                    var item = _itemsContainer[sessionIndex] as SessionNavigatorItem;
                    if (item != null) {
                        item.Activated = false;
                    }
                }
                if (groupIndex > -1) {
                    var item = _itemsContainer[groupIndex] as ShotGroupNavigatorItem;
                    if (item != null) {
                        item.Activated = false;
                    }
                }
                if (shotIndex > -1) {
                    var item = _itemsContainer[shotIndex] as ShotNavigatorItem;
                    if (item != null) {
                        item.Activated = false;
                        item.Selected = false;
                    }
                }
            }
        }

        private void ActivateNewActiveItems(PerformanceAppActiveArgs args, int sessionIndex, int groupIndex, int shotIndex) {
            if (sessionIndex > -1) {
                activeSessionItem = _itemsContainer[sessionIndex] as SessionNavigatorItem;
            }
            if (groupIndex > -1) {
                activeShotGroupItem = _itemsContainer[groupIndex] as ShotGroupNavigatorItem;
            }
            if (shotIndex > -1) {
                activeShotItem = _itemsContainer[shotIndex] as ShotNavigatorItem;
            }
            if (activeSessionItem != null) {
                activeSessionItem.Activated = true;
            } else {
                // A session absent from the list is cached through its data's navigator item, but
                // its Activated flag is not set here.
                activeSessionItem = args?.ActiveSession?.NavigatorItem as SessionNavigatorItem;
            }
            if (activeShotGroupItem != null) {
                activeShotGroupItem.Activated = true;
                // Every shot in the active group is marked activated; only the active shot is also
                // selected, below.
                activeShotGroupItem.ChildItems.ForEach(item => {
                    if (item != null && item is ShotNavigatorItem) {
                        (item as ShotNavigatorItem).Activated = true;
                    }
                });
            } else {
                // When the group is not in the list, its navigator item is used. The active shot
                // is then found among its children by reference, replacing any item found by list
                // index.
                activeShotGroupItem = args?.ActiveShotGroup?.NavigatorItem as ShotGroupNavigatorItem;
                if (activeShotGroupItem != null) {
                    activeShotGroupItem.Activated = true;
                    activeShotGroupItem.ChildItems.ForEach(item => {
                        if (item != null && item is ShotNavigatorItem) {
                            var shotItem = item as ShotNavigatorItem;
                            shotItem.Activated = true;
                            if (shotItem.Shot == args.ActiveShot) {
                                activeShotItem = shotItem;
                            }
                        }
                    });
                }
            }
            if (activeShotItem != null) {
                activeShotItem.Activated = true;
                activeShotItem.Selected = true;
            }
        }

        #endregion
    }
}
