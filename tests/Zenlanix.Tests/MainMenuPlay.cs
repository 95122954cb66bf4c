using System;
using DataSystem;
using SytaTra.Models.Account;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using Zenlanix.Networking;

namespace Zenlanix.Tests
{
    /// <summary>
    /// For the tests that start a feature as a user does: the user's cloud account signed in as the licensing page's login
    /// panel signs in (the app makes the account's player and makes it the active one, the player the range starts its
    /// sessions for), then the main menu's left arrow pressed until its centre card shows the feature, and its Play button.
    /// </summary>
    internal static class MainMenuPlay
    {
        private const string Password = "Secret-1";

        public static void SignIn(string username)
        {
            SessionWithShots.Wait(new SytaTra.Services.AccountService(new SytaTra.Clients.SelmeDex(Routing.GetEnvironment()))
                .RegisterAsync(new RegisterParams { Username = username, Email = Guid.NewGuid().ToString("N") + "@example.test", Password = Password, FirstName = "First", LastName = "Last" }));
            var container = UnityEngine.Object.FindObjectOfType<Zenject.SceneContext>().Container;
            var licensing = container.Resolve<LicensingController>();
            var facade = container.Resolve<DataSystemFacade>();
            // What the login panel calls once the account's token is granted.
            licensing.PlayerLicenseSetup(AppScene.Wait(licensing.GetAuthTokenAsync(username, Password)), username, Password, false);
            Until(() => facade.GetActivePlayer()?.FSXLiveUsername == username);
            // The token is not kept: the next sign-in asks for its own. The account's player stays the active one.
            licensing.ClearData();
        }

        /// <summary>Turns the carousel until its centre card's title is the feature's, then presses Play.</summary>
        public static void Play(string title)
        {
            var menu = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.MainMenuController>().GetComponent<UIDocument>().rootVisualElement;
            for (var turns = 0; turns < 5 && menu.Q<Label>("CenterTitle").text != title; turns++)
            {
                menu.Q("LeftButton").SendEvent(new ClickEvent());
                AppScene.Frames(30);
            }
            Assert.Equal(title, menu.Q<Label>("CenterTitle").text);
            menu.Q("PlayButton").SendEvent(new ClickEvent());
        }

        /// <summary>Runs frames until the condition holds (the app's storage works meanwhile).</summary>
        public static void Until(Func<bool> condition)
        {
            for (var frames = 0; frames < 600 && !condition(); frames++)
            {
                AppScene.Frames(1);
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(condition());
        }
    }
}
