/*
 * Gives shot nodes subscriptions to two BooleanDelegate events on a ShotGroupNodeViewModel parent:
 * OnQuickSelect, and OnSelectForComparison, which is reached through the Enabled-named methods.
 * Each method does nothing when the parent is another view model type, so a mismatched tree raises
 * no error. Collapse and expand subscriptions come from ChildEventContainer.
 */
using DataSystem;
using Zenlanix.PathTree.ViewModel;
using static Zenlanix.PathTree.ViewModel.NodeViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    internal class ShotNodeEventContainer : ShotGroupNodeEventContainer
    {
        public ShotNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }

        public void SubscribeToOnParentQuickSelect( BooleanDelegate callback )
        {
            // A null parent fails this type test as well, so no separate null check is needed for
            // the call to be skipped.
            if ( parentNodeViewModel is ShotGroupNodeViewModel shotGroupNodeViewModel )
            {
                shotGroupNodeViewModel.OnQuickSelect += callback;
            }
        }

        public void UnsubscribeToOnParentQuickSelect( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is ShotGroupNodeViewModel shotGroupNodeViewModel )
                {
                    shotGroupNodeViewModel.OnQuickSelect -= callback;
                }
            }
        }

        /// <summary>
        /// "Enabled" in this name maps to OnSelectForComparison on the parent; remove the handler
        /// with the matching Unsubscribe method below.
        /// </summary>
        public void SubscribeToOnParentEnabled( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is ShotGroupNodeViewModel shotGroupNodeViewModel )
                {
                    shotGroupNodeViewModel.OnSelectForComparison += callback;
                }
            }
        }

        public void UnsubscribeToOnParentEnabled( BooleanDelegate callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is ShotGroupNodeViewModel shotGroupNodeViewModel )
                {
                    shotGroupNodeViewModel.OnSelectForComparison -= callback;
                }
            }
        }
    }
}
