/*
 * Works like the club node container but for tags: a BooleanDelegate is added to or removed from
 * the parent's OnSelectGroup event only when the parent is a TagGroupNodeViewModel, and otherwise
 * the call is ignored. Collapse and expand subscriptions come from ChildEventContainer. To undo a
 * subscription, callers pass an equal delegate to the unsubscribe method.
 */
using Zenlanix.PathTree.ViewModel;
using static Zenlanix.PathTree.ViewModel.NodeViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    internal class TagNodeEventContainer : TagGroupNodeEventContainer
    {
        public TagNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }

        public void SubscribeToOnParentSelected( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is TagGroupNodeViewModel tagGroupNodeViewModel )
                {
                    tagGroupNodeViewModel.OnSelectGroup += callback;
                }
            }
        }

        public void UnsubscribeToOnParentSelected( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is TagGroupNodeViewModel tagGroupNodeViewModel )
                {
                    tagGroupNodeViewModel.OnSelectGroup -= callback;
                }
            }
        }
    }
}
