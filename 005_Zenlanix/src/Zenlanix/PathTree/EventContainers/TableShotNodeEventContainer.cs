/*
 * Lets a table shot node attach an EventHandler that carries a list of ShotParameter values to its
 * parent's OnSetTableParameters event, and detach it again. Both calls act only when the parent
 * view model is a TableClubGroupNodeViewModel; for any other parent they do nothing. Collapse and
 * expand subscriptions are inherited from ChildEventContainer.
 */
using System;
using System.Collections.Generic;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.UnitDisplay;

namespace Zenlanix.PathTree.EventContainers
{
    internal class TableShotNodeEventContainer : TableClubGroupNodeEventContainer
    {
        public TableShotNodeEventContainer( EventContainer parentEventContainer, NodeViewModel parentNodeViewModel ) : base( parentEventContainer, parentNodeViewModel )
        {
        }

        public void SubscribeToOnParentParametersSet( EventHandler<List<ShotParameter>> callback )
        {
            if (parentNodeViewModel != null)
            {
                if ( parentNodeViewModel is TableClubGroupNodeViewModel clubGroupNodeViewModel )
                {
                    clubGroupNodeViewModel.OnSetTableParameters += callback;
                }
            }
        }

        public void UnsubscribeToOnParentParametersSet( EventHandler<List<ShotParameter>> callback )
        {
            if ( parentNodeViewModel != null )
            {
                if ( parentNodeViewModel is TableClubGroupNodeViewModel clubGroupNodeViewModel )
                {
                    clubGroupNodeViewModel.OnSetTableParameters -= callback;
                }
            }
        }
    }
}
