/*
 * Lets a club node attach and detach a BooleanDelegate on its parent's OnSelectGroup event, and
 * inherits the collapse and expand subscriptions from ChildEventContainer. Both methods act only
 * when the parent view model is a ClubGroupNodeViewModel; for any other parent type the call does
 * nothing. To undo a subscription, pass an equal delegate to the unsubscribe method.
 */
using Zenlanix.PathTree.ViewModel;
using static Zenlanix.PathTree.ViewModel.NodeViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    internal class ClubNodeEventContainer : ClubGroupNodeEventContainer
    {
        public ClubNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }

        public void SubscribeToOnParentSelected( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is ClubGroupNodeViewModel clubGroupNodeViewModel )
                {
                    clubGroupNodeViewModel.OnSelectGroup += callback;
                }
            }
        }

        public void UnsubscribeToOnParentSelected( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is ClubGroupNodeViewModel clubGroupNodeViewModel )
                {
                    clubGroupNodeViewModel.OnSelectGroup -= callback;
                }
            }
        }
    }
}
