/*
 * Keeps players, sessions and shots in a local SQLite database and mirrors changes to a remote
 * API, either directly or through a sync service that queues work for online accounts. The
 * constructor only picks the API environment; Initialize must run next, because it opens the
 * database, builds the table helpers, restores the active player and creates SyncService and the
 * API clients that the other methods use. activeDataManager is the shared state: most methods read
 * its ActivePlayer, ActiveSession or ActiveShot without a null check. Sync observers registered
 * per session and shot Id write server GUIDs back onto the in-memory objects once queued creates
 * complete.
 */
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using SelmeDex.Apis;
using SelmeDex.Apis.Zenlanix;
using SelmeDex.Apis.SkillsChallenge;
using SelmeDex.Models;
using SelmeDex.Sync;
using SQLite;
using SelmeDex.Notification;
using Sessions.sessions.AdditionalModel;

namespace SelmeDex
{
    /// <summary>
    /// Session and shot models are constrained to refer to each other's type, so one instance works
    /// over a single matched pair of model classes.
    /// </summary>
    public class SelmeDex<TSessionModel, TShotModel> : INotifyPropertyChanged
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Passed to SyncService as the source name for ball and club syncs.
        /// </summary>
        public string callerApplication;
        public string connectionChannel;
        public string softwareVersion;
        /// <summary>
        /// Used as AppModuleID for sessions of online accounts that arrive without one.
        /// </summary>
        public string defaultApplicationGUID;
        /// <summary>
        /// The local store helpers stay null until Initialize creates them over _database.
        /// </summary>
        public Sessions<TSessionModel, TShotModel> localSessions;
        public Shots<TSessionModel, TShotModel> localShots;

        /// <summary>
        /// Holds the active player, session and shot. Most methods here dereference ActivePlayer,
        /// so they need a player to be active.
        /// </summary>
        public ActiveDataTargetManager<TSessionModel, TShotModel> activeDataManager;

        /// <summary>
        /// Tracks which sessions are available offline; session add and delete paths add to or
        /// remove from it alongside the database.
        /// </summary>
        public OfflineSessionStore<TSessionModel, TShotModel> offlineSessionStore;

        public string appModuleId;

        /// <summary>
        /// These API clients are taken from _baseApi in Initialize and are null before it.
        /// </summary>
        public ISessionsWithAuthCenter<TSessionModel, TShotModel> sessionsApi;
        public ShotsApi<TSessionModel, TShotModel> shotsApi;
        public Players<TSessionModel, TShotModel> localPlayers;
        public PlayersApi<TSessionModel, TShotModel> playersApi;

        /// <summary>
        /// Null until Initialize opens the database.
        /// </summary>
        public SQLiteAsyncConn Database
        {
            get
            {
                return _database;
            }
        }

        /// <summary>
        /// Optional log sink; every call goes through ?. so leaving it null silences logging.
        /// </summary>
        public Action<string> loggerActionWrapper;
        /// <summary>
        /// Used by InitializeDatabase when Initialize gets no path.
        /// </summary>
        public readonly string DefaultDatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "zenlanixClient.db");

        /// <summary>
        /// Handed to SyncService so responses it receives reach the base API's error handler
        /// together with the player ID.
        /// </summary>
        private Action<int, IRestResponse> _notificationCenterPropogation;
        private ZenlanixApi<TSessionModel, TShotModel> _baseApi;
        private SQLiteAsyncConn _database;
        /// <summary>
        /// Compared with the first 15 bytes of a file to recognise the plain-text header of an
        /// unencrypted SQLite 3 database.
        /// </summary>
        private const string SQLite3NameBytesString = "SQLite format 3";

        /// <summary>
        /// Created at the end of Initialize; null before that.
        /// </summary>
        public SyncService<TSessionModel, TShotModel> SyncService { get; set; }
        /// <summary>
        /// Returns the authentication center of the API chosen in the constructor.
        /// </summary>
        public IAuthenticationCenter NotificationCenter
        {
            get
            {
                return _baseApi.authenticationCenter;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each read queries the database again, blocking on the task, and registers sync observers
        /// for every session and shot of every player. Reading it before Initialize fails for any
        /// player with shots, since shot observers go straight to SyncService.
        /// </summary>
        public List<FsxLivePlayer<TSessionModel, TShotModel>> players
        {
            get
            {
                var p = localPlayers.GetPlayers().Result;
                SetupObservers(p);
                return p;
            }
        }

        /// <summary>
        /// Same as players, but loads through GetPlayersNonRecursive.
        /// </summary>
        public List<FsxLivePlayer<TSessionModel, TShotModel>> playersQuick
        {
            get
            {
                var p = localPlayers.GetPlayersNonRecursive().Result;
                SetupObservers(p);
                return p;
            }
        }

        /// <summary>
        /// Delegates to the full constructor with a new, empty ActiveDataTargetManager.
        /// </summary>
        public SelmeDex(string callerApplication, string connectionChannel, string softwareVersion, string ApplicationGUID, ZenlanixApiType type)
            : this(callerApplication, connectionChannel, softwareVersion, ApplicationGUID, type, new ActiveDataTargetManager<TSessionModel, TShotModel>()) { }

        /// <summary>
        /// Only selects the API environment; no database or network work happens here. Any type
        /// other than PRODUCTION or TEST, DEV included, gets the Dev API.
        /// </summary>
        public SelmeDex(string callerApplication, string connectionChannel, string softwareVersion, string ApplicationGUID, ZenlanixApiType type, ActiveDataTargetManager<TSessionModel, TShotModel> adtm)
        {
            activeDataManager = adtm;
            this.callerApplication = callerApplication;
            this.connectionChannel = connectionChannel;
            this.softwareVersion = softwareVersion;
            this.defaultApplicationGUID = ApplicationGUID;
            switch (type)
            {
                case ZenlanixApiType.PRODUCTION:
                    _baseApi = ZenlanixApi<TSessionModel, TShotModel>.Production();
                    break;

                case ZenlanixApiType.TEST:
                    _baseApi = ZenlanixApi<TSessionModel, TShotModel>.Test();
                    break;

                case ZenlanixApiType.DEV:
                default:
                    _baseApi = ZenlanixApi<TSessionModel, TShotModel>.Dev();
                    break;
            }
        }

        public void UsedOnlyForAOTCodeGeneration(GetInfoResponse test)
        {
            //HELP WITH AOT not compiling Generics
            throw new InvalidOperationException("This method is used for AOT code generation only. Do not call it at runtime.");
        }

        /// <summary>
        /// Steps run in a fixed order: database, shot, session and player stores, the selection
        /// table, the offline store, the active player, then the API clients and SyncService.
        /// SyncService is built last, so the active player is chosen before any session observer
        /// can be registered. A second call reuses the open database but rebuilds the stores and
        /// SyncService.
        /// </summary>
        public void Initialize(bool generateUnencryptedDatabase, string path = null, bool addDefaultPlayer = false)
        {
            // path only matters on the first call; once a database is open it is kept.
            if (_database == null)
            {
                InitializeDatabase(generateUnencryptedDatabase, path);
            }

            localShots = new Shots<TSessionModel, TShotModel>(_database);
            // Each store is awaited synchronously because the queries further down read these
            // tables.
            localShots.Initialize().Wait();

            localSessions = new Sessions<TSessionModel, TShotModel>(_database);
            Task.Run(() => localSessions.InitializeAsync()).Wait();

            localPlayers = new Players<TSessionModel, TShotModel>(_database);
            Task.Run(() => localPlayers.Initialize()).Wait();

            // Created before the selection query below, which would otherwise fail on a new
            // database.
            _database.CreateTableAsync<CurrentPlayerSelection>(CreateFlags.None).Wait();

            offlineSessionStore = new OfflineSessionStore<TSessionModel, TShotModel>(_database);

            // SetActivePlayer always writes the row with ID 0, so this table holds at most that
            // one row, which carries the last chosen player. A player already active (a reopen)
            // is kept, with its session.
            var selections = _database.QueryAsync<CurrentPlayerSelection>("select * from CurrentPlayerSelection").Result;
            if (selections.Count > 0 && activeDataManager.ActivePlayer == null)
            {
                try
                {
                    // Loads the stored player with its children. Any exception is logged and
                    // ActivePlayer stays null, so the fallback below picks a player instead.
                    var activeplayer = _database.GetWithChildrenAsync<FsxLivePlayer<TSessionModel, TShotModel>>(selections[0].PlayerID, true).Result;
                    activeDataManager.ActivePlayer = activeplayer;
                }
                catch (Exception)
                {
                    Console.WriteLine("User had DB errors. Unable to set Active Player");
                }
            }

            var ci = new SQLite.SQLiteConnection.ColumnInfo();
            ci.Name = "";
            ci.notnull = 1;

            var people = localPlayers.GetPlayersNonRecursive().Result;

            // With no restored player, the first stored player becomes active; with no players at
            // all, a default "Player 1" is added only when addDefaultPlayer is true, otherwise
            // ActivePlayer stays null.
            if (activeDataManager.ActivePlayer == null)
            {
                if (people.Count > 0)
                {
                    SetActivePlayer(people[0]).Wait();
                }
                else if (addDefaultPlayer)
                {
                    AddDefaultPlayer(true).Wait();
                }
            }

            // The clients come from the environment chosen in the constructor.
            playersApi = _baseApi.PlayersApi();
            sessionsApi = _baseApi.SessionsApi();
            shotsApi = _baseApi.ShotsApi();

            // SyncService works over both remote APIs and the local stores, and keeps its own
            // queue in the same database. Creation blocks until it completes.
            SyncService = SyncService<TSessionModel, TShotModel>.Create(sessionsApi, shotsApi, localPlayers, _baseApi.SkillsChallengeApi(), localSessions, localShots, new SyncLocalStorage<TSessionModel, TShotModel>(_database)).Result;
            _notificationCenterPropogation = (int playerId, IRestResponse response) => _baseApi.errorHandler.OnResponse(playerId, response);
            SyncService.NotificationCenterPropogation = _notificationCenterPropogation;
        }

        /// <summary>
        /// Reads the whole file into memory and compares its first 15 bytes, decoded as UTF-8, with
        /// the SQLite header text. A missing file or one shorter than 15 bytes, such as an empty
        /// file, returns false, as does any file whose leading bytes differ, as an encrypted one's
        /// do.
        /// </summary>
        public bool IsAnExistingUnencryptedDatabase(string databasePath)
        {
            if (!File.Exists(databasePath))
            {
                return false;
            }

            byte[] databaseBytes = File.ReadAllBytes(databasePath);
            byte[] databaseNameBytes = new byte[15];

            if (databaseBytes.Length < databaseNameBytes.Length)
            {
                return false;
            }

            for (int i = 0; i < databaseNameBytes.Length; i++)
            {
                databaseNameBytes[i] = databaseBytes[i];
            }

            var databaseNameString = Encoding.UTF8.GetString(databaseNameBytes);

            if (databaseNameString == SQLite3NameBytesString)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves the session locally and, for online accounts, queues its creation instead of
        /// calling the server. With autoSessionId, SessionId is 1 for a player without sessions,
        /// otherwise one above the highest. For example, sessions numbered 1, 3 and 2 give 4. Needs
        /// an active player.
        /// </summary>
        public async Task<TSessionModel> AddSessionToActivePlayerAndSyncPool(TSessionModel session, bool addToOffline = true, bool autoSessionId = true)
        {
            loggerActionWrapper?.Invoke("AddSessionToActivePlayerAndSyncPool");
            session.PlayerForeignKey = activeDataManager.ActivePlayer.ID;

            var player = activeDataManager.ActivePlayer;
            if (autoSessionId)
            {
                var lastS = player.sessions.LastOrDefault();
                if (lastS == null)
                {
                    session.SessionId = 1;
                }
                else
                {
                    session.SessionId = GetNextSessionId(player);
                }
            }

            // Only online accounts get the default application GUID; offline sessions keep a null
            // AppModuleID.
            if (player.IsOnlineAccount && session.AppModuleID == null)
            {
                session.AppModuleID = this.defaultApplicationGUID;
            }

            await localSessions.CreateOrUpdateSession(session);

            // The observer is registered after the local save and is keyed by session.Id. Its
            // Created callback is what writes the server GUID onto this session once the queued
            // create reports it.
            if (player.IsOnlineAccount)
            {
                AddSyncObserverForSession(session);
                SyncService.AddCreateSession(session, player, "FSX Mobile Driving Range", null);
            }

            player.sessions.Add(session);
            // Registers observers again for every session and shot of the player, the new session
            // included.
            AddSyncObserversToPlayer(player);

            if (addToOffline)
            {
                await offlineSessionStore.AddSessionToOfflineAvailability(session);
            }

            return session;
        }

        /// <summary>
        /// For online accounts tries to start the session on the server at once and only queues it
        /// in SyncService when that call throws. Offline accounts just save locally. SessionId is
        /// numbered as in AddSessionToActivePlayerAndSyncPool, and the session is always added to
        /// the offline store.
        /// </summary>
        public async Task<TSessionModel> AddSessionToActivePlayerAndCloud(TSessionModel session)
        {
            loggerActionWrapper?.Invoke("AddSessionToActivePlayerAndCloud");

            var player = activeDataManager.ActivePlayer;

            var lastS = player.sessions.LastOrDefault();
            if (lastS == null)
            {
                session.SessionId = 1;
            }
            else
            {
                session.SessionId = GetNextSessionId(player);
            }

            var useSyncPool = false;

            if (player.IsOnlineAccount)
            {
                if (session.AppModuleID == null)
                {
                    session.AppModuleID = this.defaultApplicationGUID;
                }
                try
                {
                    // The GUID is set before the local save below, so a successful start is stored
                    // with its server GUID.
                    session.SessionGUID = await sessionsApi.StartSessionAsync(player.ID, session, player.authToken, "FSX Mobile Driving Range", CancellationToken.None);
                }
                catch (Exception e)
                {
                    useSyncPool = true;
                    Console.WriteLine(e);
                }
            }

            await localSessions.CreateOrUpdateSession(session);

            // The queue is used only when the direct call failed; a session the server accepted is
            // not queued again.
            if (player.IsOnlineAccount & useSyncPool)
            {
                AddSyncObserverForSession(session);
                SyncService.AddCreateSession(session, player, "FSX Mobile Driving Range", null);
            }

            player.sessions.Add(session);
            await offlineSessionStore.AddSessionToOfflineAvailability(session);
            return session;
        }

        /// <summary>
        /// Throws before changing anything when ClubTypeID is null. The shot takes session.Id as
        /// its foreign key, so the session must already be saved. The local insert happens for
        /// every account; a ball sync is queued only for online accounts and shot types other than
        /// NotFSXLive.
        /// </summary>
        public async Task AddShotToSessionForActivePlayerAndSyncPool(TSessionModel session, TShotModel shot, ShotTypes shotType = ShotTypes.DEFAULT, bool withClub = false)
        {
            if (shot.ClubTypeID == null)
            {
                throw new Exception("club type id cannot be null, should at least be '1'");
            }

            shot.SessionForeignKey = session.Id;
            shot.session = session; // for sync pool. SyncPool uses foreign keys.
            // The shot joins the in-memory collection before the insert, so the session observers
            // registered next already include it.
            session.Shots.Add(shot);

            AddSyncObserverForSession(session);
            loggerActionWrapper?.Invoke("AddShotToSessionForActivePlayerAndSyncPool");

            loggerActionWrapper?.Invoke("AddShotToSessionForActivePlayerAndSyncPool2");
            await localShots.InsertAsync(shot).ConfigureAwait(false);

            // The session row is saved again after the shot row exists.
            await localSessions.UpdateSession(session).ConfigureAwait(false);

            var player = activeDataManager.ActivePlayer;
            if (player.IsOnlineAccount && shotType != ShotTypes.NotFSXLive)
            {
                AddSyncObserverForShot(shot);
                loggerActionWrapper?.Invoke("         AddBallSync");
                SyncService.AddBallSync(shot, session, player, this.callerApplication, shotType, withClub);
            }
        }

        /// <summary>
        /// Moves sessions from one player ID to another by setting both PlayerID and
        /// PlayerForeignKey on rows whose PlayerID matches, and returns the rows changed. For
        /// example, original "5" and updated 9 gives every row with PlayerID 5 the value 9 in both
        /// columns. The table name is placed in the SQL with its single quotes doubled; the IDs are
        /// bound as parameters.
        /// </summary>
        public async Task<int> UpdateSessionPlayerValues(string sessionTableName, string originalPlayerId, int updatedPlayerIds)
        {
            var sql = $"UPDATE '{sessionTableName?.Replace("'", "''")}' SET PlayerID = ?, PlayerForeignKey = ? WHERE PlayerID = ?;";
            return await this._database.ExecuteAsync(sql, updatedPlayerIds, updatedPlayerIds, originalPlayerId).ConfigureAwait(false);
        }

        /// <summary>
        /// Repoints every PerformanceShot row from one shot group to another and returns the rows
        /// changed. Both values are ints, so interpolating them cannot add other SQL text.
        /// </summary>
        public async Task<int> UpdatePerformanceShotShotGroupForeignKey(int originalShotGroupForeignKey, int updatedShotGroupForeignKey)
        {
            var sql = $"UPDATE PerformanceShot SET ShotGroupForeignKey = {updatedShotGroupForeignKey} WHERE ShotGroupForeignKey = {originalShotGroupForeignKey};";
            return await this._database.ExecuteAsync(sql).ConfigureAwait(false);
        }

        /// <summary>
        /// Attaches the club data to the last shot in session.Shots, saves it and, for online
        /// accounts, queues a club sync. session must be non-null and hold at least one shot, since
        /// Last() throws on an empty collection.
        /// </summary>
        public async Task AddClubDataToLastShotSyncPool(ClubData clubData, TSessionModel session)
        {
            loggerActionWrapper?.Invoke($" session == null {session == null}");
            loggerActionWrapper?.Invoke($" session {session.Name} count = {session.Shots.Count}");

            TShotModel shot = session.Shots.Last();
            shot.ClubData = clubData;

            AddSyncObserverForShot(shot);

            await localShots.UpdateAsync(shot);

            var player = activeDataManager.ActivePlayer;
            if (player.IsOnlineAccount)
            {
                AddSyncObserverForShot(shot);
                SyncService.AddClubSync(shot, session, player, this.callerApplication);
            }
        }

        /// <summary>
        /// Saves the shot locally only; nothing is queued for sync.
        /// </summary>
        public async Task UpdateShot(TShotModel shot)
        {
            AddSyncObserverForShot(shot);
            await localShots.UpdateAsync(shot);
        }

        /// <summary>
        /// Needs an active player, because its ID is compared first. Deletes the player locally,
        /// cancels its pending sync work when online, and drops its offline sessions.
        /// </summary>
        public async Task RemovePlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            Boolean wasActive = activeDataManager.ActivePlayer.ID == player.ID;

            await localPlayers.RemovePlayerAsync(player).ConfigureAwait(false);

            if (player.IsOnlineAccount)
            {
                SyncService.CancelPlayer(player);
            }

            // Removing the active player hands activity to the first player still stored, or
            // clears it when none remain.
            if (wasActive)
            {
                players.Remove(player);

                // players reloads from the database, where the removed player is already gone.
                if (players.Count > 0)
                    await SetActivePlayer(players[0]);
                else
                    activeDataManager.ActivePlayer = null;
            }
            await offlineSessionStore.RemoveAllFromPlayer(player);
        }

        /// <summary>
        /// Loads every player with GetPlayers and returns true as soon as one player's Licenses
        /// contains "FSX 2018".
        /// </summary>
        public bool CheckIfAnyPlayersHaveFSXLicense()
        {
            var leagelist = localPlayers.GetPlayers().Result;
            var result = leagelist.Find(p => p.Licenses.Contains("FSX 2018"));
            if (result != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server for the active player's sessions since a fixed start instant written in
        /// the code. Needs an active player with a valid auth token.
        /// </summary>
        public async Task<List<SessionResultItem>> FetchSessionsOfActivePlayer()
        {
            var player = activeDataManager.ActivePlayer;
            DateTime startDateDT = DateTime.Parse("2018-04-08T22:01:20.152Z");
            return await sessionsApi.GetSessions(player.ID, player.authToken, startDateDT).ConfigureAwait(false);
        }

        /// <summary>
        /// Same query as the overload above, for the given player instead of the active one.
        /// </summary>
        public async Task<List<SessionResultItem>> FetchSessionsOfActivePlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            DateTime startDateDT = DateTime.Parse("2018-04-08T22:01:20.152Z");
            return await sessionsApi.GetSessions(player.ID, player.authToken, startDateDT).ConfigureAwait(false);
        }

        /// <summary>
        /// Reloads the player from the local database by its ID, without recursion.
        /// </summary>
        public async Task<FsxLivePlayer<TSessionModel, TShotModel>> FetchPlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            return await localPlayers.GetPlayerByPrimaryKeyNonRecursive(player.ID);
        }

        /// <summary>
        /// Loads the player with its sessions and their children, or null when no player has this ID.
        /// </summary>
        public Task<FsxLivePlayer<TSessionModel, TShotModel>> FetchPlayerById(int playerId)
        {
            return _database.FindWithChildrenAsync<FsxLivePlayer<TSessionModel, TShotModel>>(playerId, true);
        }

        /// <summary>
        /// The first player stored with this FSX Live username, loaded as FetchPlayerById loads it, or
        /// null when there is none.
        /// </summary>
        public async Task<FsxLivePlayer<TSessionModel, TShotModel>> FetchPlayerByUsername(string username)
        {
            var found = await _database.Table<FsxLivePlayer<TSessionModel, TShotModel>>().Where(p => p.FSXLiveUsername == username).FirstOrDefaultAsync().ConfigureAwait(false);
            return found == null ? null : await FetchPlayerById(found.ID).ConfigureAwait(false);
        }

        /// <summary>
        /// Counts the stored sessions whose PlayerForeignKey matches; 0 when there are none.
        /// </summary>
        public Task<int> GetSessionsCountByPlayerId(int playerId)
        {
            return _database.Table<TSessionModel>().Where(s => s.PlayerForeignKey == playerId).CountAsync();
        }

        /// <summary>
        /// One row per player that has sessions; players without sessions are not listed.
        /// </summary>
        public Task<List<SessionsCountAndId>> GetAllPlayersSessionCountAsync()
        {
            // The table name is the session model's class name, so this assumes the table is named
            // after that class.
            var sql = $"SELECT PlayerForeignKey AS PlayerId, COUNT(*) AS Count FROM \"{typeof(TSessionModel).Name}\" GROUP BY PlayerForeignKey;";
            return _database.QueryAsync<SessionsCountAndId>(sql);
        }

        /// <summary>
        /// Counts the sessions flagged for a later upload.
        /// </summary>
        public Task<int> GetSessionsNeedToUploadCount()
        {
            return _database.Table<TSessionModel>().Where(s => s.NeedToUpload == true).CountAsync();
        }

        /// <summary>
        /// The sessions marked for a later upload, each with its shots, so they can be sent as they are.
        /// </summary>
        public Task<List<TSessionModel>> GetSessionsNeedToUpload()
        {
            return _database.GetAllWithChildrenAsync<TSessionModel>(s => s.NeedToUpload == true, true);
        }

        /// <summary>
        /// The rows the session history lists: one per shot group of each session (one with no
        /// tags or club for a session without groups), with the owner's name. Created is read as
        /// ticks (see ConvertSessionCreateDateTimeToTicksAsync). Shot groups are the app's
        /// "ShotGroup" table, as UpdatePerformanceShotShotGroupForeignKey also assumes.
        /// </summary>
        public Task<List<HistorySessionData>> GetSessionsForHistorySessionAsync()
        {
            // The LEFT JOINs keep sessions with no owner row or no shot groups, which then have
            // null PlayerName, TagsJson and ClubName. A session with three groups yields three
            // rows, kept together by the ORDER BY.
            var sql = "SELECT s.Id AS Id, s.Created AS Created, s.ShotCount AS ShotCount, s.PlayerForeignKey AS PlayerId, " +
                      "p.playerName AS PlayerName, s.Starred AS Starred, g.TagsJson AS TagsJson, g.ClubName AS ClubName " +
                      $"FROM \"{typeof(TSessionModel).Name}\" s " +
                      $"LEFT JOIN \"{typeof(FsxLivePlayer<TSessionModel, TShotModel>).Name}\" p ON p.ID = s.PlayerForeignKey " +
                      "LEFT JOIN \"ShotGroup\" g ON g.SessionForeignKey = s.Id " +
                      "ORDER BY s.Id, g.Id;";
            return _database.QueryAsync<HistorySessionData>(sql);
        }

        /// <summary>
        /// Returns the rows changed, so 0 when no session has this Id.
        /// </summary>
        public Task<int> UpdateStarredStatusAsync(int sessionId, bool isStarred)
        {
            var sql = $"UPDATE \"{typeof(TSessionModel).Name}\" SET Starred = ? WHERE Id = ?;";
            return _database.ExecuteAsync(sql, isStarred, sessionId);
        }

        /// <summary>
        /// Rewrites each Created that still holds a date text (as sessions stored before got it) as
        /// that date's tick count, and returns how many rows changed. Tick counts and unreadable
        /// values are left as they are.
        /// </summary>
        public async Task<int> ConvertSessionCreateDateTimeToTicksAsync(string sessionTableName)
        {
            // Double quotes in the table name are doubled so it stays one quoted identifier. Only
            // Id and Created are read into each row; the other properties keep their defaults.
            var table = sessionTableName?.Replace("\"", "\"\"");
            var rows = await _database.QueryAsync<TSessionModel>($"SELECT Id, Created FROM \"{table}\";").ConfigureAwait(false);
            int changed = 0;
            foreach (var row in rows)
            {
                // A value that parses as a long is already ticks and is skipped; a value that is
                // neither a long nor a readable date is skipped too. Each date text is rewritten
                // with its own UPDATE.
                if (row.Created != null && !long.TryParse(row.Created, out _) && DateTime.TryParse(row.Created, out var created))
                {
                    changed += await _database.ExecuteAsync($"UPDATE \"{table}\" SET Created = ? WHERE Id = ?;", created.Ticks.ToString(), row.Id).ConfigureAwait(false);
                }
            }
            return changed;
        }

        /// <summary>
        /// Builds the next numbered session for the active player without saving it; throws when no
        /// player is active.
        /// </summary>
        public TSessionModel GetTempSession()
        {
            return GetNextSession(activeDataManager.ActivePlayer);
        }

        /// <summary>
        /// For online accounts tries to delete on the server and queues the delete in SyncService
        /// if that call throws. The session is then deleted locally, removed from the active
        /// player's list by Id and dropped from the offline store.
        /// </summary>
        public async Task DeleteSessionFromActivePlayerAndCloud(TSessionModel session)
        {
            loggerActionWrapper?.Invoke($"DeleteSessionFromActivePlayerAndCloud - {session.Id} starting...");
            var player = activeDataManager.ActivePlayer;
            if (player.IsOnlineAccount)
            {
                try
                {
                    await sessionsApi.DeleteSession(player.ID, session.SessionGUID, player.authToken, CancellationToken.None);
                }
                catch
                {
                    SyncService.DeleteSession(session);
                }
            }

            await localSessions.DeleteSession(session);
            loggerActionWrapper?.Invoke($"DeleteSessionFromActivePlayerAndCloud - {session.Id} removing from list...");

            // The session must be in the active player's list; a missing Id gives -1, and RemoveAt
            // then throws after the local delete has happened.
            var deleteIndex = player.sessions.ToList().FindIndex(x => x.Id == session.Id);
            player.sessions.RemoveAt(deleteIndex);

            // When the deleted session was the active one, the player's last remaining session
            // becomes active; with none left, ActiveSession is left as it was.
            if (player.sessions.Count > 0 && session == activeDataManager.ActiveSession)
            {
                activeDataManager.ActiveSession = player.sessions.Last();
            }

            await offlineSessionStore.RemoveSessionFromOfflineAvailblity(session);

            loggerActionWrapper?.Invoke($"DeleteSessionFromActivePlayerAndCloud - {session.Id} complete.");
        }

        /// <summary>
        /// Loads every player through players, which also registers observers, and deletes locally
        /// each session whose Shots collection is empty as loaded. Nothing is queued for sync, the
        /// players' in-memory lists are not changed, and the offline store is not touched.
        /// </summary>
        public async Task DeleteEmptySessionsForAllPlayers()
        {
            var listOfSessions = new List<TSessionModel>();

            foreach (var player in players)
            {
                var newList = player.sessions.Where(x => x.Shots.Count == 0).ToList();
                for (int i = 0; i < newList.Count(); i++)
                {
                    await localSessions.DeleteSession(newList[i]);
                }
            }
        }

        /// <summary>
        /// Deletes the shot locally, queues the delete for online accounts, then removes it from
        /// every in-memory session of the active player. Both an active player and an ActiveShot
        /// are needed, because their IDs are read.
        /// </summary>
        public async Task DeleteShotFromActivePlayerSyncPool(TShotModel shot)
        {
            var player = activeDataManager.ActivePlayer;
            await localShots.DeleteShot(shot);
            if (player.IsOnlineAccount)
            {
                SyncService.DeleteShot(shot);
            }

            var match = shot.Id == activeDataManager.ActiveShot.Id;
            player.sessions.ToList().ForEach((session) =>
            {
                var sShotIndx = -1;
                // ToList throws ArgumentNullException when a session's Shots is null; that session
                // is logged and skipped with the index left at -1.
                try
                {
                    sShotIndx = session.Shots.ToList().FindIndex(x => x.Id == shot.Id);
                }
                catch (ArgumentNullException ae)
                {
                    Console.WriteLine(ae);
                }

                if (sShotIndx > -1)
                {
                    session.Shots.RemoveAt(sShotIndx);
                    // When the deleted shot was the active one, the last remaining shot of its
                    // session becomes active; an emptied session leaves ActiveShot unchanged.
                    if (match)
                    {
                        if (session.Shots.Count > 0)
                        {
                            activeDataManager.ActiveShot = session.Shots.Last();
                        }
                    }
                }
            });

        }

        /// <summary>
        /// The selection is stored in row 0 so that the next Initialize restores this player. Its
        /// sessions then get sync observers, which register nothing while SyncService is still
        /// null.
        /// </summary>
        public async Task SetActivePlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            var selection = new CurrentPlayerSelection { ID = 0, PlayerID = player.ID };
            await _database.InsertOrReplaceAsync(selection).ConfigureAwait(false);
            activeDataManager.ActivePlayer = player;
            activeDataManager.ActivePlayer.sessions.ToList().ForEach(AddSyncObserverForSession);
        }

        /// <summary>
        /// Stores the selection only; the in-memory ActivePlayer is not changed.
        /// </summary>
        public async Task UpdateCurrentPlayerSelectionPlayerID(int playerId)
        {
            var selection = new CurrentPlayerSelection { ID = 0, PlayerID = playerId };
            await _database.InsertOrReplaceAsync(selection).ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches a session by GUID from the server and builds a new local session with fresh shot
        /// objects from it. A session in the player's list with the same GUID is replaced: the new
        /// one takes its local Id, the old shots and row are deleted, and the new one is saved.
        /// Otherwise it is appended and saved.
        /// </summary>
        public async Task<TSessionModel> DownloadSession(FsxLivePlayer<TSessionModel, TShotModel> player, string sessionGuid)
        {
            var response = await sessionsApi.GetSessionByGuid(player.ID, player.authToken, sessionGuid);

            TSessionModel session = new TSessionModel();
            session.SessionGUID = sessionGuid;
            session.Notes = response.Comment;
            session.Name = response.Name ?? response.AppModuleName;
            session.PlayerForeignKey = player.ID;
            session.AppModuleID = response.AppModuleName;
            // Created is kept as the text ToString gives, not as ticks;
            // ConvertSessionCreateDateTimeToTicksAsync turns such text into ticks when it reads as
            // a date.
            session.Created = response.Created.ToString();
            session.Shots = new System.Collections.ObjectModel.ObservableCollection<TShotModel>(response.Shots.ToList().Select(shot =>
            {
                return new TShotModel
                {
                    ShotID = shot.ShotID,
                    UserID = shot.UserID,
                    ClubTypeID = shot.ClubType,
                    ClubName = shot.ClubName,
                    BallTypeID = shot.BallType,
                    BallName = shot.BallName,
                    BallData = shot.ShotData,
                    ClubData = shot.ClubData,
                    PuttBallData = shot.PuttData,
                    Created = shot.Created
                };
            }).ToList());

            // An Ended equal to this text stands for a session that has not ended and is stored as
            // null.
            var notEnded = response.Ended.Equals("0001-01-01T00:00:00");
            if (notEnded)
            {
                session.Ended = null;
            }
            else
            {
                session.Ended = response.Ended.ToString();
            }

            int oldSessionIndex = -1;
            oldSessionIndex = player.sessions.ToList().FindIndex(s => session.SessionGUID == s.SessionGUID);

            if (oldSessionIndex > -1)
            // replace existing in DB and list with downloaded representation.
            {
                session.Id = player.sessions[oldSessionIndex].Id;

                foreach (var shot in player.sessions[oldSessionIndex].Shots)
                {
                    await localShots.DeleteShot(shot);
                }
                await localSessions.DeleteSession(player.sessions[oldSessionIndex]);

                player.sessions[oldSessionIndex] = session;

                await localSessions.CreateOrUpdateSession(session);
            }

            else
            // add
            {
                player.sessions.Add(session);
                player.sessions.ToList().Sort(delegate (TSessionModel x, TSessionModel y) { return DateTime.Compare(DateTime.Parse(y.Created), DateTime.Parse(x.Created)); });

                await localSessions.CreateOrUpdateSession(session);
                player.sessions.Last().Id = session.Id;
            }
            return session;
        }

        /// <summary>
        /// Registers observers, saves the player, and swaps the given object in as ActivePlayer
        /// when the IDs match, so later reads of the active player see the update. Needs an active
        /// player.
        /// </summary>
        public async Task UpdatePlayer(FsxLivePlayer<TSessionModel, TShotModel> fsxLivePlayer)
        {
            AddSyncObserversToPlayer(fsxLivePlayer);
            await localPlayers.Update(fsxLivePlayer);

            if (activeDataManager.ActivePlayer.ID == fsxLivePlayer.ID)
            {
                activeDataManager.ActivePlayer = fsxLivePlayer;
            }
        }



        /// <summary>
        /// Saves the player and, when isCurrentPlayer is true, makes it active through
        /// SetActivePlayer, which also stores the selection.
        /// </summary>
        public async Task<FsxLivePlayer<TSessionModel, TShotModel>> AddPlayer(FsxLivePlayer<TSessionModel, TShotModel> player, bool isCurrentPlayer)
        {
            await localPlayers.Add(player).ConfigureAwait(false);

            if (isCurrentPlayer) {

                await SetActivePlayer(player);
            }
            return player;
        }

        public async Task<TSessionModel> UpdateSessionWithCloud(TSessionModel session)
        {
            var player = activeDataManager.ActivePlayer;
            var actSession = activeDataManager.ActiveSession;

            var useSyncPool = false;

            if (player.IsOnlineAccount)
            {
                try
                {
                    await sessionsApi.UpdateSession(player.ID, session.SessionGUID, session.Name, session.Notes, player.authToken, CancellationToken.None).ConfigureAwait(false);
                }
                catch
                {
                    useSyncPool = true;
                }
            }

            await localSessions.CreateOrUpdateSession(session).ConfigureAwait(false);


            if (useSyncPool)
            {
                SyncService.AddUpdateSession(session);
            }

            int index = player.sessions.ToList().FindIndex(s => s.Id == session.Id);

            if (index >= 0)
                activeDataManager.ActivePlayer.sessions[index] = session;

            if (actSession != null && actSession.Id == session.Id)
            {
                activeDataManager.ActiveSession = session;
            }

            return session;
        }

        /// <summary>
        /// Picks the first unused name of the form "Player N", starting at one above the player
        /// count. For example, with two players named "Player 1" and "Player 3", it tries "Player
        /// 3", finds it taken, and uses "Player 4".
        /// </summary>
        public async Task<FsxLivePlayer<TSessionModel, TShotModel>> AddDefaultPlayer(bool setToCurrentPlayer = false)
        {
            var people = localPlayers.GetPlayers().Result;
            int playerCount = people.Count;
            HashSet<string> names = new HashSet<string>();

            for (int i = 0; i < people.Count; i++)
            {
                names.Add(people[i].playerName);
            }

            string playerToAdd;
            bool isNameValid;

            do
            {
                playerToAdd = "Player " + (playerCount + 1);
                isNameValid = !names.Contains(playerToAdd);
                playerCount++;
            }
            while (isNameValid == false);

            var player = new FsxLivePlayer<TSessionModel, TShotModel>();
            player.playerName = playerToAdd;

            return await AddPlayer(player, setToCurrentPlayer).ConfigureAwait(false);
        }

        /// <summary>
        /// Puts SQLite into serialized threading mode, opens the connection at the given path or
        /// DefaultDatabasePath, and stores it in _database as well as returning it.
        /// </summary>
        private SQLiteAsyncConn InitializeDatabase(bool generateUnencryptedDatabase, string path = null)
        {
            var databasePath = path ?? DefaultDatabasePath;
            SQLite3.Config(SQLite3.ConfigOption.Serialized);
            _database = new SQLiteAsyncConn(databasePath, generateUnencryptedDatabase, true);
            SQLite3.Config(SQLite3.ConfigOption.Serialized);

            return _database;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Registers observers for each player's sessions and shots through
        /// AddSyncObserversToPlayer.
        /// </summary>
        private void SetupObservers(List<FsxLivePlayer<TSessionModel, TShotModel>> p)
        {
            foreach (var player in p)
            {
                AddSyncObserversToPlayer(player);
            }
        }

        /// <summary>
        /// Creates the GetInfoResponse table and returns what SQLite-Net reports for that step.
        /// </summary>
        private async Task<CreateTableResult> InititalizeGetInfoResponse()
        {
            return await this._database.CreateTableAsync(typeof(GetInfoResponse), CreateFlags.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Shots are reached twice here: once through AddSyncObserverForSession and once in the
        /// inner loop.
        /// </summary>
        private void AddSyncObserversToPlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            foreach (var session in player.sessions)
            {
                AddSyncObserverForSession(session);

                foreach (var shot in session.Shots)
                {
                    AddSyncObserverForShot(shot);
                }
            }
        }

        /// <summary>
        /// Keyed by shot.Id; once the server reports the created shot, its GUID is written to
        /// ShotGuid in memory, and updates and deletes do nothing. Unlike the session version, this
        /// calls SyncService without a null check, so it needs Initialize to have finished.
        /// </summary>
        private void AddSyncObserverForShot(TShotModel shot)
        {
            SyncService.AddShotSyncObserver(shot.Id, new SyncObserver()
            {
                Id = shot.Id,
                Created = (guid) => { shot.ShotGuid = guid; },
                Updated = (guid) => { },
                Deleted = () => { }
            });
        }

        /// <summary>
        /// Also registers an observer for every shot already in the session. While a first
        /// Initialize has not yet made SyncService, nothing is registered; players does it later.
        /// </summary>
        private void AddSyncObserverForSession(TSessionModel session)
        {
            // Created writes the server GUID through OnSessionCreatedSyncCallBack; Deleted calls a
            // handler with an empty body.
            SyncService?.AddSessionSyncObserver(session.Id, new SyncObserver()
            {
                Id = session.Id,
                Created = (guid) => { OnSessionCreatedSyncCallBack(session, guid); },
                Updated = (updateResult) => { },
                Deleted = () => { OnSessionDeletedSyncCallBack(session); }
            });

            session.Shots.ToList().ForEach(AddSyncObserverForShot);
        }

        /// <summary>
        /// Sets the GUID on the in-memory object only; it reaches the database with the session's
        /// next save.
        /// </summary>
        private void OnSessionCreatedSyncCallBack(TSessionModel session, string guid)
        {
            session.SessionGUID = guid;
        }

        private void OnSessionDeletedSyncCallBack(TSessionModel session)
        {
        }

        /// <summary>
        /// Returns one above the highest SessionId of the player's sessions, so gaps are not
        /// reused. For example, 2, 5 and 3 give 6; a player without sessions gets 1.
        /// </summary>
        private int GetNextSessionId(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            int maxSessionId = 0;
            foreach (var session in player.sessions)
            {
                if (session.SessionId > maxSessionId)
                {
                    maxSessionId = session.SessionId;
                }
            }

            return maxSessionId + 1;
        }

        /// <summary>
        /// Numbers the session as GetNextSessionId does and names it to match, for example "Session
        /// 6" after a highest SessionId of 5. The session is not saved. Throws when player is null.
        /// </summary>
        private TSessionModel GetNextSession(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            if (player == null)
            {
                throw new Exception("player cannot be null");
            }
            var lastS = player.sessions.LastOrDefault();

            TSessionModel session = new TSessionModel();
            if (lastS == null)
            {
                session.Name = "Session 1";
                session.SessionId = 1;
            }
            else
            {
                int maxSessionId = 0;
                for (int i = 0; i < player.sessions.Count; i++)
                {
                    var s = player.sessions[i];
                    if (s.SessionId > maxSessionId)
                    {
                        maxSessionId = s.SessionId;
                    }
                }

                session.Name = "Session " + (maxSessionId + 1);
                session.SessionId = (maxSessionId + 1);
            }

            // Created holds the tick count, which the app parses back with new DateTime(long).
            session.Created = DateTime.Now.Ticks.ToString();
            // PlayerID holds the player's ID as text, the form UpdateSessionPlayerValues matches
            // on.
            session.PlayerID = player.ID.ToString();

            return session;
        }
    }

    /// <summary>
    /// A single row with ID 0 records the last chosen player; SetActivePlayer and
    /// UpdateCurrentPlayerSelectionPlayerID overwrite it with InsertOrReplace.
    /// </summary>
    public class CurrentPlayerSelection
    {
        [Preserve]
        [PrimaryKey]
        public int ID { get; set; }

        [Preserve]
        public int PlayerID { get; set; }
    }
}
