/*
 * Wraps a group data object as a tree node that holds navigator items for its children and keeps
 * them in step with the group's child collection. The constructor that takes data stores it and
 * then calls the subclass's GenerateChildItems to build the first child items. That override
 * therefore runs before any subclass constructor body and must not read fields set there.
 * Subscribe stores two callbacks and attaches a collection-change handler. Added children are
 * converted and appended, removed children are converted again and filtered out, and the matching
 * callback receives this node and the converted items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Zenlanix.ShotTree
{
    public abstract class BaseGroupNavigatorItem<Group,Child> : BaseNavigatorItem, IGroupItem where Group : IGroupData<Child> where Child : IChildData
    {
        public System.Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupAdded;
        public System.Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupDeleted;

        private Subscriber<Group,Child> _subscriber;
        public ISubscriber ItemBinding;

        public Group GroupData { get; private set; }


        /// <summary>
        /// Reads return the current collection subscriber; writes are discarded.
        /// </summary>
        public ISubscriber Subscriber { get => _subscriber; set { } }

        public List<IChildItem<IGroupItem>> ChildItems { get; set; } = new List<IChildItem<IGroupItem>>();

        public BaseGroupNavigatorItem()
        {
            GroupData = default;
            ChildItems = null;
        }
        public BaseGroupNavigatorItem(Group groupData)
        {
            GroupData = groupData;
            ChildItems = GenerateChildItems(GroupData.GetChildren().ToList());
        }

        public abstract List<IChildItem<IGroupItem>> GenerateChildItems(List<Child> editedOrRemovedItems);

        public void Subscribe(System.Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupAdded, System.Action<IGroupItem, List<IChildItem<IGroupItem>>> ChildrenOfGroupDeleted)
        {
            this.ChildrenOfGroupAdded = ChildrenOfGroupAdded;
            this.ChildrenOfGroupDeleted = ChildrenOfGroupDeleted;

            SubscribeToChildren(GetChildData() as ObservableCollection<Child>);
        }

        private void SubscribeToChildren(ObservableCollection<Child> shots)
        {
            // Any earlier subscriber is unsubscribed before being replaced, so repeated Subscribe
            // calls swap the handler instead of keeping the old one registered.
            if (_subscriber != null)
            {
                _subscriber.Unsubscribe();
            }

            _subscriber = new Subscriber<Group,Child>(GroupData, (sender, e) =>
            {
                // Only Add and Remove are handled; Replace, Move and Reset changes leave
                // ChildItems untouched.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    var parent = this;
                    var shotList = new List<Child>();

                    foreach(Child newShot in e.NewItems)
                    {
                        shotList.Add(newShot);
                    }

                    var convertedShots = GenerateChildItems(shotList);

                    ChildItems.AddRange(convertedShots);

                    ChildrenOfGroupAdded(parent, convertedShots);
                }
                else if(e.Action == NotifyCollectionChangedAction.Remove)
                {
                    var parent = this;
                    var shotList = new List<Child>();

                    foreach (Child removedShot in e.OldItems)
                    {
                        shotList.Add(removedShot);
                    }

                    // Removal builds fresh items for the old data instead of looking up existing
                    // ones. Except then drops every current item that equals one of them, so it
                    // relies on the items' Equals and GetHashCode overrides. For example, removing
                    // shot group 7 drops whichever existing node wraps group 7. Except also
                    // returns distinct elements only, so equal duplicates left in ChildItems
                    // collapse to one.
                    var convertedShots = GenerateChildItems(shotList);

                    ChildItems = ChildItems.Except(convertedShots).ToList();

                    ChildrenOfGroupDeleted(parent, convertedShots);
                }
            });

            _subscriber.Subscribe(shots);
        }

        public IEnumerable<Child> GetChildData()
        {
            return GroupData.GetChildren();
        }

        public object GetData()
        {
            return GroupData;
        }
    }
}
