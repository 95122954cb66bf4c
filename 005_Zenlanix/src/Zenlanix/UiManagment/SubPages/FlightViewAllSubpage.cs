/*
 * Tagged IFlightSettingsSubpageType, with an empty InitializeAsync override, so it only stores its
 * root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class FlightViewAllSubpage : BaseSubpage , IFlightSettingsSubpageType
    {
        public FlightViewAllSubpage(GameObject subpage) : base(subpage) { }
        public override void InitializeAsync()
        {
           
        }
    }    
}
