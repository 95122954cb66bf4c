using Zenlanix.PathTree.ViewModel;

namespace Zenlanix.PathTree.EventContainers
{
    /// <summary>
    /// Event container for any node that is a child of a group node.  This will house delegate subscriptions
    /// for events on their parent in order to allow for easy subscribing and unsubscribing from events without
    /// the classes that subscribing to them needing to track what delegates they have subscribed with.  This will imitate the idea
    /// of the child auto unsubscribing from events when the parent group dies.
    /// </summary>
    public class ChildEventContainer : EventContainer
    {
        protected NodeViewModel parentNodeViewModel;

        /// <summary>
        /// The base constructor copies the shared setter and root view model from the parent
        /// container. A null parent view model throws.
        /// </summary>
        public ChildEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel) : base( parentEventContainer )
        {
            this.parentNodeViewModel = parentNodeViewModel;

            if (this.parentNodeViewModel == null)
            {
                throw new System.ArgumentNullException("ChildEventContainer has a null parent view data model!");
            }
        }

        /// <summary>
        /// Subscriptions go straight onto the parent view model's events, so a caller must
        /// unsubscribe with the same delegate to detach.
        /// </summary>
        public void SubscribeToOnParentCollapse(NodeViewModel.OnCollapseDelegate callback)
        {
            if (parentNodeViewModel != null)
            {
                parentNodeViewModel.OnCollapse += callback;
            }
        }

        public void UnsubscribeToOnParentCollapse(NodeViewModel.OnCollapseDelegate callback)
        {
            if(parentNodeViewModel != null)
            {
                parentNodeViewModel.OnCollapse -= callback;
            }
        }

        public void SubscribeToOnParentExpand(NodeViewModel.OnExpandDelegate callback)
        {
            if (parentNodeViewModel != null)
            {
                parentNodeViewModel.OnExpand += callback;
            }
        }

        public void UnsubscribeToOnParentExpand(NodeViewModel.OnExpandDelegate callback)
        {
            if (parentNodeViewModel != null)
            {
                parentNodeViewModel.OnExpand -= callback;
            }
        }
    }
}
