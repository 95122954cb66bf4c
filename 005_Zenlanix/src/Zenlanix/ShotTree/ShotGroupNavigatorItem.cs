/*
 * Tree node for one shot group, whose children are shot nodes and whose parent item is a session
 * node. The Enabled state lives on the ShotGroup data: reading it reflects the data, and setting
 * it writes through and raises a property change. Equality and hashing both use the ShotGroup Id.
 * This lets the base class's removal step drop an existing node by building a fresh one for the
 * same group.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlanix.ShotTree
{
    public class ShotGroupNavigatorItem : BaseGroupNavigatorItem<ShotGroup,PerformanceShot>, IChildItem<SessionNavigatorItem>
    {
        public ShotGroup ShotGroup { get; private set; }

        public override bool Enabled
        {
            get { return ShotGroup.Enabled; }
            set
            {
                ShotGroup.Enabled = value;
                // Raised after the data is updated, so listeners that read Enabled see the new
                // value.
                OnPropertyChanged(EnabledProperty);
            }
        }
        
        private SessionNavigatorItem parent;
        private const string EnabledProperty = "Enabled";

        /// <summary>
        /// The base constructor runs first and builds the shot child items before ShotGroup and
        /// parent are assigned here. GenerateChildItems only passes along this reference, so that
        /// order works.
        /// </summary>
        public ShotGroupNavigatorItem(ShotGroup shotGroup, SessionNavigatorItem parent) : base(shotGroup)
        {
            this.ShotGroup = shotGroup;
            // The most recently built node for a group is the one reachable from the group,
            // including nodes built only for matching during removal.
            this.ShotGroup.NavigatorItem = this;
            this.parent = parent;
        }

        public ISubscriber Subscriber { get => null; set { } }

        public object GetData()
        {
            return ShotGroup;
        }

        public bool IsEnabled()
        {
            return Enabled;
        }
        public void SetEnabled(bool isEnabled)
        {
        }

        public bool Equals(ShotGroupNavigatorItem other)
        {
            // If both are the same reference or are null, return true.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If one of them is null, return false.
            if (other is null)
            {
                return false;
            }

            if (null == ShotGroup || null == other.ShotGroup)
            {
                return false;
            }

            return (ShotGroup.Id == other.ShotGroup.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj is ShotGroupNavigatorItem)
                return Equals(obj as ShotGroupNavigatorItem);
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return ShotGroup.Id.GetHashCode();
        }

        public override string ToString()
        {
            return $"{GetType().Name}{{{this.ShotGroup.Name}}}, id = {this.ShotGroup.Id} ";
        }

        public object GetParent()
        {
            // GetParent gives the session data, whereas GetParentItem gives the session navigator
            // node.
            return ShotGroup.Session;
        }

        public SessionNavigatorItem GetParentItem()
        {
            return parent;
        }

        public override List<IChildItem<IGroupItem>> GenerateChildItems(List<PerformanceShot> editedOrRemovedItems)
        {
            // Each shot node keeps this node as its parent item.
            return editedOrRemovedItems.Select(shot => new ShotNavigatorItem(shot, this)).Cast<IChildItem<IGroupItem>>().ToList();
        }
    }
}
