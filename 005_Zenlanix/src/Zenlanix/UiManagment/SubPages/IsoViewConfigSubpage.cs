/*
 * Tagged IViewConfigSubpageType. During BaseSubpage construction it gets
 * IsoConfigDataModelComponent from its root and initializes it, so that component must be on the
 * root.
 */
using UnityEngine;
using Zenlanix.Saving.Components;

namespace Zenlanix.UiManagment.SubPages
{
    public class IsoViewConfigSubpage : BaseSubpage , IViewConfigSubpageType
    {
        private IsoConfigDataModelComponent isoConfigDataModelComponent;
        
        public IsoViewConfigSubpage(GameObject subpage) : base(subpage) { }
        
        public override void InitializeAsync()
        {
            isoConfigDataModelComponent = subpage.GetComponent<IsoConfigDataModelComponent>();
            isoConfigDataModelComponent.Initialize();
            
        }
    }
}
