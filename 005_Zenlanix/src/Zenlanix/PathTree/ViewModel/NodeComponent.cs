/*
 * Base MonoBehaviour for a tree node's visual. Initialize binds it to a NodeViewModel, caching the
 * view model and its Object, and throws on null. Terminate runs from OnDestroy so subclasses can
 * unhook there, and Expand and Collapse are empty hooks for subclasses.
 */
using System;
using UnityEngine;

namespace Zenlanix.PathTree.ViewModel
{
    public class NodeComponent : MonoBehaviour
    {
        protected NodeViewModel model;
        protected object modelObject;

        public virtual void Initialize(NodeViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel was null on Initialize");
            }

            model = viewModel;
            modelObject = viewModel.Object;
        }

        public virtual void Terminate()
        {
        }

        private void OnDestroy()
        {
            Terminate();
        }

        protected virtual void Expand()
        {
        }

        protected virtual void Collapse()
        {
        }
    }
}
