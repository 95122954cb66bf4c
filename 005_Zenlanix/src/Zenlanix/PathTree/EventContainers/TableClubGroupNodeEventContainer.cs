/*
 * Declares nothing beyond a constructor that hands both arguments to ChildEventContainer,
 * including its null check on the parent.
 */
using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    public class TableClubGroupNodeEventContainer : ChildEventContainer
    {
        public TableClubGroupNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }
    }
}
