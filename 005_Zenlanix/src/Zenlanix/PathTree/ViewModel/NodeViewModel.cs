/*
 * Tree node that owns a Unity UI representation: a node GameObject and a child-container
 * transform, both made by NodeGameObjectFactory under the parent's child container. Children are
 * ordered so that child i sits at sibling index 2i and its container at 2i+1. Each child's
 * OnSizeUpdated is wired to its parent, so a height change recomputes container sizes up the tree.
 * Expand and Collapse flip Expanded, resize the container and raise events, while Show and Hide
 * only toggle activity. Destroy works through the children before removing this node's own
 * objects, and the Transform constructor builds a root that reuses an existing container.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PathTree.ViewModel
{
    public class NodeViewModel : Node
    {
        public delegate void OnExpandDelegate(object sender, EventArgs args);

        public delegate void OnCollapseDelegate(object sender, EventArgs args);

        public delegate void BooleanDelegate(object sender, bool args);

        public event OnCollapseDelegate OnCollapse;
        public event OnExpandDelegate OnExpand;

        /// <summary>
        /// Raised at the end of every UpdateChildContainerSize; InsertChild subscribes the parent
        /// to it, so size changes travel upward.
        /// </summary>
        public EventHandler OnSizeUpdated;

        /// <summary>
        /// Starts true, so a new node's container counts its children's heights.
        /// </summary>
        public bool Expanded { get; private set; } = true;

        /// <summary>
        /// Children are instantiated under this transform, and its height is set by
        /// UpdateChildContainerSize.
        /// </summary>
        public Transform childContainerTransform;

        protected GameObject _nodeGameObject;
        protected NodeGameObjectFactory _nodeGameObjectFactory;

        /// <summary>
        /// This spacing is forced on a layout group whose name contains all three labels below.
        /// </summary>
        private const float SessionChildrenTableRowVerticalLayoutSpacingHeight = 17.0f;
        /// <summary>
        /// Unity appends this suffix to instantiated copies; Instantiate replaces it with ": " and
        /// a sibling-based number.
        /// </summary>
        private const string NameToReplace = "(Clone)";
        private const string VerticalLayoutNameSessionLabel = "Session";
        private const string VerticalLayoutNameChildrenLabel = "children";
        private const string VerticalLayoutNameTableRowLabel = "TableRow";
        
        public NodeViewModel()
        {
        }
        
        /// <summary>
        /// An object and a parent NodeViewModel are given, and the GameObjects of this node are instantiated.
        /// </summary>
        public NodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory) : base(parent, nodeObject)
        {
            _nodeGameObjectFactory = nodeGameObjectFactory;
            Instantiate();
        }

        public NodeViewModel(Transform childContainerTransform)
        {
            this.childContainerTransform = childContainerTransform;
        }
        
        /// <summary>
        /// Unlike the other parent constructor, this one does not call Instantiate, so no
        /// GameObjects exist until Instantiate is called.
        /// </summary>
        public NodeViewModel(NodeViewModel parent, NodeGameObjectFactory nodeGameObjectFactory, object nodeObject) : base(parent, nodeObject)
        {
            _nodeGameObjectFactory = nodeGameObjectFactory;
            Expanded = true;
        }

        /// <summary>
        /// An existing node GameObject or child container is reused rather than created again.
        /// Exceptions from the factory are caught and the method continues with whatever fields are
        /// still null.
        /// </summary>
        public virtual void Instantiate()
        {
            Expanded = true;

            var parentNodeViewModel = Parent as NodeViewModel;

            if (_nodeGameObject == null)
            {
                try
                {
                  
                    // A node without a NodeViewModel parent gets no node GameObject.
                    if (parentNodeViewModel != null)
                        _nodeGameObject = _nodeGameObjectFactory.InstantiateNodeGameObject(this, parentNodeViewModel.childContainerTransform);
                }
                catch (Exception)
                {
                }
            }            
                                 

            try
            {
                if (childContainerTransform == null)
                {
                    // With no NodeViewModel parent, reading its container throws inside the try,
                    // so childContainerTransform stays null.
                    childContainerTransform = _nodeGameObjectFactory.InstantiateChildContainerGameObject(this, _nodeGameObject, parentNodeViewModel.childContainerTransform);
                }
            }
            catch (Exception)
            {                
            }
            
            if (_nodeGameObject != null)
            {
                // The sibling index is halved because each child takes two slots, its node and its
                // container. For example, a node at index 4 is the third child and gets suffix 2,
                // so "Row(Clone)" becomes "Row: 2".
                var assignedSiblingIndex = (float)_nodeGameObject.transform.GetSiblingIndex();
                var nameSuffix = string.Format("{0}", (int)(assignedSiblingIndex / 2));
                var parentNameEnc = _nodeGameObject.name.Replace(NameToReplace, ": ") + nameSuffix;
                _nodeGameObject.name = parentNameEnc;
                
                if (childContainerTransform != null)
                {
                    childContainerTransform.name = "     " + parentNameEnc + " node children...";
                }
                
                // Expects a NodeController on the instantiated GameObject, and lets it insert
                // children once naming is done.
                _nodeGameObject.GetComponent<NodeController>().InsertChildren();
            }
        }

        /// <summary>
        /// Children are destroyed first, depth-first. This node's own objects are destroyed only
        /// when it wraps an Object, so a node whose Object is null keeps them.
        /// </summary>
        public virtual void Destroy()
        {
            DestroyChildren();

            if (Object != null)
            {
                if (_nodeGameObject != null)
                {
                    UnityEngine.Object.Destroy(_nodeGameObject);
                }

                if (childContainerTransform != null)
                {
                    UnityEngine.Object.Destroy(childContainerTransform.gameObject);
                }
            }
        }

        public void Show()
        {
            if (_nodeGameObject != null)
            {
                _nodeGameObject.SetActive(true);
            }

            if (childContainerTransform != null)
            {
                childContainerTransform.gameObject.SetActive(true);
            }

            // Raising OnSizeUpdated after reactivating makes the parent recount this node, because
            // the size calculation skips inactive children.
            UpdateChildContainerSize();
        }

        public void Hide()
        {
            if (_nodeGameObject != null)
            {
                _nodeGameObject.SetActive(false);
            }

            if (childContainerTransform != null)
            {
                childContainerTransform.gameObject.SetActive(false);
            }
        }

        // We do this explicit raw implementation so as to avoid needing to search for it during the recursion.
        public void InstantiateChildren()
        {
            // Instantiates each direct child; a child that is not a NodeViewModel throws and stops
            // the loop.
            foreach (var childNode in Children)
            {
                var childNodeViewModel = childNode as NodeViewModel;

                if (childNodeViewModel == null)
                {
                    throw new InvalidCastException("childNodeViewModel could not be cast to NodeViewModel");
                }

                childNodeViewModel.Instantiate();
            }
        }

        // We do this explicit raw implementation so as to avoid needing to search for it during the recursion.
        public void DestroyChildren()
        {
            foreach (var childNode in Children)
            {
                var childNodeViewModel = childNode as NodeViewModel;

                if (childNodeViewModel == null)
                {
                    throw new InvalidCastException("childNodeViewModel could not be cast to NodeViewModel");
                }

                childNodeViewModel.Destroy();
            }
        }

        public bool CanExpand()
        {
            // A leaf can neither expand nor collapse.
            return !Expanded && !IsLeaf;
        }

        public void Expand()
        {
            if (Expanded || IsLeaf)
            {
                return;
            }

            Expanded = true;

            // We need to do this separately from the events, so that the children will immediately be the right size when the size is recalculated.
            UpdateChildContainerSize();

            OnExpand?.Invoke(this, EventArgs.Empty);
        }

        public bool CanCollapse()
        {
            return Expanded && !IsLeaf;
        }

        public void Collapse()
        {
            if (!Expanded || IsLeaf)
            {
                return;
            }

            Expanded = false;
            UpdateChildContainerSize();
            OnCollapse?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Delegates to InsertChild at the end, so appended children also get sibling reordering
        /// and resizing.
        /// </summary>
        public override Node AppendChild(Node childNode)
        {
            return InsertChild(childNode, Children.Count());
        }

        public override Node InsertChild(Node childNode, int index)
        {
            var childNodeViewModel = childNode as NodeViewModel;

            if (childNodeViewModel == null)
            {
                throw new InvalidCastException("Could not cast childNode to NodeViewModel");
            }

            // The base updates the logical child list, and the code below mirrors that order in
            // the transform hierarchy.
            var result = base.InsertChild(childNode, index);

            childNodeViewModel.OnSizeUpdated += HandleOnChildSizeUpdate;

            // The new child's pair is moved to the end first, so it has a place before every child
            // is reassigned below.
            if (childNodeViewModel._nodeGameObject != null && childNodeViewModel.childContainerTransform != null)
            {
                childNodeViewModel._nodeGameObject.transform.SetAsLastSibling();
                childNodeViewModel.childContainerTransform.SetAsLastSibling();
            }

            // For example, after inserting into a node with three children, the four node objects
            // are set to sibling indices 0, 2, 4 and 6, and their containers to 1, 3, 5 and 7, in
            // list order.
            var count = Children.Count();
            for (var childIndex = 0; childIndex < count; childIndex++)
            {
                var childViewModel = Children.ElementAt(childIndex) as NodeViewModel;
                if (childViewModel != null)
                {
                    // The child index is its index * 2, because each child has its own gameObject AND childContainerTransform.
                    var childNodeSiblingIndex = childIndex * 2;

                    if (childViewModel._nodeGameObject != null)
                    {
                        childViewModel._nodeGameObject?.transform.SetSiblingIndex(childNodeSiblingIndex);
                    }

                    if (childViewModel.childContainerTransform != null)
                    {
                        childViewModel.childContainerTransform?.SetSiblingIndex(childNodeSiblingIndex + 1);
                    }
                }
            }
            
            UpdateChildContainerSize();

            return result;
        }

        /// <summary>
        /// Only Node instances are accepted; both object overloads always throw.
        /// </summary>
        public override Node AppendChild(object childObject)
        {
            throw new NotSupportedException("NodeViewModel does not support auto creation of Nodes with an object; use AppendChild with Nodes instead.");
        }

        public override Node InsertChild(object childObject, int index)
        {
            throw new NotSupportedException("NodeViewModel does not support auto creation of Nodes with an object; use InsertChild with Nodes instead.");
        }

        public override Node RemoveChild(object childObject)
        {
            // After the base removes the child, its size handler is unhooked, its subtree and
            // objects are destroyed, and this container is resized without it.
            var removedNode = base.RemoveChild(childObject);
            if (removedNode != null)
            {
                NodeViewModel removedNodeViewModel = removedNode as NodeViewModel;
                if (!(removedNode is NodeViewModel))
                {
                    throw new InvalidCastException("removedNodeViewModel could not be cast to NodeViewModel");
                }

                removedNodeViewModel.OnSizeUpdated -= HandleOnChildSizeUpdate;

                // We remove all instances of the deleted object from the hierarchy.
                removedNodeViewModel.Destroy();

                UpdateChildContainerSize();
            }

            return removedNode;
        }

        private void HandleOnChildSizeUpdate(object sender, EventArgs eventArgs)
        {
            UpdateChildContainerSize();
        }

        /// <summary>
        /// Height is the vertical padding, plus the heights of active RectTransform children, plus
        /// spacing for each such child at index above 0. For example, padding 10 with active
        /// children of 40 and 30 at indices 0 and 1 and spacing 5 gives 10 + 40 + 30 + 5 = 85. A
        /// collapsed node, or a container without a VerticalLayoutGroup, gets 0.
        /// </summary>
        private void UpdateChildContainerSize()
        {
            var containerSize = 0.0f;
            
            if (Expanded && childContainerTransform != null)
            {
                VerticalLayoutGroup verticalLayoutGroup = childContainerTransform.GetComponent<VerticalLayoutGroup>();
 
                if (verticalLayoutGroup != null)
                {
                    containerSize += verticalLayoutGroup.padding.vertical;

                    
                    //Sets the Y-axis distance between Session GameObject and children table rows inside the nested Vertical Layout Group to 17f
                     if (verticalLayoutGroup.name.Contains(VerticalLayoutNameSessionLabel) && 
                         verticalLayoutGroup.name.Contains(VerticalLayoutNameChildrenLabel) && 
                         verticalLayoutGroup.name.Contains(VerticalLayoutNameTableRowLabel))
                     {
                         verticalLayoutGroup.spacing = SessionChildrenTableRowVerticalLayoutSpacingHeight;
                     }

                var spacing = verticalLayoutGroup.spacing;

                for (int index = 0; index < childContainerTransform.childCount; index++)
                {
                    var childTransform = childContainerTransform.GetChild(index) as RectTransform;
                    
                    if (childTransform != null && childTransform.gameObject.activeSelf)
                    {
                        containerSize += childTransform.rect.height;

                        // Spacing depends on the child's index, not on how many active children
                        // came before it.
                        if (index > 0)
                        {
                            containerSize += spacing;
                        }

                    }
                }
                }
            }

            
            var rectTransform = childContainerTransform as RectTransform;

            if (rectTransform != null)
            {
                // Only the height changes; the width in sizeDelta is kept.
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, containerSize);
            }

            // Raised even when the height did not change, so each ancestor recomputes in turn up
            // to the root.
            OnSizeUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
