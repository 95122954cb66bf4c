/*
 * Player creation page that hands an optional existing player to its component. While the page is
 * shown, it relays the component's created-and-logged-in callback through OnUserCreatedAndLogin.
 */
using System;
using SelmeDex;
using Zenlanix.Components.UI;
using Zenlanix.ContainerManagment;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class CreateFsxLivePlayerPage : BasePage
    {
        public Action<string, string> OnUserCreatedAndLogin;
        
        private CreateFsxLivePlayerPageComponent _createFsxLivePlayerPageComponent;
        
        public CreateFsxLivePlayerPage(IUiManager uiManager) : base(uiManager)
        {
        }
        
        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                // Stays null when no data is given; any other data must be PlayerUiData.
                FsxLivePlayer<PerformanceSession, PerformanceShot> player = null;
                if (data is not null)
                {
                    player = (data as PlayerUiData).player;
                }
                (pageElements as CreateFsxLivePlayerPageComponent).SetPlayer(player);
            }
            page.SetActive(state);

            // The component is cached on the first SetActive call.
            if (_createFsxLivePlayerPageComponent == null)
            {
                _createFsxLivePlayerPageComponent = GetPageComponent<CreateFsxLivePlayerPageComponent>();
            }
            
            // Show and hide are expected to alternate: each show adds one relay subscription and
            // each hide removes one.
            if (state)
            {
                _createFsxLivePlayerPageComponent.OnUserCreatedAndLogin += SubscribeToLoginEvents;
            }
            else
            {
                _createFsxLivePlayerPageComponent.OnUserCreatedAndLogin -= SubscribeToLoginEvents;
            }
        }

        public void HideBackButton()
        {
            (pageElements as CreateFsxLivePlayerPageComponent).HideBackButton();
        }
        
        /// <summary>
        /// Passes email and password on unchanged; nothing happens without a subscriber.
        /// </summary>
        private void SubscribeToLoginEvents(string email, string password)
        {
            OnUserCreatedAndLogin?.Invoke(email, password);
        }
    }
}
