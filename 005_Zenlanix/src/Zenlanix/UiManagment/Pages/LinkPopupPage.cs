/*
 * Drives one popup that serves two layouts: an about panel with user, version, SDK and help-link
 * texts, and a prompt offering to open a URL. SetActive chooses the layout from the runtime type
 * of the data, shows the matching child group, fills the texts and stores the target address on
 * the component. Both link controls open that stored address and then close. Closing goes through
 * the global event manager: it closes any drop-down menu and raises a destroy event for this page
 * type. Initialize and Dispose add and remove the same four listeners.
 */
using Assets.Scripts.Zenlanix.UiManagment.PageComponents;
using Zenlanix.Extensions;
using Zenlanix.UiManagment.UiData;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.EventSystem;

namespace Zenlanix.UiManagment.Pages
{
    public class LinkPopupPage : BasePage
    {
        private LinkPopupPageComponent _linkPopupPageComponent;

        public LinkPopupPage(IUiManager uiManager, Saving.SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {}

        public override void Initialize()
        {
            base.Initialize();
            
            _linkPopupPageComponent = GetPageComponent<LinkPopupPageComponent>();

            _linkPopupPageComponent.LinkButton.onClick.AddListener(OpenURL);
            _linkPopupPageComponent.CancelButton.onClick.AddListener(CloseWindow);
            _linkPopupPageComponent.CloseButton.onClick.AddListener(CloseWindow);
            // The help-link text object must also carry a Button, because clicking the link text
            // opens the URL just like the main link button.
            _linkPopupPageComponent.UrlHelpText.GetComponent<Button>().onClick.AddListener(OpenURL);

            ExtensionMethods.HandleNullChecks(
                _linkPopupPageComponent.LinkButton,
                _linkPopupPageComponent.HeaderText,
                _linkPopupPageComponent.DescriptionText,
                _linkPopupPageComponent.ButtonMessageText,
                _linkPopupPageComponent.CancelButton,
                _linkPopupPageComponent.BigLogo,
                _linkPopupPageComponent.UserText,
                _linkPopupPageComponent.VersionText,
                _linkPopupPageComponent.SdkText,
                _linkPopupPageComponent.UrlHelpText,
                _linkPopupPageComponent.CloseButton);
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                // Data of any other type, or null, leaves the earlier layout and texts unchanged
                // and still activates the page, without calling Show.
                if (data is OpenAboutPanel aboutPanel)
                {
                    DisplayAboutPanelGameObjects(true);
                    SetAboutPanel(aboutPanel.User, aboutPanel.Version, aboutPanel.SDK, aboutPanel.HelpLink);
                }
                else if (data is OpenLinkMessageUiData dataset)
                {
                    DisplayAboutPanelGameObjects(false);
                    SetUrlLinkData(dataset.Title, dataset.Message, dataset.ButtonMessage, dataset.URL);
                }
            }

            page.SetActive(state);
        }

        private void SetUrlLinkData(string header, string message, string buttonMessage, string url)
        {
            _linkPopupPageComponent.HeaderText.text = header;
            _linkPopupPageComponent.DescriptionText.text = message;
            _linkPopupPageComponent.ButtonMessageText.text = buttonMessage;

            // The address is kept on the component rather than bound to the listener, so OpenURL
            // reads whatever was stored most recently at click time.
            _linkPopupPageComponent.Url = url;

            Show();
        }

        private void SetAboutPanel(string user, string version, string sdk, string helpLink)
        {
            _linkPopupPageComponent.UserText.text = user;
            _linkPopupPageComponent.VersionText.text = version;
            _linkPopupPageComponent.SdkText.text = sdk;
            _linkPopupPageComponent.UrlHelpText.text = helpLink;
            // In the about layout, the displayed help link is also the address that both link
            // controls open.
            _linkPopupPageComponent.Url = helpLink;

            Show();
        }

        public override void Dispose()
        {
            base.Dispose();
            
            _linkPopupPageComponent.LinkButton.onClick.RemoveListener(OpenURL);
            _linkPopupPageComponent.CancelButton.onClick.RemoveListener(CloseWindow);
            _linkPopupPageComponent.UrlHelpText.GetComponent<Button>().onClick.RemoveListener(OpenURL);
            _linkPopupPageComponent.CloseButton.onClick.RemoveListener(CloseWindow);
        }

        private void OpenURL()
        {
            // Application.OpenURL hands the string to the operating system's handler, and the
            // popup closes straight after.
            Application.OpenURL(_linkPopupPageComponent.Url);
            CloseWindow();
        }

        private void CloseWindow()
        {
            // The drop-down menu is closed before the destroy request, so it does not stay open
            // over the screen underneath.
            EventSystem.EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
            // Removal is requested through the typed DestroyPageEvent, so the popup is destroyed
            // by whatever listens for that event rather than by a direct call on the UI manager.
            EventSystem.EventManager.Instance.GetEvent<DestroyPageEvent>().InvokeType<LinkPopupPage>();
        }

        private void DisplayAboutPanelGameObjects(bool isAbout)
        {
            _linkPopupPageComponent.AboutPageParent.gameObject.SetActive(isAbout);
            // The two groups always take opposite states, so exactly one layout is visible.
            _linkPopupPageComponent.HelpCenterParent.gameObject.SetActive(!isAbout);
        }
    }
}
