/*
 * InitializeAsync, run from BaseSubpage's constructor, gets UnitDisplayController from the subpage
 * root and initializes it; the controller must be on the root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class UnitsContentSettingsSubpage : BaseSubpage
    {
        private UnitDisplayController unitDisplayController;
        public UnitsContentSettingsSubpage(GameObject subpage) : base(subpage) { }

        public override void InitializeAsync()
        {
            unitDisplayController = this.subpage.GetComponent<UnitDisplayController>();
            unitDisplayController.Initialize();
        }
    }
}
