using CloudApi;
using SytaTra.Clients;
using SytaTra.Exceptions;
using SytaTra.Models.Account;
using SytaTra.Models.Licensing;
using SytaTra.Models.Sessions;
using SytaTra.Models.Shots;
using SytaTra.Services;
using System;
using System.Threading.Tasks;
using Xunit;

namespace SytaTra.Tests
{
    /// <summary>
    /// 002's cloud services against the cloud web API stand-in, started in-process on 127.0.0.1
    /// with a free port; the client finds it through BACKEND_CLOUD_URL, as the program would.
    /// </summary>
    public sealed partial class CloudServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and its own
        /// accounts.
        /// </summary>
        private readonly CloudApiServer _server = new CloudApiServer();
        private readonly SelmeDex _selmeDex;

        public CloudServicesTests()
        {
            // The server is started before its URL is published.
            _server.Start();
            // BACKEND_CLOUD_URL is set before SelmeDex is built so that the client reaches this
            // server. The variable is process-wide.
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", _server.BaseUrl);
            _selmeDex = new SelmeDex(FSXLiveEnvironment.Production);
        }

        public void Dispose()
        {
            // The client is disposed first, then the variable is cleared, and the server stops
            // last.
            _selmeDex.Dispose();
            Environment.SetEnvironmentVariable("BACKEND_CLOUD_URL", null);
            _server.Dispose();
        }

        /// <summary>
        /// A username can be used once per test, since each test starts a fresh server.
        /// </summary>
        private async Task<Guid> RegisterAndLoginAsync(string username)
        {
            var accounts = new AccountService(_selmeDex);
            // The login below must use the same password as the registration.
            await accounts.RegisterAsync(new RegisterParams { Username = username, Email = username + "@example.test", Password = "secret", FirstName = "Test", CallerApplication = "Tests" });
            LoginResult login = await accounts.LoginAsync(new LoginParams { Login = username, Password = "secret", CallerApplication = "Tests" });
            return login.AuthorizationToken;
        }

        [Fact]
        public async Task RegisterThenLogin_GivesATokenThatSignsTheUserIn()
        {
            Guid token = await RegisterAndLoginAsync("ann");

            GetUserInfoResult info = await new AccountService(_selmeDex).GetUserInfoAsync(new GetUserInfoParams { AuthorizationToken = token });

            Assert.Equal("ann", info.Username);
            Assert.Equal("ann@example.test", info.Email);
        }

        [Fact]
        public async Task Login_UnknownUserAndWrongPassword_AreTheClientsExceptions()
        {
            await RegisterAndLoginAsync("bob");
            var accounts = new AccountService(_selmeDex);

            // An unknown user and a wrong password raise different exception types.
            await Assert.ThrowsAsync<UserNotFoundException>(() => accounts.LoginAsync(new LoginParams { Login = "nobody", Password = "secret" }));
            await Assert.ThrowsAsync<InvalidPasswordException>(() => accounts.LoginAsync(new LoginParams { Login = "bob", Password = "wrong" }));
        }

        [Fact]
        public async Task Session_KeepsTheShotsPostedToIt()
        {
            Guid token = await RegisterAndLoginAsync("cat");
            var sessions = new SessionService(_selmeDex);
            var shots = new ShotService(_selmeDex);

            StartSessionResult started = await sessions.StartSessionAsync(new StartSessionParams { AuthorizationToken = token, ApplicationGuid = Guid.NewGuid(), Name = "Range" });
            ShotBallResult first = await shots.BallDataAsync(new BallDataParams { AuthorizationToken = token, SessionID = started.SessionGuid, BallSpeed_MS = 61.5f });
            ShotBallResult second = await shots.BallDataAsync(new BallDataParams { AuthorizationToken = token, SessionID = started.SessionGuid, BallSpeed_MS = 58f });
            // Club data is attached to the first shot by its ShotId and adds no shot, so the count
            // stays 2.
            await shots.ClubDataAsync(new ClubDataParams { AuthorizationToken = token, SessionID = started.SessionGuid, ShotID = first.ShotId, ClubSpeed_MS = 42f });
            await sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = token, SessionID = started.SessionGuid });
            GetUserSessionsResult listed = await sessions.GetUserSessionsAsync(token);

            Assert.NotEqual(first.ShotId, second.ShotId);
            NetworkingSessionModel session = Assert.Single(listed.Sessions);
            Assert.Equal(started.SessionGuid.ToString(), session.Guid);
            Assert.Equal("Range", session.Name);
            // ShotsPlayedCount is text, so it is compared as "2".
            Assert.Equal("2", session.ShotsPlayedCount);
            Assert.NotNull(session.Ended);
        }

        [Fact]
        public async Task Session_UnknownEndedOrUnauthorised_AreTheClientsExceptions()
        {
            Guid token = await RegisterAndLoginAsync("dan");
            var sessions = new SessionService(_selmeDex);
            var shots = new ShotService(_selmeDex);
            StartSessionResult started = await sessions.StartSessionAsync(new StartSessionParams { AuthorizationToken = token, ApplicationGuid = Guid.NewGuid(), Name = "Range" });
            await sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = token, SessionID = started.SessionGuid });

            // An unknown session ID and an already ended session both raise SessionException; an
            // unknown token raises AuthorizationTokenException.
            await Assert.ThrowsAsync<SessionException>(() => shots.BallDataAsync(new BallDataParams { AuthorizationToken = token, SessionID = Guid.NewGuid() }));
            await Assert.ThrowsAsync<SessionException>(() => sessions.EndSessionAsync(new EndSessionParams { AuthorizationToken = token, SessionID = started.SessionGuid }));
            await Assert.ThrowsAsync<AuthorizationTokenException>(() => sessions.GetUserSessionsAsync(Guid.NewGuid()));
        }

        [Fact]
        public async Task LicenceActivation_IsRefused_AfterTheServerDecryptsTheLicence()
        {
            Guid token = await RegisterAndLoginAsync("eve");
            // Activation needs the crypto service; the refusal comes back only after the server
            // has read the licence.
            var licensing = new LicensingService(_selmeDex, new CryptoService(new SecureService(_selmeDex)));

            LicenseException refused = await Assert.ThrowsAsync<LicenseException>(() =>
                licensing.ActivateLicense(new ClientLicense { LicenseKey = "KEY-0042", SoftwareType = "Pro", SoftwareVersion = "1.0" }, token));

            Assert.Equal("LicenseNotFound", refused.ActivationExceptionResult.Message);
            // The description naming the key shows the server decrypted it.
            Assert.Contains("KEY-0042", refused.ActivationExceptionResult.Description);
        }

        [Fact]
        public async Task KeyExchange_GivesTheKeyTheServerEncryptsItsAnswerWith()
        {
            Guid token = await RegisterAndLoginAsync("fay");
            var courses = new CourseService(_selmeDex, new CryptoService(new SecureService(_selmeDex)));

            var licences = await courses.GetCourseLicenses(new CourseLicensesParams { AuthorizationToken = token, TrackingId = "tracking" });

            // An OK status with an empty but non-null list shows the encrypted answer was read
            // with the exchanged key.
            Assert.Equal("OK", licences.StatusCode);
            Assert.NotNull(licences.Data);
            Assert.Empty(licences.Data);
        }
    }
}
