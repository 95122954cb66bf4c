/*
 * Root node for one performance session whose children are shot group nodes. The constructor
 * stores the node on the session's NavigatorItem. ClubGroupNavigatorItem reads that property to
 * find the parent for the shot group nodes it builds. Equality compares sessions by Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlanix.ShotTree
{
    public class SessionNavigatorItem : BaseGroupNavigatorItem<PerformanceSession, ShotGroup>
    {
        private PerformanceSession Session;

        public SessionNavigatorItem(PerformanceSession session) : base(session)
        {
            // The base constructor has already built the child items before these lines run, so
            // GenerateChildItems must not read Session.
            Session = session;
            Session.NavigatorItem = this;
        }

        public override List<IChildItem<IGroupItem>> GenerateChildItems(List<ShotGroup> editedOrRemovedItems)
        {
            // Each group node gets this node as its parent item.
            return editedOrRemovedItems.Select(group => new ShotGroupNavigatorItem(group, this)).Cast<IChildItem<IGroupItem>>().ToList();
        }

        public bool Equals(SessionNavigatorItem other)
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

            if (null == this.Session || null == other.Session)
            {
                return false;
            }

            return (this.Session.Id == other.Session.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj is SessionNavigatorItem)
                return Equals(obj as SessionNavigatorItem);
            else
                return base.Equals(obj);
        }

        public override string ToString()
        {
            return $"SessionNavigatorItems{{{Session.Name}}}";
        }

        public override int GetHashCode()
        {
            // The hash comes from the session object through the default comparer plus a fixed
            // offset, while Equals compares session Ids.
            return -1732647121 + EqualityComparer<PerformanceSession>.Default.GetHashCode(Session);
        }
    }
}
