/*
 * Only forwards its two constructor arguments to ChildEventContainer, so it offers just the
 * inherited collapse and expand subscriptions.
 */
using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    public class TagGroupNodeEventContainer : ChildEventContainer
    {
        public TagGroupNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }
    }
}
