/*
 * Path tree whose root is a NodeViewModel bound to an existing container transform; Destroy hands
 * off to the root.
 */
using UnityEngine;

namespace Zenlanix.PathTree.ViewModel
{
    public class PathTreeViewModel : PathTree<object>
    {
        public NodeViewModel Root
        {
            get { return root as NodeViewModel; }
        }

        public PathTreeViewModel(Transform childContainerTransform)
        {
            root = new NodeViewModel(childContainerTransform);
        }

        public void Destroy()
        {
            Root.Destroy();
        }
    }
}
