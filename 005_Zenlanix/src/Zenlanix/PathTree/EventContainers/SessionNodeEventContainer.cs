/*
 * Adds no members; its constructor forwards both arguments to ChildEventContainer, which rejects a
 * null parent view model.
 */
using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    public class SessionNodeEventContainer : ChildEventContainer
    {
        public SessionNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }
    }
}
