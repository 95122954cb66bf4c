/*
 * Presents a club's set of shot groups as a tree node that can itself be a child item. Its child
 * shot group nodes take as parent the navigator item registered on each group's session, not this
 * node. Its own GetParentItem returns null, and equality compares the wrapped clubs by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlanix.ShotTree
{

    public class ClubGroupNavigatorItem : BaseGroupNavigatorItem<ClubGroup, ShotGroup>, IChildItem<IGroupItem>
    {
        ClubGroup club;

        public override bool Enabled { get; set; }

        public ClubGroupNavigatorItem(ClubGroup club) : base(club)
        {
            this.club = club;
        }

        /// <summary>
        /// Returns the same club the base class stores as GroupData.
        /// </summary>
        public object GetData()
        {
            return club;
        }

        public object GetParent()
        {
            return club.Session;
        }

        public bool IsEnabled()
        {
            return Enabled;
        }
        public void SetEnabled(bool isEnabled)
        {
        }

        public bool Equals(ClubGroupNavigatorItem other)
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

            // An item without a club matches nothing but itself, not even another club-less item.
            if (null == club || null == other.club)
            {
                return false;
            }

            return (this.club.Id == other.club.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj is ClubGroupNavigatorItem)

                return Equals(obj as ClubGroupNavigatorItem);
            else
                return base.Equals(obj);
        }

        public override List<IChildItem<IGroupItem>> GenerateChildItems(List<ShotGroup> editedOrRemovedItems)
        {
            // Each shot group gets its session's own SessionNavigatorItem as parent.
            return editedOrRemovedItems.Select(club => new ShotGroupNavigatorItem(club, club.Session.NavigatorItem as SessionNavigatorItem)).Cast<IChildItem<IGroupItem>>().ToList();
        }

        public override string ToString()
        {
            // A club named Driver gives "ClubGroupNavigatorItem{Driver} ", including the trailing
            // space.
            return $"{GetType().Name}{{{club.Name}}} ";
        }

        public IGroupItem GetParentItem()
        {
            return null;
        }
    }
}
