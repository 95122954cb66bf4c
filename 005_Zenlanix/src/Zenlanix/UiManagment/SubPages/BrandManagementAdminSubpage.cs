/*
 * A subpage that adds nothing to BaseSubpage; it passes the root through with an empty id.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class BrandManagementAdminSubpage : BaseSubpage
    {
        public BrandManagementAdminSubpage(GameObject subpage) : base(subpage)
        {

        }
    }
}
