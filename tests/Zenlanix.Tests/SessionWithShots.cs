using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;

namespace Zenlanix.Tests
{
    /// <summary>
    /// For the session tests: a session started as a user starts one (the player's account signed in, then the main menu's
    /// Play button on performance analysis: the range's new session for the account's player, with its driver's group, in the
    /// active-session state, which lets shots in), the group of another club as the club selection menu adds it, shots fed as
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
            MainMenuPlay.SignIn(playerName);
            MainMenuPlay.Play("PERFORMANCE ANALYSIS");
            // Until the range has stored its driver's group (and made it the active one).
            MainMenuPlay.Until(() => facade.GetActiveSession()?.ShotGroups.Count == 1 && facade.GetActiveShotGroup()?.Id > 0);
            var driver = facade.GetActiveSession().ShotGroups.Single();
            if (driver.ClubName == clubName) return driver;
            var group = Select(facade, clubName);
            // The session drops the driver's group, left empty, once the other club's group is added.
            MainMenuPlay.Until(() => facade.GetActiveSession().ShotGroups.Count == 1);
            return group;
        }

        /// <summary>The selected club's group, added to the session and made active.</summary>
        public static ShotGroup Select(DataSystemFacade facade, string clubName)
        {
            var group = new ShotGroup { Name = clubName, ClubName = clubName, Tags = new List<Zenlanix.Tags.Tag>(), Club = new Club { ClubName = clubName, ClubType = (int)Club.ClubTypes.Irons } };
            Wait(facade.AddShotGroupToSession(group, facade.GetActiveSession()));
            AppScene.Frames(2);
            return group;
        }

        /// <summary>Ends the test's session as the dialog does: the session's end and the main menu announced, no session active, the menu state.</summary>
        public static void End(DataSystemFacade facade)
        {
            EventManager.Instance.Invoke<OnSessionEndedEvent>();
            EventManager.Instance.Invoke<OnShowMainMenuEvent>();
            facade.SetActiveSession(null, false);
            ServiceLocator.Instance.AppWorkflowManager.SetState<AppMenuState>();
        }

        public static void Wait(Task task) => AppScene.Wait(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));
    }
}
