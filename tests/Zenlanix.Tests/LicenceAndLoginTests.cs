using System;
using SytaTra.Exceptions;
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
    }
}
