using System;
using System.Linq;
using System.Threading.Tasks;
using SelmeDex.Models;
using Xunit;

namespace SelmeDex.Tests
{
    using Player = FsxLivePlayer<FsxMobileSession, FsxMobileShot>;

    /// <summary>
    /// Sessions and shots written through the active player and read back from the database.
    /// </summary>
    public class SessionStorageTests
    {
        /// <summary>
        /// ClubTypeID is set because a shot without it is refused.
        /// </summary>
        static FsxMobileShot Shot(float ballSpeed)
        {
            return new FsxMobileShot
            {
                ClubTypeID = "1",
                ClubName = "7i",
                Created = new DateTime(2024, 5, 1, 10, 0, 0),
                BallData = new BallData { BallSpeed_MS = ballSpeed, FlightCarryDistance_M = 150.5f },
                ClubData = new ClubData { ClubSpeed_MS = 38f, ShotDate = "2024-05-01" },
                PuttBallData = new PuttBallData { Stimp_M = 3.2f },
            };
        }

        [Fact]
        public async Task SessionsAndShotsWithTheirDataAreReadBackAfterReopening()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Range" });
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f));
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(62f));
            var second = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Evening" });

            var next = await db.Reopen(dex);

            var stored = next.activeDataManager.ActivePlayer.sessions;
            Assert.Equal(new[] { "Range", "Evening" }, stored.Select(s => s.Name));
            // SessionId is expected to run 1, 2 in the order added, apart from the database Id.
            Assert.Equal(new[] { 1, 2 }, stored.Select(s => s.SessionId));
            var shots = stored[0].Shots;
            // Shots come back in the order they were added.
            Assert.Equal(new[] { 60f, 62f }, shots.Select(s => s.BallData.BallSpeed_MS));
            Assert.Equal(150.5f, shots[0].BallData.FlightCarryDistance_M);
            Assert.Equal(38f, shots[0].ClubData.ClubSpeed_MS);
            Assert.Equal(3.2f, shots[1].PuttBallData.Stimp_M);
            // Each loaded shot points to the same session object it was loaded into, not to a
            // copy.
            Assert.Same(stored[0], shots[0].session);
            Assert.Empty(stored[1].Shots);
            // A session read back with its shots counts as offline in offlineSessionStore.
            Assert.True(next.offlineSessionStore.IsOffline(stored[0]));
            // The active session is the player's last one.
            Assert.Equal(second.Id, next.activeDataManager.ActiveSession.Id);
        }

        [Fact]
        public async Task ShotWithoutClubTypeIsRefusedAndNotStored()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            var shot = Shot(60f);
            shot.ClubTypeID = null;

            // xUnit's ThrowsAsync<T> requires exactly that type, so the refusal must throw
            // System.Exception itself, not a subclass.
            await Assert.ThrowsAsync<Exception>(() => dex.AddShotToSessionForActivePlayerAndSyncPool(session, shot));

            // The refused shot must leave no row behind, while the session itself stays.
            Assert.Empty((await db.Reopen(dex)).activeDataManager.ActivePlayer.sessions[0].Shots);
        }

        [Fact]
        public async Task DeletingAShotOrASessionRemovesItAndTheSessionsShotsFromTheDatabase()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var first = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "A" });
            await dex.AddShotToSessionForActivePlayerAndSyncPool(first, Shot(50f));
            var kept = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "B" });
            var a = Shot(60f);
            var b = Shot(61f);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(kept, a);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(kept, b);
            // b is made the active shot so that deleting it shows where the selection moves.
            dex.activeDataManager.ActiveShot = b;

            await dex.DeleteShotFromActivePlayerSyncPool(b);
            await dex.DeleteSessionFromActivePlayerAndCloud(first);

            // Deleting the active shot moves the selection to the one left in its session.
            Assert.Same(a, dex.activeDataManager.ActiveShot);
            Assert.False(dex.offlineSessionStore.IsOffline(first));
            var next = await db.Reopen(dex);
            var session = Assert.Single(next.activeDataManager.ActivePlayer.sessions);
            Assert.Equal("B", session.Name);
            Assert.Equal(new[] { 60f }, session.Shots.Select(s => s.BallData.BallSpeed_MS));
            // The count covers the whole table, so the shot of the deleted session A has to be
            // gone too.
            Assert.Equal(1, await next.Database.Table<FsxMobileShot>().CountAsync());
        }

        [Fact]
        public async Task RemovingAPlayerRemovesItsSessionsAndShots()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            // Keep has nothing stored, so zero counts show that Gone's sessions and shots went
            // with it.
            await dex.AddPlayer(new Player { playerName = "Keep" }, false);
            var gone = await dex.AddPlayer(new Player { playerName = "Gone" }, true);
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f));

            await dex.RemovePlayer(gone);

            Assert.Equal(0, await dex.Database.Table<FsxMobileSession>().CountAsync());
            Assert.Equal(0, await dex.Database.Table<FsxMobileShot>().CountAsync());
            Assert.False(dex.offlineSessionStore.IsOffline(session));
        }
    }
}
