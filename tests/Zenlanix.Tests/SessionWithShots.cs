using System.Threading.Tasks;
using DataSystem;
using SelmeDex.Models;
using Zenlanix.DataStructures.Club;

namespace Zenlanix.Tests
{
    /// <summary>
    /// For the session, report and export tests: a session left as the app stores it while shots come in, written through
    /// the app's data facade (the data manager that the shot path goes through is not made by the start yet): a new active
    /// player, a session, one shot group with its club, and shots with ball data.
    /// </summary>
    internal static class SessionWithShots
    {
        public static PerformanceSession Record(DataSystemFacade facade, string playerName, string clubName, params float[] ballSpeeds)
        {
            Wait(facade.CreatePlayer(playerName, setAsActive: true));
            var session = facade.GetTempSession();
            Wait(facade.AddSessionToDbAndCloud(session));
            session = facade.GetActiveSession();

            // The group as the facade's AddShotGroupToSession adds it, after that method's check of the workflow state (the
            // workflow manager is not made by the start yet).
            var group = new ShotGroup { Name = clubName, ClubName = clubName, Tags = new System.Collections.Generic.List<Zenlanix.Tags.Tag>(), Club = new Club { ClubName = clubName, ClubType = (int)Club.ClubTypes.Iron } };
            group.Session = session;
            session.ShotGroups.Add(group);
            Wait(facade.ClientController.InsertShotGroupIntoDB(group));
            Wait(facade.ClientController.UpdateElementAsync(session));

            // Each shot numbered in the session as the data manager numbers a launch, then added to the group.
            foreach (var speed in ballSpeeds)
            {
                var shot = new PerformanceShot { ShotNumber = ++session.ShotCount, ClubTypeID = "1", BallData = new BallData { BallSpeed_MS = speed, Elevation_DEG = 18f, BackSpin_RPM = 6500f, TotalSpin_RPM = 6500f } };
                Wait(facade.AddShotToShotGroup(shot, group, false));
            }
            return session;
        }

        /// <summary>Ends the test's session: no session is active any more.</summary>
        public static void End(DataSystemFacade facade) => facade.SetActiveSession(null);

        public static void Wait(Task task) => AppScene.Wait(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return 0; }));
    }
}
