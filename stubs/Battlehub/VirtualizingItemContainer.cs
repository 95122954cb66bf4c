// Stand-in for Battlehub's VirtualizingTreeView row components (Battlehub.UIControls), written from
// 005_Zenlanix's calls. 005/src/Battlehub holds two of the library's own files (the item event
// delegates, which name VirtualizingItemContainer, and VirtualizingMode).
using UnityEngine;
using UnityEngine.UI;

namespace Battlehub.UIControls
{
    /// <summary>The component on each row object of a virtualizing list or tree.</summary>
    public class VirtualizingItemContainer : MonoBehaviour
    {
        /// <summary>The data item the row shows.</summary>
        internal object Item { get; set; }
    }

    /// <summary>A tree row: its expander and its row toggle, and whether it is open and selected.</summary>
    public class VirtualizingTreeViewItem : VirtualizingItemContainer
    {
        public TreeViewExpander m_expander;
        public Toggle m_toggle;

        internal VirtualizingTreeView TreeView { get; set; }

        /// <summary>Opening or closing the row opens or closes its item in the tree.</summary>
        public bool IsExpanded
        {
            get => TreeView != null && Item != null && TreeView.IsExpanded(Item);
            set
            {
                if (TreeView == null || Item == null) return;
                if (value) TreeView.Expand(Item);
                else TreeView.Collapse(Item);
            }
        }

        public bool IsSelected
        {
            get => TreeView != null && Item != null && Equals(TreeView.SelectedItem, Item);
            set
            {
                if (TreeView == null || Item == null) return;
                if (value) TreeView.SelectedItem = Item;
                else if (Equals(TreeView.SelectedItem, Item)) TreeView.SelectedItem = null;
            }
        }
    }

    /// <summary>The open/close arrow of a tree row.</summary>
    public class TreeViewExpander : MonoBehaviour
    {
        public Toggle m_toggle;
    }

    /// <summary>The scroll rect a virtualizing list scrolls its rows in.</summary>
    public class VirtualizingScrollRect : ScrollRect
    {
        /// <summary>The data items the scroll rect lists, in order.</summary>
        public System.Collections.IList Items { get; set; }
    }
}
