using System;
using SytaTra.Exceptions;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;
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

        /// <summary>A user without a licence signs in on the licensing page's login panel; the account has no licence, so the
        /// no-licence popup shows. Its licence card and Continue open the enter-licence popup, where a key is typed and
        /// Continue pressed: the licence server refuses it, the popup shows its error and no licence key is stored. Back in the
        /// no-licence popup, its subscription card and Continue open the add-device popup (no device is connected), whose Start
        /// opens the device setup at its first step; its third step's device scan ends with no device found. Back in the
        /// no-licence popup, its Close signs out to the login panel.</summary>
        [Fact]
        public void A_typed_licence_key_is_refused_and_not_stored_and_the_subscription_card_opens_the_device_setup()
        {
            var username = NewAccount();
            _app.Main(() =>
            {
                var licensing = _app.Scene.Context.Container.Resolve<LicensingController>();
                try
                {
                    var login = UnityEngine.Object.FindObjectOfType<LicensingLoginPanel>();
                    SessionWithShots.Field<TMP_InputField>(login, "_usernameInput").text = username;
                    SessionWithShots.Field<TMP_InputField>(login, "_passwordInput").text = Password;
                    SessionWithShots.Field<Button>(login, "_nextButton").onClick.Invoke();
                    var noLicense = Popup<Zenlanix.Components.Popups.NoLicensePopupController>();
                    CloudAppTests.FramesUntil(() => noLicense.Q("Container").style.display == DisplayStyle.Flex);

                    var enterLicense = Choose<Zenlanix.Components.Popups.EnterLicensePopupController>(noLicense, "LicenseCardToggle");
                    // The key field takes the focus (and clears) a moment after the popup opens.
                    AppScene.Frames(20);
                    enterLicense.Q<TextField>("HiddenInputField").value = "ABCD-EFGH-IJKL-MNOP";
                    enterLicense.Q("ContinueButton").SendEvent(new ClickEvent());
                    CloudAppTests.FramesUntil(() => enterLicense.Q("ErrorContainer").style.display == DisplayStyle.Flex);
                    Assert.Equal("An invalid license key was entered", enterLicense.Q<Label>("ErrorMessage").text);
                    Assert.Equal("", PlayerPrefs.GetString(PlayerPrefsKeys.LicenseKeyKey));
                    Assert.True(_app.Scene.Context.Container.Resolve<IUiManager>().CheckActive<LicensingPage>());

                    enterLicense.Q("BackButton").SendEvent(new ClickEvent());
                    Assert.Equal(DisplayStyle.None, enterLicense.Q("Container").style.display.value);
                    var addDevice = Choose<Zenlanix.Components.Popups.AddDevicePopupController>(noLicense, "SubscriptionCardToggle");
                    addDevice.Q("StartButton").SendEvent(new ClickEvent());
                    var setup = Popup<Zenlanix.Components.Popups.AddDeviceSetupController>();
                    Assert.Equal(DisplayStyle.None, addDevice.Q("Container").style.display.value);
                    Assert.Equal(DisplayStyle.Flex, setup.Q("Container").style.display.value);
                    Assert.Equal("1 / 3", setup.Q<Label>("ProgressLabel").text);
                    // Its third step scans for devices through the SDK: the scan ends, and lists none.
                    setup.Q("NextButton").SendEvent(new ClickEvent());
                    setup.Q("NextButton").SendEvent(new ClickEvent());
                    Assert.Equal("3 / 3", setup.Q<Label>("ProgressLabel").text);
                    Assert.Equal(DisplayStyle.Flex, setup.Q("LoadingGraphics").style.display.value);
                    CloudAppTests.FramesUntil(() => setup.Q("DevicesScrollView").style.display == DisplayStyle.Flex);
                    Assert.Equal(DisplayStyle.None, setup.Q("LoadingGraphics").style.display.value);
                    Assert.Equal(0, setup.Q<ScrollView>("DevicesScrollView").childCount);
                    // The setup's Back, step by step, and the add-device popup's Back go back to the no-licence popup, whose Close
                    // signs out to the login panel.
                    for (var step = 3; step > 0; step--)
                        setup.Q("PreviousButton").SendEvent(new ClickEvent());
                    addDevice.Q("BackButton").SendEvent(new ClickEvent());
                    Assert.Equal(DisplayStyle.Flex, noLicense.Q("Container").style.display.value);
                    noLicense.Q("CloseButton").SendEvent(new ClickEvent());
                    Assert.Equal(DisplayStyle.None, noLicense.Q("Container").style.display.value);
                    Assert.True(login.gameObject.activeSelf);
                }
                finally
                {
                    licensing.ClearData();
                }
            });
        }

        // One of the no-licence popup's cards and its Continue: the popup of the card shows in its place.
        private static VisualElement Choose<T>(VisualElement noLicense, string card) where T : UnityEngine.Component
        {
            Assert.Equal(DisplayStyle.Flex, noLicense.Q("Container").style.display.value);
            noLicense.Q(card).SendEvent(new ClickEvent());
            AppScene.Frames(2);
            noLicense.Q("ContinueButton").SendEvent(new ClickEvent());
            Assert.Equal(DisplayStyle.None, noLicense.Q("Container").style.display.value);
            var popup = Popup<T>();
            Assert.Equal(DisplayStyle.Flex, popup.Q("Container").style.display.value);
            return popup;
        }

        // A popup's view, as the prefab loader put it on the popup canvas.
        private static VisualElement Popup<T>() where T : UnityEngine.Component =>
            UnityEngine.Object.FindObjectOfType<T>().GetComponent<UIDocument>().rootVisualElement;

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
        /// player selection; its add button opens the login page, where Login with the fields empty only marks them and, filled
        /// in then with a wrong password, signs in again: the cloud refuses it and the page shows its error. The login page's
        /// sign-up and two different passwords on the create-player page bring up the information popup, and no account is made.</summary>
        [Fact]
        public void A_refused_login_and_a_password_mismatch_on_the_create_player_page_are_reported()
        {
            var username = NewAccount();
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
                    var login = uiManager.GetElement<LoginCreatePlayerPage>().GetPageComponent<LoginCreatePlayerPageComponent>();
                    SessionWithShots.Field<Button>(login, "_loginButton").onClick.Invoke();
                    SessionWithShots.Field<TMP_InputField>(login, "_loginInput").text = username;
                    SessionWithShots.Field<TMP_InputField>(login, "_passwordInput").text = "not-" + Password;
                    SessionWithShots.Field<Button>(login, "_loginButton").onClick.Invoke();
                    CloudAppTests.FramesUntil(() => SessionWithShots.Field<TMP_Text>(login, "_errorMessageText").gameObject.activeSelf);
                    SessionWithShots.Field<Button>(login, "_signupButton").onClick.Invoke();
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
