/*
 * Placeholder child that marks the place in a group node where a shot can appear. It holds only
 * its parent group item, which GetData, GetParent and GetParentItem all return. Two placeholders
 * are equal exactly when they share the same parent reference.
 */
using System;

namespace Zenlanix.ShotTree
{
    public class ShotGoesHereNavigatorItem : BaseNavigatorItem, IEquatable<ShotGoesHereNavigatorItem>, IChildItem<IGroupItem>
    {
        public string Title;
        private IGroupItem parent;
        private const string ShotGoesHereText = "shotGoesHere";
        private const string ShotHereText = "{Shot Here}";
        public ISubscriber Subscriber { get => null; set { } }

        public ShotGoesHereNavigatorItem(IGroupItem parent)
        {
            this.parent = parent;
        }


        public override int GetHashCode()
        {
            // Joining the fixed text to the parent's hash gives placeholders of one parent the
            // same hash, matching Equals.
            return (ShotGoesHereText + parent.GetHashCode()).GetHashCode();
        }

        public bool IsEnabled()
        {
            return Enabled;
        }

        public override bool Equals(object obj)
        {
            if (obj is ShotGoesHereNavigatorItem)

                return Equals(obj as ShotGoesHereNavigatorItem);
            else
                return base.Equals(obj);
        }

        internal void Unsubscribe()
        {
        }

        public object GetData()
        {
            return parent;
        }

        public object GetParent()
        {
            return parent;
        }

        public override string ToString()
        {
            // Produces "ShotGoesHereNavigatorItem{Shot Here}".
            return GetType().Name + ShotHereText;
        }

        public IGroupItem GetParentItem()
        {
            return parent;
        }

        public bool Equals(ShotGoesHereNavigatorItem other)
        {
            // On interface-typed operands == compares references, so placeholders under two
            // distinct parent objects differ even when those parents are equal by Id.
            return parent == other.parent;
        }
    }
}
