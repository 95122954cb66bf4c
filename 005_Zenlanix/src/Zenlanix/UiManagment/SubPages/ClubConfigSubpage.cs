/*
 * Tagged IViewConfigSubpageType. During BaseSubpage construction it gets
 * ClubConfigDataModelComponent from its root and initializes it, so that component must be on the
 * root.
 */
using UnityEngine;
using Zenlanix.Saving.Components;

namespace Zenlanix.UiManagment.SubPages
{
    public class ClubConfigSubpage : BaseSubpage , IViewConfigSubpageType
    {
        private ClubConfigDataModelComponent clubConfigDataModelComponent;

        public ClubConfigSubpage(GameObject subpage) : base(subpage) { }
        
        public override void InitializeAsync()
        {
            clubConfigDataModelComponent = subpage.GetComponent<ClubConfigDataModelComponent>();
            clubConfigDataModelComponent.Initialize();
        }
    }
}
