using System;
using SytaTra.Exceptions;
using TMPro;
using UnityEngine.UI;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using SytaTra.Models.Account;
using UnityEngine;
using Xunit;
using Zenlanix.Networking;

namespace Zenlanix.Tests
{
    [Collection(App.Name)]
    public class LicenceAndLoginTests
    {
        private const string Password = "Secret-1";
        private readonly AppScene _app;

        public LicenceAndLoginTests(AppScene app) { _app = app; }

        // A cloud account, made with the call the app's NetworkManager makes on the account page.
        private static string NewAccount()
        {
            var username = "player" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var accounts = new SytaTra.Services.AccountService(new SytaTra.Clients.SelmeDex(Routing.GetEnvironment()));
            accounts.RegisterAsync(new RegisterParams { Username = username, Email = username + "@example.test", Password = Password, FirstName = "First", LastName = "Last" })
                .GetAwaiter().GetResult();
            return username;
        }

        [Fact]
        public void A_cloud_account_signs_in_but_no_licence_activates_and_the_app_stays_locked()
        {
            var username = NewAccount();
            _app.Main(() =>
            {
                var licensing = _app.Scene.Context.Container.Resolve<LicensingController>();
                try
                {
                    // The login panel's sign-in: a token for the account's credentials.
                    Assert.NotEqual(Guid.Empty, AppScene.Wait(licensing.GetAuthTokenAsync(username, Password)));

                    Assert.Empty(AppScene.Wait(licensing.GetUserLicensesAsync(true)));
                    Assert.False(AppScene.Wait(licensing.ActivateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro, "ABCDE-FGHIJ-KLMNO-PQRST")));
                    Assert.Equal("", PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey));
                    Assert.False(AppScene.Wait(licensing.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.FSXPro)));
                    Assert.False(AppScene.Wait(licensing.ValidateLicenseAsync(LicensingController.ActivateLicenseSoftwareType.SignatureFit, "ABCDE-FGHIJ-KLMNO-PQRST")));
                }
                finally
                {
                    licensing.ClearData();
                }
            });
        }

        [Fact]
        public void A_wrong_password_is_refused_as_the_login_panel_tells_it_apart()
        {
            var username = NewAccount();
            _app.Main(() =>
            {
                var licensing = _app.Scene.Context.Container.Resolve<LicensingController>();
                try
                {
                    Assert.Throws<InvalidPasswordException>(() => AppScene.Wait(licensing.GetAuthTokenAsync(username, "not-" + Password)));
                }
                finally
                {
                    licensing.ClearData();
                }
            });
        }

        /// <summary>With player management on (the settings' toggle), the main menu's Play on performance analysis opens the
        /// player selection; its add button, the login page's sign-up and two different passwords on the create-player page
        /// bring up the information popup, and no account is made.</summary>
        [Fact]
        public void A_password_mismatch_on_the_create_player_page_shows_the_information_popup()
        {
            _app.Main(() =>
            {
                var uiManager = _app.Scene.Context.Container.Resolve<IUiManager>();
                // The settings' toggle is on while player management is off.
                var playerManagementOff = SessionWithShots.Field<Toggle>(UnityEngine.Object.FindObjectOfType<PlayerManagementController>(true), "_playerManagementToggle");
                playerManagementOff.isOn = false;
                var selection = (Zenlanix.Workflows.PlayerSelectionComponent)null;
                try
                {
                    MainMenuButtons.Play("PERFORMANCE ANALYSIS");
                    selection = uiManager.GetElement<PlayerSelectionPage>().GetPageComponent<PlayerSelectionPageComponent>().GetPlayerSelectionComponent();
                    SessionWithShots.Field<Button>(selection, "_addPlayer").onClick.Invoke();
                    SessionWithShots.Field<Button>(uiManager.GetElement<LoginCreatePlayerPage>().GetPageComponent<LoginCreatePlayerPageComponent>(), "_signupButton").onClick.Invoke();
                    var create = uiManager.GetElement<CreateFsxLivePlayerPage>().GetPageComponent<CreateFsxLivePlayerPageComponent>();
                    SessionWithShots.Field<TMP_InputField>(create, "_userNameInput").text = "mismatch-player";
                    SessionWithShots.Field<TMP_InputField>(create, "_passwordInput").text = Password;
                    SessionWithShots.Field<TMP_InputField>(create, "_confirmPasswordInput").text = Password + "2";
                    SessionWithShots.Field<Button>(create, "_createButton").onClick.Invoke();
                    AppScene.Frames(10);

                    var popup = uiManager.GetElement<InformationPopup>();
                    Assert.True(popup.GetPageObject().activeSelf);
                    var accounts = new SytaTra.Services.AccountService(new SytaTra.Clients.SelmeDex(Routing.GetEnvironment()));
                    Assert.ThrowsAny<Exception>(() => accounts.LoginAsync(new LoginParams { Login = "mismatch-player", Password = Password }).GetAwaiter().GetResult());
                    // Its OK button closes it, the create-player page's close button that page.
                    popup.GetPageObject().transform.Find("Panel-Background/Panel-Parent/Button-FlatFill/ActualButton - Confirm").GetComponent<Button>().onClick.Invoke();
                    SessionWithShots.Field<Button>(create, "_closeButton").onClick.Invoke();
                }
                finally
                {
                    if (selection != null) SessionWithShots.Field<Button>(selection, "_backButton").onClick.Invoke();
                    playerManagementOff.isOn = true;
                    AppScene.Frames(2);
                }
            });
        }
    }
}
