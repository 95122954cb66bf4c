/*
 * Tagged IViewConfigSubpageType. During BaseSubpage construction it gets
 * FlightConfigDataModelComponent from its root and initializes it through a null-conditional call.
 */
using UnityEngine;
using Zenlanix.Saving.Components;

namespace Zenlanix.UiManagment.SubPages
{
    public class FlightConfigSubpage : BaseSubpage, IViewConfigSubpageType
    {
        private FlightConfigDataModelComponent flightConfigDataModelComponent;
        public FlightConfigSubpage(GameObject subpage) : base(subpage) { }
        
        public override void InitializeAsync()
        {
            flightConfigDataModelComponent = subpage.GetComponent<FlightConfigDataModelComponent>();
            flightConfigDataModelComponent?.Initialize();
        }
    }
}
