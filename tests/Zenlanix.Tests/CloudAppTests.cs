/*
 * Drives the app's cloud paths, with each test's app-side steps run inside _app.Main and its tasks
 * waited on through AppScene.Wait. Register makes and signs in an account by calling the account
 * service directly. FramesUntil pumps frames while the app's network replies come back through the
 * frame loop. One test stores an online player with an encrypted password and a session marked for
 * upload, starts the stored-session send, and polls the service until that session shows as ended.
 * Another checks that a player signed in through licensing setup gets a password that decrypts
 * back to the one typed.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SytaTra.Models.Account;
using SytaTra.Services;
using Xunit;
using Zenlanix.Data.Encryption;

namespace Zenlanix.Tests
{
    /// <summary>
    /// The app's own cloud calls, in the scene the host opens: its cloud stand-in is the address BACKEND_CLOUD_URL
    /// names, and the encryption key comes from the shipped cfg.dat.
    /// </summary>
    [Collection(App.Name)]
    public class CloudAppTests
    {
        private readonly AppScene _app;

        public CloudAppTests(AppScene app) { _app = app; }

        /// <summary>An account on the cloud stand-in, as the player's web sign-up would make it; gives its token.</summary>
        internal static Guid Register(string username, string password)
        {
            // The async calls are blocked on with GetAwaiter().GetResult(), so Register can run on
            // the test thread before _app.Main; the client is disposed when the method returns.
            using var selmeDex = new SytaTra.Clients.SelmeDex(SytaTra.FSXLiveEnvironment.Production);
            var accounts = new AccountService(selmeDex);
            accounts.RegisterAsync(new RegisterParams { Username = username, Email = username + "@example.test", Password = password }).GetAwaiter().GetResult();
            return accounts.LoginAsync(new LoginParams { Login = username, Password = password }).GetAwaiter().GetResult().AuthorizationToken;
        }

        /// <summary>Runs frames until the condition holds (the app's network callbacks come back through the frame loop).</summary>
        internal static void FramesUntil(Func<bool> condition, int maxFrames = 3000)
        {
            // The condition is checked before each frame, so one that already holds runs no
            // frames; at most maxFrames frames run (3000 by default), each followed by a 1 ms
            // sleep.
            for (var i = 0; i < maxFrames && !condition(); i++)
            {
                AppScene.Frames(1);
                System.Threading.Thread.Sleep(1);
            }
            // The condition is evaluated once more here, so one never met fails the test instead
            // of returning quietly.
            Assert.True(condition());
        }

        [Fact]
        public void The_connection_check_passes_and_a_stored_session_is_uploaded_to_the_cloud()
        {
            Guid token = Register("stored-upload", "upload-secret");
            var facade = _app.Scene.Context.Container.Resolve<DataSystem.DataSystemFacade>();
            _app.Main(() =>
            {
                // ContinueWith(t => t.Exception) yields the task's exception or null, so
                // Assert.Null shows any fault instead of letting it throw out of Wait.
                Assert.Null(AppScene.Wait(ServiceLocator.Instance.NetworkManager.CheckInternetConnectionAsync().ContinueWith(t => t.Exception)));

                // An online player whose password the app stored, with a session kept for a later upload.
                Assert.Null(AppScene.Wait(facade.CreatePlayer("stored-upload").ContinueWith(t => t.Exception)));
                var player = AppScene.Wait(facade.FetchPlayerByUsernameAsync("stored-upload"));
                var encryption = new EncryptionController();
                player.IsOnlineAccount = true;
                // The password is stored as encrypted ASCII bytes under the key from
                // GetKey(false); the sign-in test decrypts it the same way.
                player.Password = encryption.EncryptBytes(Encoding.ASCII.GetBytes("upload-secret"), Encoding.ASCII.GetBytes(encryption.GetKey(false)));
                Assert.Null(AppScene.Wait(facade.UpdatePlayer(player).ContinueWith(t => t.Exception)));
                facade.SetActivePlayer(player);
                var session = facade.GetTempSession();
                session.NeedToUpload = true;
                Assert.Null(AppScene.Wait(facade.AddSessionToDbAndCloud(session, false).ContinueWith(t => t.Exception)));
                // Single fails if this player has no pending session, or more than one.
                var stored = AppScene.Wait(facade.GetSessionsNeedToUpload()).Single(s => s.PlayerID == player.ID.ToString());

                // Not awaited: its progress shows only through the frames FramesUntil pumps.
                ServiceLocator.Instance.NetworkManager.SendStoredSessionDataAsync();
                using var selmeDex = new SytaTra.Clients.SelmeDex(SytaTra.FSXLiveEnvironment.Production);
                var sessions = new SessionService(selmeDex);
                // Each poll makes a blocking service call and passes once a session with the
                // stored name has Ended set.
                FramesUntil(() => sessions.GetUserSessionsAsync(token).GetAwaiter().GetResult().Sessions.Any(s => s.Name == stored.Name && s.Ended != null));
            });
        }

        [Fact]
        public void A_recorded_shots_upload_record_carries_the_ball_type_of_its_group()
        {
            var facade = _app.Scene.Context.Container.Resolve<DataSystem.DataSystemFacade>();
            _app.Main(() =>
            {
                var shot = SessionWithShots.Record(facade, "Upload ball player", "Dr", 150f).ShotGroups.Single().Shots.Single();
                try
                {
                    // A non-zero ball type keeps the next equality from passing on two default
                    // zeros.
                    Assert.NotEqual(0, shot.ShotGroup.BallType);
                    Assert.Equal(shot.ShotGroup.BallType, new Zenlanix.Networking.Data.PlayShotModel(shot, "session").BallTypeID);
                }
                finally
                {
                    // Ends the recorded session even when an assertion throws.
                    SessionWithShots.End();
                }
            });
        }

        [Fact]
        public void A_signed_in_player_is_created_with_the_password_stored()
        {
            Register("signed-in", "player-secret");
            var facade = _app.Scene.Context.Container.Resolve<DataSystem.DataSystemFacade>();
            var licensing = _app.Scene.Context.Container.Resolve<LicensingController>();
            _app.Main(() =>
            {
                licensing.PlayerLicenseSetup(Guid.Empty, "signed-in", "player-secret", false);

                // The ?. counts a player not yet created as not done, since the player and its
                // password are stored asynchronously.
                FramesUntil(() => AppScene.Wait(facade.FetchPlayerByUsernameAsync("signed-in"))?.Password != null);
                var player = AppScene.Wait(facade.FetchPlayerByUsernameAsync("signed-in"));
                var encryption = new EncryptionController();
                Assert.True(player.IsOnlineAccount);
                Assert.Equal("player-secret", Encoding.ASCII.GetString(encryption.DecryptBytes(player.Password, Encoding.ASCII.GetBytes(encryption.GetKey(false)))));
            });
        }
    }
}
