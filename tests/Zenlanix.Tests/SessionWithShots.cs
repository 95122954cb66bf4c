using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;

namespace Zenlanix.Tests
{
    /// <summary>
    /// For the session tests: a session started as the main menu's range button starts one (PlayerSelectionController's new
    /// session: a new active player, the session, its first group, and the active-session state, which lets shots in), the
    /// group of a club as the club selection menu adds it, shots fed as the development toolbar feeds them (the data manager
    /// numbers them and adds them to the active group), and the session ended as the end-session dialog ends it.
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

        public static ShotGroup Start(DataSystemFacade facade, string playerName, string clubName)
        {
            Wait(facade.CreatePlayer(playerName, setAsActive: true));
            Wait(facade.AddSessionToDbAndCloud(facade.GetTempSession(), true));
            ServiceLocator.Instance.AppWorkflowManager.SetState<ActiveSessionState>();
            return Select(facade, clubName);
        }

        /// <summary>The selected club's group, added to the session and made active.</summary>
        public static ShotGroup Select(DataSystemFacade facade, string clubName)
        {
            var group = new ShotGroup { Name = clubName, ClubName = clubName, Tags = new List<Zenlanix.Tags.Tag>(), Club = new Club { ClubName = clubName, ClubType = (int)Club.ClubTypes.Irons } };
            Wait(facade.AddShotGroupToSession(group, facade.GetActiveSession()));
            AppScene.Frames(2);
            return group;
        }

        /// <summary>Ends the test's session as the user does: the header's back-to-main-menu button opens the end-session dialog, whose confirm ends it.</summary>
        public static void End()
        {
            var pages = Zenlanix.UiManagment.Service.PagesController.Instance;
            var header = pages.GetElement<Zenlanix.UiManagment.Pages.UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
            Field<UnityEngine.GameObject>(header, "_backToMainButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            var dialog = pages.GetElement<Zenlanix.UiManagment.Pages.EndSessionDialog>().GetPageComponent<Zenlanix.UiManagment.PageComponents.EndSessionDialogPageComponent>();
            Field<UnityEngine.UI.Button>(dialog, "_confirmButton").onClick.Invoke();
            AppScene.Frames(2);
        }

        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        public static void Wait(Task task) => AppScene.Wait(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));
    }
}
