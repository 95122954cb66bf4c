/*
 * Wraps the general settings panel. When initialised, it finds the GeneralSettingsController on
 * its GameObject and runs that controller's initialisation, which the controller's own guard
 * limits to one run even if Awake has already done it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.SubPages
{
    public class GeneralContentSettingsSubpage : BaseSubpage
    {
        private GeneralSettingsController generalSettingsController;

        public GeneralContentSettingsSubpage(GameObject subpage) : base(subpage, "")
        {
        }

        public override void InitializeAsync()
        {
            generalSettingsController = subpage.GetComponent<GeneralSettingsController>();
            generalSettingsController.Initalize();
        }
    }
}
