using System;
using System.Linq;
using System.Threading.Tasks;
using SelmeDex.Models;
using Xunit;

namespace SelmeDex.Tests
{
    using Player = FsxLivePlayer<FsxMobileSession, FsxMobileShot>;

    /// <summary>
    /// Query methods over sessions, players and shot groups, checked across two players in one
    /// database.
    /// </summary>
    public class SessionQueriesTests
    {
        [Fact]
        public async Task SessionsAreCountedPerPlayerAndListedForTheHistoryWithTheirShotGroups()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var ann = await dex.AddPlayer(new Player { playerName = "Ann", FSXLiveUsername = "ann@x" }, true);
            // Created holds tick text; the history rows read "1" and "2" back as the longs 1 and
            // 2.
            var range = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Range", Created = "1", ShotCount = 4 });
            var empty = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Empty", Created = "2" });
            var bob = await dex.AddPlayer(new Player { playerName = "Bob", FSXLiveUsername = "bob@x" }, true);
            await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Bob's" });
            await dex.UpdateStarredStatusAsync(range.Id, true);
            // The app's shot group table: two groups in the first session.
            await dex.Database.ExecuteAsync("CREATE TABLE ShotGroup (Id integer primary key autoincrement, SessionForeignKey integer, TagsJson varchar, ClubName varchar)");
            // Two groups for one session: the history is expected to give one row per group, and
            // the second group's null TagsJson must not drop its row.
            await dex.Database.ExecuteAsync("INSERT INTO ShotGroup (SessionForeignKey, TagsJson, ClubName) VALUES (?, ?, ?), (?, ?, ?)",
                range.Id, "[]", "7i", range.Id, null, "Dr");

            // Bob's session is not counted for Ann because Bob became active before it was added.
            Assert.Equal(2, await dex.GetSessionsCountByPlayerId(ann.ID));
            // Sorted by PlayerId because the order of the counts is not what is checked.
            Assert.Equal(new[] { (ann.ID, 2), (bob.ID, 1) },
                (await dex.GetAllPlayersSessionCountAsync()).OrderBy(c => c.PlayerId).Select(c => (c.PlayerId, c.Count)));

            // The history list holds every player's sessions, so it is narrowed to Ann's.
            var rows = (await dex.GetSessionsForHistorySessionAsync()).Where(r => r.PlayerId == ann.ID).ToList();
            // Range appears once per shot group, and Empty, with no groups, still appears once
            // with a null club name.
            Assert.Equal(new[] { range.Id, range.Id, empty.Id }, rows.Select(r => r.Id));
            Assert.Equal(new[] { "7i", "Dr", null }, rows.Select(r => r.ClubName));
            Assert.Equal(new[] { true, true, false }, rows.Select(r => r.Starred));
            // ShotCount comes from the session itself: no shots were added, yet Range reports 4.
            Assert.Equal(new[] { 4, 4, 0 }, rows.Select(r => r.ShotCount));
            Assert.Equal(new[] { 1L, 1L, 2L }, rows.Select(r => r.Created));
            Assert.All(rows, r => Assert.Equal("Ann", r.PlayerName));
        }

        [Fact]
        public async Task PlayersAreFoundByIdOrUsernameWithTheirSessionsAndMissingOnesAreNull()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var ann = await dex.AddPlayer(new Player { playerName = "Ann", FSXLiveUsername = "ann@x" }, true);
            await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Range" });

            var byName = await dex.FetchPlayerByUsername("ann@x");
            Assert.Equal(ann.ID, byName.ID);
            Assert.Equal("Range", Assert.Single(byName.sessions).Name);
            Assert.Equal("Ann", (await dex.FetchPlayerById(ann.ID)).playerName);
            Assert.Null(await dex.FetchPlayerByUsername("nobody"));
            // Unknown usernames and IDs give null rather than an exception; ann.ID + 100 is taken
            // as an unused ID.
            Assert.Null(await dex.FetchPlayerById(ann.ID + 100));
        }

        [Fact]
        public async Task OnlySessionsMarkedForUploadAreReturnedWithTheirShots()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var later = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Later", NeedToUpload = true });
            // The shot makes sure the pending session comes back with its shots loaded, not just
            // its row.
            await dex.AddShotToSessionForActivePlayerAndSyncPool(later, new FsxMobileShot { ClubTypeID = "1" }, ShotTypes.NotFSXLive);
            await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Sent" });

            // The count and the list have to agree, and a session without NeedToUpload is left out
            // of both.
            Assert.Equal(1, await dex.GetSessionsNeedToUploadCount());
            var pending = Assert.Single(await dex.GetSessionsNeedToUpload());
            Assert.Equal("Later", pending.Name);
            Assert.Single(pending.Shots);
        }

        [Fact]
        public async Task DateTextInCreatedBecomesTicksAndTicksStay()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await dex.AddPlayer(new Player { playerName = "Ann" }, true);
            var date = new DateTime(2024, 5, 1, 10, 30, 0);
            // DateTime.ToString() writes in the current culture's format, which is what the
            // conversion has to read.
            var old = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Created = date.ToString() });
            var converted = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Created = "638500000000000000" });

            // Only one of the two rows is converted: text that is already ticks is left alone and
            // not counted.
            Assert.Equal(1, await dex.ConvertSessionCreateDateTimeToTicksAsync(nameof(FsxMobileSession)));

            var stored = await dex.localSessions.GetSessionByPrimaryKey(old.Id);
            Assert.Equal(date.Ticks.ToString(), stored.Created);
            Assert.Equal("638500000000000000", (await dex.localSessions.GetSessionByPrimaryKey(converted.Id)).Created);
        }
    }
}
