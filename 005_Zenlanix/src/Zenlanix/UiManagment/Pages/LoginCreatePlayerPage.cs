/*
 * On activation, hands the player and success callback from PlayerUiData to the login-or-create
 * component, passing null for both when no data is given, then toggles the root object.
 */
using SelmeDex;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class LoginCreatePlayerPage : BasePage
    {
        public LoginCreatePlayerPage(IUiManager uiManager) : base(uiManager)
        { }

        public LoginCreatePlayerPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        public override void SetActive(bool state, UiData.IUiData data)
        {
            if (state)
            {
                FsxLivePlayer<PerformanceSession, PerformanceShot> player = null;
                System.Action successAction = null;

                if (data != null)
                {
                    // The cast throws InvalidCastException when the data is not PlayerUiData.
                    player = ((PlayerUiData)data).player;
                    successAction = ((PlayerUiData)data).successAction;
                }

                ((LoginCreatePlayerPageComponent)pageElements).SetPlayer(player, successAction);
            }

            page.SetActive(state);
        }
    }
}
