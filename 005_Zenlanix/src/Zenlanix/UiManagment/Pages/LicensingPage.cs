/*
 * Page that runs its LicensingPageComponent's Initialize after base initialization, and otherwise
 * only toggles its root object.
 */
using Zenlanix.Saving;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class LicensingPage : BasePage
    {
        public LicensingPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        public override void Initialize()
        {
            base.Initialize();
            GetPageComponent<LicensingPageComponent>().Initialize();
        }

        public override void SetActive(bool state)
        {
            page.SetActive(state);   
        }
    }
}
