// Stand-in for Battlehub's VirtualizingTreeView (Battlehub.UIControls), written from 005_Zenlanix's
// calls. The tree is kept as the list of its visible items in order: expanding an item asks
// ItemExpanding for its children and shows them under it, collapsing hides them again. Selection,
// adding, removing and moving items raise the events the callers handle. Nothing is drawn; when a
// row prefab is set, each visible item gets a row object (made from it) for ItemDataBinding.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battlehub.UIControls
{
    public class VirtualizingTreeView : MonoBehaviour
    {
        [SerializeField] private GameObject m_itemContainerPrefab;

        private sealed class Node
        {
            public object Item;
            public Node Parent;
            public bool Expanded;
            public GameObject Row;
        }

        private readonly List<Node> _visible = new List<Node>();
        private object _selectedItem;

        public event EventHandler<VirtualizingTreeViewItemDataBindingArgs> ItemDataBinding;
        public event EventHandler<SelectionChangedArgs> SelectionChanged;
        public event EventHandler<VirtualizingItemExpandingArgs> ItemExpanding;
        public event EventHandler<VirtualizingItemCollapsedArgs> ItemCollapsed;
        public event EventHandler<ItemsCancelArgs> ItemsRemoving;
        public event EventHandler<ItemsRemovedArgs> ItemsRemoved;
        public event EventHandler<VirtualizingItemsHiddenByCollapseArgs> OnItemsHiddenByCollapse;

        /// <summary>The visible items, top to bottom. Setting it shows the items as closed roots
        /// and clears the selection.</summary>
        public IEnumerable Items
        {
            get => _visible.Select(n => n.Item).ToList();
            set
            {
                foreach (var node in _visible) DestroyRow(node);
                _visible.Clear();
                _selectedItem = null;
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        _visible.Add(new Node { Item = item });
                    }
                }
                BindAll();
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                var old = _selectedItem;
                _selectedItem = value;
                RefreshSelectionState(old);
                RefreshSelectionState(value);
                SelectionChanged?.Invoke(this, new SelectionChangedArgs { OldItem = old, NewItem = value });
            }
        }

        /// <summary>The selected item's place among the visible items; -1 for none.</summary>
        public int SelectedIndex
        {
            get => _selectedItem == null ? -1 : IndexOf(_selectedItem);
            set => SelectedItem = value >= 0 && value < _visible.Count ? _visible[value].Item : null;
        }

        public int IndexOf(object item) => _visible.FindIndex(n => Equals(n.Item, item));

        public bool IsExpanded(object item)
        {
            var node = Find(item);
            return node != null && node.Expanded;
        }

        /// <summary>Shows the item's children, as ItemExpanding gives them, under it.</summary>
        public void Expand(object item)
        {
            var node = Find(item);
            if (node == null || node.Expanded) return;

            var args = new VirtualizingItemExpandingArgs { Item = item };
            ItemExpanding?.Invoke(this, args);
            node.Expanded = true;

            int index = _visible.IndexOf(node) + 1;
            if (args.Children != null)
            {
                foreach (var child in args.Children)
                {
                    var childNode = new Node { Item = child, Parent = node };
                    _visible.Insert(index++, childNode);
                    Bind(childNode);
                }
            }
            Bind(node);
        }

        /// <summary>Hides the item's descendants.</summary>
        public void Collapse(object item)
        {
            var node = Find(item);
            if (node == null || !node.Expanded) return;

            var hidden = Descendants(node);
            bool selectedHidden = _selectedItem != null && hidden.Any(n => Equals(n.Item, _selectedItem));
            foreach (var child in hidden)
            {
                _visible.Remove(child);
                DestroyRow(child);
            }
            node.Expanded = false;

            if (hidden.Count > 0)
            {
                OnItemsHiddenByCollapse?.Invoke(this, new VirtualizingItemsHiddenByCollapseArgs());
            }
            if (selectedHidden)
            {
                SelectedItem = null;
            }
            Bind(node);
            ItemCollapsed?.Invoke(this, new VirtualizingItemCollapsedArgs { Item = item, wasSelectedDestroyedByCollapse = selectedHidden });
        }

        /// <summary>Opens every ancestor of the item, from the root down, so that it is shown.</summary>
        public void ExpandTo<T>(T item, Func<T, T> getParent)
        {
            var ancestors = new List<T>();
            for (T parent = getParent(item); parent != null; parent = getParent(parent))
            {
                ancestors.Insert(0, parent);
            }
            foreach (var ancestor in ancestors)
            {
                Expand(ancestor);
            }
        }

        /// <summary>Puts the item first, as a root.</summary>
        public void AddToTop(object item)
        {
            var node = new Node { Item = item };
            _visible.Insert(0, node);
            Bind(node);
        }

        /// <summary>Adds the item as the parent's last child (a root when parent is null). Under a
        /// closed parent it is not shown; the parent's row is bound again.</summary>
        public void AddChild(object parent, object item)
        {
            if (parent == null)
            {
                var root = new Node { Item = item };
                _visible.Add(root);
                Bind(root);
                return;
            }

            var parentNode = Find(parent);
            if (parentNode == null) return;
            if (parentNode.Expanded)
            {
                var descendants = Descendants(parentNode);
                int index = _visible.IndexOf(parentNode) + descendants.Count + 1;
                var node = new Node { Item = item, Parent = parentNode };
                _visible.Insert(index, node);
                Bind(node);
            }
            Bind(parentNode);
        }

        /// <summary>Adds the item as the parent's first child.</summary>
        public void AddChildToTop(object parent, object item)
        {
            if (parent == null)
            {
                AddToTop(item);
                return;
            }

            var parentNode = Find(parent);
            if (parentNode == null) return;
            if (parentNode.Expanded)
            {
                var node = new Node { Item = item, Parent = parentNode };
                _visible.Insert(_visible.IndexOf(parentNode) + 1, node);
                Bind(node);
            }
            Bind(parentNode);
        }

        /// <summary>Removes the item and what is shown under it.</summary>
        public void RemoveChild(object parent, object item)
        {
            var node = Find(item);
            if (node == null) return;

            ItemsRemoving?.Invoke(this, new ItemsCancelArgs());
            var removed = Descendants(node);
            removed.Insert(0, node);
            bool selectedRemoved = _selectedItem != null && removed.Any(n => Equals(n.Item, _selectedItem));
            foreach (var gone in removed)
            {
                _visible.Remove(gone);
                DestroyRow(gone);
            }
            if (selectedRemoved)
            {
                SelectedItem = null;
            }
            if (node.Parent != null)
            {
                Bind(node.Parent);
            }
            ItemsRemoved?.Invoke(this, new ItemsRemovedArgs());
        }

        /// <summary>Moves prevSibling, with what is shown under it, to just before sibling, under
        /// sibling's parent.</summary>
        public void SetPrevSibling(object sibling, object prevSibling)
        {
            var target = Find(sibling);
            var moving = Find(prevSibling);
            if (target == null || moving == null || target == moving) return;

            var block = Descendants(moving);
            block.Insert(0, moving);
            if (block.Contains(target)) return;
            foreach (var node in block) _visible.Remove(node);
            moving.Parent = target.Parent;
            _visible.InsertRange(_visible.IndexOf(target), block);
        }

        /// <summary>Raises ItemDataBinding for every visible item.</summary>
        public void BindAll()
        {
            foreach (var node in _visible.ToList())
            {
                Bind(node);
            }
        }

        /// <summary>Raises ItemDataBinding for one item, when it is shown.</summary>
        public void DataBindItem(object item)
        {
            var node = Find(item);
            if (node != null) Bind(node);
        }

        private Node Find(object item) => item == null ? null : _visible.FirstOrDefault(n => Equals(n.Item, item));

        private List<Node> Descendants(Node node)
        {
            var result = new List<Node>();
            int index = _visible.IndexOf(node) + 1;
            while (index < _visible.Count && IsUnder(_visible[index], node))
            {
                result.Add(_visible[index]);
                index++;
            }
            return result;
        }

        private static bool IsUnder(Node node, Node ancestor)
        {
            for (var parent = node.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == ancestor) return true;
            }
            return false;
        }

        private void Bind(Node node)
        {
            if (m_itemContainerPrefab == null)
            {
                return;
            }

            if (node.Row == null)
            {
                node.Row = Instantiate(m_itemContainerPrefab, transform, false);
                node.Row.SetActive(true);
            }

            var container = node.Row.GetComponent<VirtualizingItemContainer>();
            if (container != null)
            {
                container.Item = node.Item;
                if (container is VirtualizingTreeViewItem treeItem) treeItem.TreeView = this;
            }

            ItemDataBinding?.Invoke(this, new VirtualizingTreeViewItemDataBindingArgs
            {
                Item = node.Item,
                ItemPresenter = node.Row
            });
        }

        private void RefreshSelectionState(object item)
        {
            var node = Find(item);
            if (node?.Row != null)
            {
                Bind(node);
            }
        }

        private void DestroyRow(Node node)
        {
            if (node.Row != null)
            {
                Destroy(node.Row);
                node.Row = null;
            }
        }
    }
}
