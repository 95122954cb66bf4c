/*
 * InitializeAsync, run from BaseSubpage's constructor, gets DisplaySettingsController from the
 * subpage root and calls Initalize; the controller must be on the root.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.SubPages
{
    public class DisplaySettingsSubpage : BaseSubpage
    {
        private DisplaySettingsController displaySettingsController;
        public DisplaySettingsSubpage(GameObject subpage) : base(subpage) { }

        public override void InitializeAsync()
        {
            displaySettingsController = this.subpage.GetComponent<DisplaySettingsController>();
            displaySettingsController.Initalize();
        }
    }
}
