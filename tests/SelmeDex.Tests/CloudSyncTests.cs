using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using CloudApi;
using SelmeDex.Models;
using Xunit;

namespace SelmeDex.Tests
{
    using Player = FsxLivePlayer<FsxMobileSession, FsxMobileShot>;

    /// <summary>
    /// Runs against the cloud stand-in on 127.0.0.1, which SelmeDex reaches through BACKEND_CLOUD_URL.
    /// The variable is process-wide, so these tests stay in one class and run one after another.
    /// </summary>
    public sealed class CloudSyncTests : IDisposable
    {
        readonly CloudApiServer server = new CloudApiServer();
        readonly HttpClient http = new HttpClient();

        public CloudSyncTests()
        {
            server.Start();
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", server.BaseUrl);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", null);
            http.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// Registers a cloud account, logs in through PlayersApi and stores the online player.
        /// </summary>
        async Task<Player> SignIn(SelmeDex<FsxMobileSession, FsxMobileShot> dex, string name)
        {
            var body = JsonSerializer.Serialize(new { Username = name, Email = name + "@example.com", Password = "pw" });
            (await http.PostAsync(server.BaseUrl + "api/account/register", new StringContent(body, Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            var login = await dex.playersApi.Login(name, "pw", dex.callerApplication, dex.connectionChannel, dex.softwareVersion);
            return await dex.AddPlayer(new Player { playerName = name, IsOnlineAccount = true, authToken = login.AuthToken, FSXLiveUsername = login.Username }, true);
        }

        static FsxMobileShot Shot(float ballSpeed)
        {
            return new FsxMobileShot
            {
                ClubTypeID = "1",
                BallData = new BallData { BallSpeed_MS = ballSpeed },
                ClubData = new ClubData { ClubSpeed_MS = 38f },
            };
        }

        /// <summary>
        /// The session as the server holds it, read raw so that fields beyond 004's models show.
        /// </summary>
        async Task<JsonElement> ServerSession(Player player, string guid)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, server.BaseUrl + "api/session?sessionGuid=" + guid);
            request.Headers.TryAddWithoutValidation("Authorization", "FS-Authorization-Token " + player.authToken);
            var response = await http.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        [Fact]
        public async Task QueuedSessionAndShotsAreSentOnSyncAndTheServerIdsWrittenBack()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "ann");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Range" });
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f), ShotTypes.DEFAULT, withClub: true);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(62f));
            // start, two balls and one club
            Assert.Equal(4, dex.SyncService.QueueCount);

            // The queue is kept in the database and sent after the next start.
            var next = await db.Reopen(dex);
            await next.SyncService.SyncAsync();

            Assert.Equal(0, next.SyncService.QueueCount);
            var stored = (await db.Reopen(next)).activeDataManager.ActivePlayer.sessions.Single();
            Assert.NotNull(stored.SessionGUID);
            var remote = await ServerSession(player, stored.SessionGUID);
            Assert.Equal("Range", remote.GetProperty("Name").GetString());
            var remoteShots = remote.GetProperty("Shots").EnumerateArray().ToList();
            Assert.Equal(stored.Shots.Select(s => s.ShotGuid), remoteShots.Select(s => s.GetProperty("ShotID").GetInt32().ToString()));
            Assert.Equal(new[] { 60f, 62f }, remoteShots.Select(s => s.GetProperty("ShotData").GetProperty("BallSpeed_MS").GetSingle()));
            Assert.Equal(38f, remoteShots[0].GetProperty("ClubData").GetProperty("ClubSpeed_MS").GetSingle());
            Assert.False(remoteShots[1].TryGetProperty("ClubData", out _));
        }

        [Fact]
        public async Task ClubDataForAShotQueuedBeforeARestartIsSentAfterIt()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "hal");
            await dex.AddShotToSessionForActivePlayerAndSyncPool(await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession()), Shot(60f));

            var next = await db.Reopen(dex);
            await next.AddClubDataToLastShotSyncPool(new ClubData { ClubSpeed_MS = 40f }, next.activeDataManager.ActivePlayer.sessions.Single());
            await next.SyncService.SyncAsync();

            Assert.Equal(0, next.SyncService.QueueCount);
            var stored = (await db.Reopen(next)).activeDataManager.ActivePlayer.sessions.Single();
            var remote = (await ServerSession(player, stored.SessionGUID)).GetProperty("Shots").EnumerateArray().Single();
            Assert.Equal(40f, remote.GetProperty("ClubData").GetProperty("ClubSpeed_MS").GetSingle());
        }

        [Fact]
        public async Task NotFSXLiveShotOfAnOnlinePlayerIsStoredButNotQueued()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await SignIn(dex, "cy");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Range" });

            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f), ShotTypes.NotFSXLive);

            // only the session's start
            Assert.Equal(1, dex.SyncService.QueueCount);
            Assert.Single((await db.Reopen(dex)).activeDataManager.ActivePlayer.sessions[0].Shots);
        }

        [Fact]
        public async Task SkillsChallengeShotIsSentThroughTheSkillsChallengeApi()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "bo");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession { Name = "Skills" });
            var shot = Shot(55f);
            shot.SkillsChallengeData = new SkillsChallengeData { StationID = 3, ShotScore = 80, ShotNumber = 1, SessionTotalShots = 5 };

            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, shot, ShotTypes.SKILLSCHALLENGE);
            await dex.SyncService.SyncAsync();

            var remote = (await ServerSession(player, session.SessionGUID)).GetProperty("Shots").EnumerateArray().Single();
            Assert.Equal(shot.ShotGuid, remote.GetProperty("ShotID").GetInt32().ToString());
            Assert.Equal(3, remote.GetProperty("ShotData").GetProperty("StationID").GetInt32());
            Assert.Equal(80, remote.GetProperty("ShotData").GetProperty("ShotScore").GetInt32());
        }
    

        [Fact]
        public async Task StartRefusedForAnUnknownTokenStaysQueuedAsksForSignInAndGoesOnceSignedIn()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "cy");
            var goodToken = player.authToken;
            player.authToken = Guid.NewGuid().ToString();
            await dex.UpdatePlayer(player);
            var signedIn = new System.Collections.Generic.List<bool>();
            dex.NotificationCenter.AddZenlanixStatusListener(player.ID, signedIn.Add);
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f));

            await dex.SyncService.SyncAsync();

            Assert.Equal(new[] { false }, signedIn);
            Assert.Equal(2, dex.SyncService.QueueCount);
            Assert.Null(session.SessionGUID);

            player.authToken = goodToken;
            await dex.UpdatePlayer(player);
            await dex.SyncService.SyncAsync();

            Assert.Equal(0, dex.SyncService.QueueCount);
            Assert.Single((await ServerSession(player, session.SessionGUID)).GetProperty("Shots").EnumerateArray());
        }

        [Fact]
        public async Task DeletingASentShotDeletesItOnTheServerAtTheNextSync()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "di");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            var kept = Shot(60f);
            var gone = Shot(61f);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, kept);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, gone);
            await dex.SyncService.SyncAsync();
            dex.activeDataManager.ActiveShot = gone;

            await dex.DeleteShotFromActivePlayerSyncPool(gone);
            await dex.SyncService.SyncAsync();

            Assert.Equal(0, dex.SyncService.QueueCount);
            var remote = (await ServerSession(player, session.SessionGUID)).GetProperty("Shots").EnumerateArray().Single();
            Assert.Equal(kept.ShotGuid, remote.GetProperty("ShotID").GetInt32().ToString());
        }

        [Fact]
        public async Task DeletingASentShotTellsTheShotsObserversWhenTheServerDeletedIt()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            await SignIn(dex, "hal");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            var shot = Shot(60f);
            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, shot);
            await dex.SyncService.SyncAsync();
            var deleted = false;
            dex.SyncService.shotSyncObservers[shot.Id].Add(new SelmeDex.Sync.SyncObserver { Id = shot.Id, Deleted = () => deleted = true });
            dex.activeDataManager.ActiveShot = shot;

            await dex.DeleteShotFromActivePlayerSyncPool(shot);
            await dex.SyncService.SyncAsync();

            Assert.True(deleted);
        }

        [Fact]
        public async Task ShotForASessionTheServerNoLongerHasIsDroppedNotRetried()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "ed");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            await dex.SyncService.SyncAsync();
            await dex.sessionsApi.DeleteSession(player.ID, session.SessionGUID, player.authToken, System.Threading.CancellationToken.None);

            await dex.AddShotToSessionForActivePlayerAndSyncPool(session, Shot(60f));
            await dex.SyncService.SyncAsync();

            Assert.Equal(0, dex.SyncService.QueueCount);
        }

        [Fact]
        public async Task RenamingAndDeletingASessionReachTheServerDirectly()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "fay");
            var session = await dex.AddSessionToActivePlayerAndCloud(new FsxMobileSession { Name = "Old" });
            Assert.NotNull(session.SessionGUID);

            session.Name = "New";
            await dex.UpdateSessionWithCloud(session);
            Assert.Equal("New", (await dex.sessionsApi.GetSessionByGuid(player.ID, player.authToken, session.SessionGUID)).Name);

            await dex.DeleteSessionFromActivePlayerAndCloud(session);
            var sessions = await dex.FetchSessionsOfActivePlayer();
            Assert.Empty(sessions);
            Assert.Equal(0, dex.SyncService.QueueCount);
        }

        [Fact]
        public async Task SessionDeletedWhileTheCloudIsDownIsDeletedThereAtTheNextSync()
        {
            using var db = new TempDatabase();
            var dex = db.Open();
            var player = await SignIn(dex, "gus");
            var session = await dex.AddSessionToActivePlayerAndSyncPool(new FsxMobileSession());
            await dex.SyncService.SyncAsync();

            // nothing listens on the port of a stopped listener: the cloud is down
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/");
            listener.Stop();
            var offline = await db.Reopen(dex);
            await offline.DeleteSessionFromActivePlayerAndCloud(offline.activeDataManager.ActivePlayer.sessions[0]);
            await offline.SyncService.SyncAsync();
            Assert.Equal(1, offline.SyncService.QueueCount);

            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", server.BaseUrl);
            var online = await db.Reopen(offline);
            await online.SyncService.SyncAsync();

            Assert.Equal(0, online.SyncService.QueueCount);
            await Assert.ThrowsAsync<HttpRequestException>(() => ServerSession(player, session.SessionGUID));
        }
    }
}
