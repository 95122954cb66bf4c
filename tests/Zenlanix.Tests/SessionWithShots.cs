using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using UnityEngine.UIElements;

namespace Zenlanix.Tests
{
    /// <summary>
    /// For the session tests: a session started as a user starts one (the player's account signed in, then the main menu's
    /// Play button on performance analysis: the range's new session for the account's player, with its driver's group, in the
    /// active-session state, which lets shots in), the group of another club chosen in the clubs-and-tags menu, shots fed as
    /// the development toolbar feeds them (the data manager numbers them and adds them to the active group), and the session
    /// ended as the end-session dialog ends it.
    /// </summary>
    internal static class SessionWithShots
    {
        public static PerformanceSession Record(DataSystemFacade facade, string playerName, string clubName, params float[] ballSpeedsMph)
        {
            Start(facade, playerName, clubName);
            Feed(facade, ballSpeedsMph.Select(speed => ToolbarShots.Launch(speed, 18f, 6500f)).ToArray());
            return facade.GetActiveSession();
        }

        /// <summary>Feeds the shots and waits until the data manager has stored each in its group (then it is the active shot).</summary>
        public static void Feed(DataSystemFacade facade, params PRIBEVIO.BallLaunch[] launches)
        {
            var stored = 0;
            void Stored(object sender, PerformanceShot shot) => stored++;
            facade.OnShotCreated += Stored;
            try
            {
                ToolbarShots.Feed(launches);
                for (var frames = 0; frames < 600 && stored < launches.Length; frames++)
                {
                    AppScene.Frames(1);
                    System.Threading.Thread.Sleep(1);
                }
            }
            finally
            {
                facade.OnShotCreated -= Stored;
            }
        }

        /// <summary>The player's account signed in, then Play on performance analysis: the range's session, with its driver's
        /// group; another club's group selected in its place.</summary>
        public static ShotGroup Start(DataSystemFacade facade, string playerName, string clubName)
        {
            // The account signed in as the licensing page's login panel signs in (the token it hands on is not read): the app
            // makes the account's player and makes it the active one, the player the range starts its session for.
            CloudAppTests.Register(playerName, Password);
            UnityEngine.Object.FindObjectOfType<Zenject.SceneContext>().Container.Resolve<LicensingController>().PlayerLicenseSetup(System.Guid.Empty, playerName, Password, false);
            CloudAppTests.FramesUntil(() => facade.GetActivePlayer()?.FSXLiveUsername == playerName);
            MainMenuButtons.Play("PERFORMANCE ANALYSIS");
            // Until the range has stored its driver's group (and made it the active one).
            CloudAppTests.FramesUntil(() => facade.GetActiveSession()?.ShotGroups.Count == 1 && Active(facade) != null);
            var driver = facade.GetActiveSession().ShotGroups.Single();
            if (driver.ClubName == clubName) return driver;
            var group = Select(facade, clubName);
            // The session drops the driver's group, left empty, once the other club's group is added.
            CloudAppTests.FramesUntil(() => facade.GetActiveSession().ShotGroups.Count == 1);
            return group;
        }

        private const string Password = "Secret-1";

        /// <summary>The club chosen as the user chooses one: the left menu's club button opens the clubs-and-tags menu, whose
        /// picker toggle of the club, then Apply, make its group, the active one.</summary>
        public static ShotGroup Select(DataSystemFacade facade, string clubName)
        {
            PressLeftMenu("ClubButtonContainer");
            Click(UnityEngine.Object.FindObjectsOfType<ClubItemComponent>().Single(item => item.Club.ClubName == clubName).GetToggle);
            Field<UnityEngine.UI.Button>(UnityEngine.Object.FindObjectOfType<ClubsAndTagsSelectionMenuController>(), "_applyButton").onClick.Invoke();
            CloudAppTests.FramesUntil(() => Active(facade)?.ClubName == clubName);
            return facade.GetActiveShotGroup();
        }

        /// <summary>The data system's active group once it is stored and the session data that the app's menus and its data manager
        /// read has taken it too (it hands it on a frame later; a menu opened before reads the last session's group).</summary>
        private static ShotGroup Active(DataSystemFacade facade) =>
            facade.GetActiveShotGroup() is { Id: > 0 } group && UnityEngine.Object.FindObjectOfType<Zenject.SceneContext>().Container
                .Resolve<Zenlanix.Repositories.IGenericSessionDataSource>().GetActiveShotGroup() == group ? group : null;

        /// <summary>Presses the left menu's button of the name (its club or ball button opens the clubs-and-tags menu, its average
        /// button the averages panel).</summary>
        public static void PressLeftMenu(string button)
        {
            UnityEngine.Object.FindObjectOfType<Zenlanix.Tools.Components.LeftMenu.LeftMenuController>().GetComponent<UIDocument>()
                .rootVisualElement.Q(button).SendEvent(new ClickEvent());
            AppScene.Frames(2);
        }

        /// <summary>A click on a uGUI control that takes pointer clicks (a toggle, a right menu button).</summary>
        public static void Click(UnityEngine.Component control) =>
            ((UnityEngine.EventSystems.IPointerClickHandler)control).OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));

        /// <summary>Ends the test's session as the user does: the header's back-to-main-menu button opens the end-session dialog, whose confirm ends it
        /// (for an online account's player, with the upload it offers declined).</summary>
        public static void End()
        {
            var pages = Zenlanix.UiManagment.Service.PagesController.Instance;
            var header = pages.GetElement<Zenlanix.UiManagment.Pages.UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            Field<UnityEngine.GameObject>(header, "_backToMainButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            var dialog = pages.GetElement<Zenlanix.UiManagment.Pages.EndSessionDialog>().GetPageComponent<Zenlanix.UiManagment.PageComponents.EndSessionDialogPageComponent>();
            Field<UnityEngine.UI.Button>(dialog, "_confirmButton").onClick.Invoke();
            // An online account's player is offered the session's upload first: declined.
            if (pages.GetElement<Zenlanix.UiManagment.Pages.SendSessionToFSXLive>() is { } upload)
                Field<UnityEngine.UI.Button>(upload.GetPageComponent<Zenlanix.UiManagment.PageComponents.SendSessionToFSXLivePageComponent>(), "_noButton").onClick.Invoke();
            AppScene.Frames(2);
        }

        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        public static void Wait(Task task) => AppScene.Wait(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));
    }
}
