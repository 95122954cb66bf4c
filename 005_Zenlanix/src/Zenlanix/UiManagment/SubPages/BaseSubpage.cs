/*
 * A common base for subpages: it wraps a root GameObject and an optional id (empty by default) and
 * calls the virtual InitializeAsync from its constructor.
 */
using System;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class BaseSubpage : ISubpage, IInitializable, IDisposable
    {
        protected GameObject subpage;
        private string subpageId;
        
        public BaseSubpage(GameObject subpage, string subpageId = "")
        {
            this.subpage = subpage;
            this.subpageId = subpageId;
            // Runs synchronously during base construction, so an override executes before the body
            // of the derived constructor.
            InitializeAsync();
        }

        public GameObject GetSubpageRoot()
        {
            return subpage;
        }

        public void SetActive(bool isActive)
        {
            subpage.SetActive(isActive);
        }

        public void SetContainerData() {}

        public virtual void Dispose(){ }

        public virtual void InitializeAsync(){ }
        
        public string GetSubpageId()
        {
            return subpageId;
        }
    }
}
