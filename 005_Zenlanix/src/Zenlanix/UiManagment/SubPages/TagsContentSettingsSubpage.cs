/*
 * A subpage with an empty InitializeAsync override, so construction only stores the root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class TagsContentSettingsSubpage : BaseSubpage
    {
        public TagsContentSettingsSubpage(GameObject subpage) : base(subpage) { }

        public override void InitializeAsync()
        {

        }
    }
}
