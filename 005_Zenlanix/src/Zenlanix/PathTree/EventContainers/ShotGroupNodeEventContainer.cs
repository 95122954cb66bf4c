/*
 * Empty subclass of ChildEventContainer; construction passes both arguments through, so it
 * inherits the null check on the parent view model.
 */
using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    public class ShotGroupNodeEventContainer : ChildEventContainer
    {
        public ShotGroupNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }
    }
}
