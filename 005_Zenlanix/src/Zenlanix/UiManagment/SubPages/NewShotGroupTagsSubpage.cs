/*
 * A subpage with no setup of its own; InitializeAsync is an empty override.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class NewShotGroupTagsSubpage : BaseSubpage
    {
        public NewShotGroupTagsSubpage(GameObject subpage) : base(subpage) { }

        public override void InitializeAsync() {}
    }
}
