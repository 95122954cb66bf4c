/*
 * A subpage that passes an optional subpageId to BaseSubpage and adds nothing else.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class FlightViewSubpageContainer : BaseSubpage
    {
        public FlightViewSubpageContainer(GameObject subpage, string subpageId = "") : base(subpage, subpageId) { }
    }
}
