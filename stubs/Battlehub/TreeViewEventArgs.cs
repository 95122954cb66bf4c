// Stand-in for the event arguments of Battlehub's VirtualizingTreeView (Battlehub.UIControls),
// written from 005_Zenlanix's handlers.
using System;
using System.Collections;
using UnityEngine;

namespace Battlehub.UIControls
{
    /// <summary>A row is being bound to its item; the handler says whether it has children.</summary>
    public class VirtualizingTreeViewItemDataBindingArgs : EventArgs
    {
        public object Item { get; internal set; }
        public GameObject ItemPresenter { get; internal set; }
        public bool HasChildren { get; set; }
    }

    /// <summary>An item is opening; the handler gives its children.</summary>
    public class VirtualizingItemExpandingArgs : EventArgs
    {
        public object Item { get; internal set; }
        public IEnumerable Children { get; set; }
    }

    /// <summary>An item has closed; wasSelectedDestroyedByCollapse tells whether the selected
    /// item was among the rows it hid.</summary>
    public class VirtualizingItemCollapsedArgs : EventArgs
    {
        public object Item { get; internal set; }
        public bool wasSelectedDestroyedByCollapse;
    }

    /// <summary>Rows were hidden by a collapse.</summary>
    public class VirtualizingItemsHiddenByCollapseArgs : EventArgs
    {
    }

    /// <summary>The selected item changed.</summary>
    public class SelectionChangedArgs : EventArgs
    {
        public object OldItem { get; internal set; }
        public object NewItem { get; internal set; }
    }

    /// <summary>Items are about to be removed.</summary>
    public class ItemsCancelArgs : EventArgs
    {
    }

    /// <summary>Items were removed.</summary>
    public class ItemsRemovedArgs : EventArgs
    {
    }

    /// <summary>Items being dragged.</summary>
    public class ItemArgs : EventArgs
    {
    }

    /// <summary>Items were dropped on a target.</summary>
    public class ItemDropArgs : EventArgs
    {
        public object DropTarget { get; internal set; }
    }

    /// <summary>Items are about to be dropped on a target.</summary>
    public class ItemDropCancelArgs : ItemDropArgs
    {
    }
}
