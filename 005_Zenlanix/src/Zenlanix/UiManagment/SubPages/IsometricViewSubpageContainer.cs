/*
 * A subpage that passes an optional subpageId to BaseSubpage and adds nothing else.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class IsometricViewSubpageContainer : BaseSubpage
    {
        public IsometricViewSubpageContainer(GameObject subpage, string subpageId = "") : base(subpage, subpageId) { }
    }
}
