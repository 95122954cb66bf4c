/*
 * Adds nothing to ChildEventContainer; its constructor forwards both arguments, so a null parent
 * view model still throws.
 */
using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    public class ClubGroupNodeEventContainer : ChildEventContainer
    {
        public ClubGroupNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base(parentEventContainer, parentNodeViewModel)
        {
        }
    }
}
