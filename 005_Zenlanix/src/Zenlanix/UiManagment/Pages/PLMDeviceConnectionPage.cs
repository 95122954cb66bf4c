/*
 * Each time its active state is set, this page reconfigures the SearchDialogPage connection event.
 * It passes false with the given DeviceConnectionUiData, or true with no data when none is passed.
 */
using Zenlanix.Saving;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class PLMDeviceConnectionPage : BasePage
    {
        public PLMDeviceConnectionPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        #region Page Methods

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void SetActive(bool state, IUiData callback)
        {
            base.SetActive(state, callback);
            // The cast throws for other IUiData types, while null passes through and selects the
            // else branch. This code also runs when the page is being deactivated.
            var uiData = (DeviceConnectionUiData)callback;
            
            if (uiData != null)
            {
                _uiManager.GetElement<SearchDialogPage>().SetupConnectionEvent(false, uiData);
            }
            else
            {
                _uiManager.GetElement<SearchDialogPage>().SetupConnectionEvent(true, null);
            }
        }

        
        #endregion Page Methods
    }
}
