/*
 * Placeholder child that belongs to a shot group node and carries no data; GetData returns null
 * and its identity comes from the parent. Two such items are equal when their parents wrap shot
 * groups with the same Id. The hash is built from the parent's hash, which ShotGroupNavigatorItem
 * derives from that same Id, so equal items hash alike.
 */
using System;

namespace Zenlanix.ShotTree
{
    public class NullNavigatorItem : BaseNavigatorItem, IChildItem<ShotGroupNavigatorItem>
    {
        public string Title;
        private ShotGroupNavigatorItem parent;

        public ISubscriber Subscriber { get => null; set { } }

        public NullNavigatorItem(ShotGroupNavigatorItem parent)
        {
            this.parent = parent;
        }

        public bool Equals(NullNavigatorItem other)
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

            // When either parent has no ShotGroup, only the identical reference, caught above,
            // counts as equal.
            if (null == this.parent.ShotGroup || null == other.parent.ShotGroup)
            {
                return false;
            }

            return (parent.ShotGroup.Id == other.parent.ShotGroup.Id);
        }

        public bool IsEnabled()
        {
            return Enabled;
        }

        public override bool Equals(object obj)
        {
            if (obj is NullNavigatorItem)

                return Equals(obj as NullNavigatorItem);
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The combined string is hashed, so this value differs from the parent's own hash
            // while still following it.
            return ("nullItem" + parent.GetHashCode()).GetHashCode();
        }

        internal void Unsubscribe()
        {
        }

        public object GetData()
        {
           return null;
        }

        public object GetParent()
        {
            return parent;
        }

        public override string ToString()
        {
            return GetType().Name + " parent = " + parent.ShotGroup.Name;
        }

        public ShotGroupNavigatorItem GetParentItem()
        {
            return parent;
        }
    }
}
