/*
 * Leaf tree node for one performance shot, with a shot group node as its parent item. Enabled is
 * stored on the shot, so reads reflect the data and writes go through and raise a change for
 * Enabled. Two nodes are equal when their shots share both Id and ShotNumber. The title shown in
 * the row is the shot number as text.
 */
using System;

namespace Zenlanix.ShotTree
{
    public class ShotNavigatorItem : BaseNavigatorItem, IEquatable<ShotNavigatorItem>, IChildItem<ShotGroupNavigatorItem>
    {
        public PerformanceShot Shot { get; set; }
        public string Title;
        private ShotGroupNavigatorItem parent;

        public ISubscriber Subscriber { get => null; set { } }

        public override bool Enabled
        {
            get { return Shot.Enabled; }
            set
            {
                Shot.Enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }
        
        public ShotNavigatorItem(PerformanceShot shot, ShotGroupNavigatorItem parent) 
        {
            Shot = shot;
            // The shot now points at this node; a later node built for the same shot replaces it
            // there.
            Shot.NavigatorItem = this;
            // Set only here, so a later change to ShotNumber does not update the title.
            Title = shot.ShotNumber.ToString();
            this.parent = parent;
        }

        public bool Equals(ShotNavigatorItem other)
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

            // If either side has no shot, only the identical reference, caught above, is equal.
            if (null == this.Shot || null == other.Shot)
            {
                return false;
            }

            return (Shot.Id == other.Shot.Id) && (Shot.ShotNumber == other.Shot.ShotNumber);
        }

        public override int GetHashCode()
        {
            return Shot.Created.GetHashCode();
        }

        public bool IsEnabled()
        {
            return Enabled;
        }

        public override bool Equals(object obj)
        {
            if (obj is ShotNavigatorItem)

                return Equals(obj as ShotNavigatorItem);
            else
                return base.Equals(obj);
        }


        /// <summary>
        /// This overload takes a shot argument and does not override object.GetHashCode. It XORs
        /// the ShotDate hash (zero when ShotDate is null) with the Id hash, and returns 0 for a
        /// null shot. If both hashes are 5, for example, 5 XOR 5 gives 0.
        /// </summary>
        public int GetHashCode(PerformanceShot shot)
        {
            if (null == shot)
                return 0;

            int hMonth = (shot.ShotDate == null) ? 0 : shot.ShotDate.GetHashCode();
            int hYear = shot.Id.GetHashCode();
            return hMonth ^ hYear;
        }

        internal void Unsubscribe()
        {
        }

        public object GetData()
        {
            return Shot;
        }

        public object GetParent()
        {
            // Returns the shot's session data, while GetParentItem returns the shot group node.
            return Shot.session;
        }
        public override string ToString()
        {
            // Shot number 3 with Id 12 gives "ShotNavigatorItem{3}, id = 12".
            return $"{GetType().Name}{{{Shot.ShotNumber}}}, id = {Shot.Id}";
        }

        public ShotGroupNavigatorItem GetParentItem()
        {
            return parent;
        }
    }
}
