/*
 * Wraps a PerformanceFsxClient and its SQLite database for sessions, shot groups, shots and
 * players. Construction runs synchronously: it removes leftover temp files, migrates an existing
 * unencrypted database into a new file when the client detects one (copying tables and then
 * remapping IDs), creates tables and starts a one-time cleanup. Many public methods pair
 * OpenDatabaseConnection with CloseDatabaseConnection around a client call. A shared reference
 * count under a lock makes the first open initialize the connection and the last close shut it.
 * Other methods pass straight through to the client without touching that count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelmeDex;
using SelmeDex.Models;
using Zenlanix.Saving;
using Sessions.sessions.AdditionalModel;
using SQLite;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using LogColors = Zenlanix.Tools.LogColors;

namespace DataSystem
{
    public class SelmeDexController
    {
        private readonly PerformanceFsxClient _client;
        /// <summary>
        /// The same file name is used for both the source and the result of a migration. The old
        /// file is first moved to TempFileName, and OriginalBackup is only ever deleted.
        /// </summary>
        private const string DefaultDatabaseFilename = "selmedex32.db";
        private const string OriginalBackup = "tempselmedex32Original.db";
        private const string TempFileName = "tempselmedex32.db";
        private const string SelectAllQuery = "SELECT * from";
        private const string GetAllTablesQuery = "SELECT name FROM sqlite_master WHERE type = 'table'";

        public SQLiteAsyncConn Database() { return _client.Database; }
        private string DatabaseLocation;
        
        // thread locking
        private readonly object _connectionLock = new object();
        /// <summary>
        /// The number of outstanding opens. The connection is initialized when this goes from 0 to
        /// 1 and closed when it returns to 0.
        /// </summary>
        private int _connectionRefCount = 0;
        private bool _isConnectionOpen = false;
        
        public SelmeDexController(PerformanceActiveDataTargetManager activeManager, string databaseFilename = DefaultDatabaseFilename)
        {
            _client = new PerformanceFsxClient(activeManager)
            {
                loggerActionWrapper = null
            };
            // .Wait() blocks the constructor until migration and table creation finish, so the
            // client has a database when the constructor returns.
            HandleDatabaseConnectionsAsync(System.IO.Path.Combine(SavePaths.persistentDataPath, databaseFilename), 
                activeManager).Wait();

            // Set after the setup call, which takes the path as an argument. Later opens read this
            // field.
            DatabaseLocation = System.IO.Path.Combine(SavePaths.persistentDataPath, databaseFilename);
            
            // After a migration, the old database still sits at TempFileName. This removes it.
            DeleteExistingDatabaseFiles();
        }

        public async Task InsertShotGroupIntoDB(ShotGroup group)
        {
            OpenDatabaseConnection();
            try
            {
                // A failure is only logged. The close call below still runs, so the reference
                // count stays balanced.
                await SQLiteNetExtensionsAsync.Extensions.WriteOperations.InsertOrReplaceWithChildrenAsync(_client.Database, group, true);
            }
            catch(Exception e)
            {
                this.Log("Failed to update shot group in Database.");
            }
            await CloseDatabaseConnection();
        }

        public Task UpdateShotInClient(PerformanceShot shot)
        {
            return _client.UpdateShot(shot);
        }
        
        public Task DeleteSessionFromActivePlayer(PerformanceSession session)
        {
            Task deletionsFromClient = null;

            try
            {
                deletionsFromClient = _client.DeleteSessionFromActivePlayerAndCloud(session);
            }
            catch(Exception e)
            {
                Logger.LogError(e.Message);
            }
            
            return deletionsFromClient;
        }

        public async Task DeleteSessionByIdAsync(int id)
        {
            OpenDatabaseConnection();
            // Deletes through the client's local session store while the counted connection is
            // held.
            await _client.localSessions.DeleteSessionByIdAsync(id);
            await CloseDatabaseConnection();
        }
        
        public Task AddShotToSession(PerformanceSession session,PerformanceShot shot)
        {
            // Always tags the shot as ShotTypes.NotFSXLive and passes false as the last flag.
            return _client.AddShotToSessionForActivePlayerAndSyncPool(session, shot, ShotTypes.NotFSXLive, false);
        }

        public PerformanceSession GetTempSession()
        {
            return _client.GetTempSession();
        }

        public async Task UpdatePlayer(FsxLivePlayer<PerformanceSession,PerformanceShot> player)
        {
            OpenDatabaseConnection();
            await _client.UpdatePlayer(player);
            await CloseDatabaseConnection();
        }
        
        public Task DeleteShotFromClient(PerformanceShot shot)
        {
            return _client.DeleteShotFromActivePlayerSyncPool(shot);
        }

        public async Task<int> GetSessionsNeedToUploadCount()
        {
            return await _client.GetSessionsNeedToUploadCount();
        }

        public async Task<List<PerformanceSession>> GetSessionsNeedToUploadAsync()
        {
            OpenDatabaseConnection();
            try
            {
                return await _client.GetSessionsNeedToUpload();
            }
            catch(Exception e)
            {
                this.LogInc($"Exception caught in GetSessionsNeedToUpload(): {e.Message} : StackTrace: {e.StackTrace}", LogColors.RED);
                throw;
            }
            finally
            {
                // The finally block releases the connection on both success and rethrow.
                await CloseDatabaseConnection();
            }
        }
        
        public async Task<int> GetSessionsCountByPlayerIdAsync(int id)
        {
            return await _client.GetSessionsCountByPlayerId(id);
        }

        public async Task<List<SessionsCountAndId>> GetSessionsCountForAllPlayersAsync()
        {
            return await _client.GetAllPlayersSessionCountAsync();
        }
        public async Task Delete<T>(T element)
        {
            OpenDatabaseConnection();
            await SQLiteNetExtensionsAsync.Extensions.WriteOperations.DeleteAsync(_client.Database, element, false);
            await CloseDatabaseConnection();
        }
        public async Task<PerformanceSession> AddSessionToActivePlayerAsync(PerformanceSession session, bool recoverSession = false)
        {
            Logger.Log(StringExtensions.Size($"AddSession called: {session.ShotGroups.Count}".White().Bold(), 16));

            if(!recoverSession)
            {
                // A normal add passes both flags as true, and a recovered session passes both as
                // false. Their meaning is decided inside the client.
                return await _client.AddSessionToActivePlayerAndSyncPool(session, true, true).ConfigureAwait(false);
            }
            else
            {
                return await _client.AddSessionToActivePlayerAndSyncPool(session, false, false).ConfigureAwait(false);
            }
        }

        public async Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> FetchFSXLivePlayersAsync()
        {
            // Runs PlayerFetchTask on the thread pool. Once awaited, .Result reads a completed
            // task and does not block.
            Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> playerTask = Task.Run(() => PlayerFetchTask());
            await playerTask;

            return playerTask.Result;
        }

        public async Task<List<HistorySessionData>> GetHistorySessionsDataAsync()
        {
            return await _client.GetSessionsForHistorySessionAsync();
        }
        
        public async Task<PerformanceSession> GetSessionsByIdAsync(int id)
        {
            OpenDatabaseConnection();
            return await _client.localSessions.GetSessionByPrimaryKey(id);
        }

        public async Task<List<SessionResultItem>> FetchSessionsOfActivePlayerAsync()
        {
            return await _client.FetchSessionsOfActivePlayer();
        }

        public async Task SetSessionStarredByIdAsync(int id, bool isStarred)
        {
            await _client.UpdateStarredStatusAsync(id, isStarred);
        }
        
        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerAsync(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            return await _client.FetchPlayer(player);
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerByIdAsync(int playerId)
        {
            return await _client.FetchPlayerById(playerId);
        }
        
        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerByUsernameAsync(string username)
        {
            return await _client.FetchPlayerByUsername(username);
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchSessionsOfPlayerAsync(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            return await _client.FetchPlayer(player);
        }

        public async Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> FetchFSXLivePlayersWithoutSessionsAsync()
        {
            // Hands back the client's playersQuick list as is, wrapped in an already completed
            // task.
            return await Task.FromResult<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>>(_client.playersQuick);
        }

        public async Task UpdateElementAsync(object element)
        {
            OpenDatabaseConnection();
            // src.Task completes only when the write inside the transaction finishes or fails.
            // Awaiting it carries the write's result, including its exception, back to the caller.
            var src = new TaskCompletionSource<object>();
            await _client.Database.RunInTransactionAsync(async (c) => {
                try
                {
                    await SQLiteNetExtensionsAsync.Extensions.WriteOperations.UpdateWithChildrenAsync(_client.Database, element)
                        .ConfigureAwait(false);
                    src.SetResult(new object());
                }
                catch (Exception e)
                {
                    src.SetException(e);
                }
            });
            await src.Task;
            await CloseDatabaseConnection();
        }

        public async Task UpdateShotGroupAsync(ShotGroup shotGroup)
        {
            OpenDatabaseConnection();
            // The nested call opens and closes again. With the outer open the count goes 1, 2, 1,
            // 0, so the connection closes only at this method's own close.
            await UpdateElementAsync(shotGroup);
            await CloseDatabaseConnection();
        }

        public async Task UpdateSessionAsync(PerformanceSession session)        
        {
            OpenDatabaseConnection();
            await _client.UpdateSessionWithCloud(session).ConfigureAwait(false);
            await CloseDatabaseConnection();
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> CreatePlayerAsync(string name)
        {
            OpenDatabaseConnection();

            var player = new FsxLivePlayer<PerformanceSession, PerformanceShot>
            {
                playerName = name,
                FSXLiveUsername = name
            };

            try
            {
                // If AddPlayer throws, the error is logged and the locally built player, whose
                // name fields are set, is returned instead.
                player = await _client.AddPlayer(player, true);
            }
            catch(Exception e)
            {
                Logger.Log(e.Message);
            }

            

            player.Info = new GetInfoResponse();

            return player;
        }

        public async Task RemovePlayerFromDbAsync(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            try
            {
                OpenDatabaseConnection();
                await _client.RemovePlayer(player);
                await CloseDatabaseConnection();
            }
            catch(Exception e)
            {
                Logger.LogWarning(e);
            }
        }

        public void OpenDatabaseConnection()
        {
            lock (_connectionLock)
            {
                // Only the first opener initializes the client at DatabaseLocation. Later callers
                // only raise the count.
                if (_connectionRefCount == 0)
                {
                    _client.Initialize(generateUnencryptedDatabase: true, DatabaseLocation);
                    _isConnectionOpen = true;
                }

                _connectionRefCount++;
            }
        }

        private async Task CloseDatabaseConnection()
        {
            bool shouldCloseDatabase = false;
            
            lock (_connectionLock)
            {
                // A close with the count already at 0 changes nothing.
                if (_connectionRefCount > 0)
                {
                    _connectionRefCount--;

                    if (_connectionRefCount == 0 && _isConnectionOpen)
                    {
                        shouldCloseDatabase = true;
                        _isConnectionOpen = false;
                    }
                }
            }
            
            // The close is awaited outside the lock because C# does not allow await inside a lock
            // block. The flag carries the decision out of the lock.
            if (shouldCloseDatabase)
            {
                try
                {
                    await _client.Database.CloseAsync();
                }
                catch (Exception e)
                {
                    this.LogInc("Error closing database connection: " + e.Message, LogColors.RED);
                    throw;
                }
            }
        }

        private async Task HandleDatabaseConnectionsAsync(string databasePath, PerformanceActiveDataTargetManager activeDataTargetManager)
        {
            // Clears leftover temp files first, because File.Move in a migration throws if the
            // destination file already exists.
            DeleteExistingDatabaseFiles();
            // Check if existing database is unencrypted, and configure accordingly
            var existingClient = new PerformanceFsxClient(activeDataTargetManager);

            // A fresh client probes the file at databasePath. Migration is chosen only when it
            // reports an existing unencrypted database. Otherwise the main client opens the path
            // directly.
            if (existingClient.IsAnExistingUnencryptedDatabase(databasePath))
            {
                await PerformMigrationAsync(databasePath, existingClient).ConfigureAwait(false);
            }
            else
            {
                _client.Initialize(generateUnencryptedDatabase: true, databasePath);
            }

            await _client.Database.CreateTableAsync<ShotGroup>().ConfigureAwait(false);
            await _client.Database.CreateTableAsync<ClubGroup>().ConfigureAwait(false);

            // Both cleanup steps are async void, so they start here but are not awaited, and the
            // constructor can return while they are still running.
            PerformDbCleanup();
        }

        private async Task PerformMigrationAsync(string databasePath, PerformanceFsxClient existingClient)
        {
            var migrationDatabasePath = System.IO.Path.Combine(SavePaths.persistentDataPath, TempFileName);

            // Move existing decrypted database for use in migration
            System.IO.File.Move(databasePath, migrationDatabasePath);

            // Initialize the existing client using the old decrypted database
            existingClient.Initialize(generateUnencryptedDatabase: true, migrationDatabasePath);
            var existingDB = existingClient.Database;

            // Ensure all tables in old database are updated
            await existingDB.CreateTableAsync<ShotGroup>().ConfigureAwait(false);
            await existingDB.CreateTableAsync<ClubGroup>().ConfigureAwait(false);

            // Now initialize our actual client with the new database
            _client.Initialize(generateUnencryptedDatabase: true, databasePath);
            await _client.Database.CreateTableAsync<ShotGroup>().ConfigureAwait(false);
            await _client.Database.CreateTableAsync<ClubGroup>().ConfigureAwait(false);

            // Create tables needed to properly store mobile data
            await _client.Database.CreateTableAsync<FsxMobileSession>().ConfigureAwait(false);
            await _client.Database.CreateTableAsync<FsxMobileShot>().ConfigureAwait(false);

            // Start copying stuff from the old database to the new database
            var queryString = $"{SelectAllQuery} \"{nameof(CurrentPlayerSelection)}\"";
            // CurrentPlayerSelection
            var currentPlayerSelections = existingDB.QueryAsync<CurrentPlayerSelection>(queryString).Result;
            await _client.Database.InsertAllAsync(currentPlayerSelections, true).ConfigureAwait(false);

            // Player Table 
            queryString = $"{SelectAllQuery}  \"{typeof(FsxLivePlayer<PerformanceSession, PerformanceShot>).Name}\"";
            var playerResult = existingDB.QueryAsync<FsxLivePlayer<PerformanceSession, PerformanceShot>>(queryString).Result;

            // Player IDs are recorded in query order before insertion. The correction methods
            // below use each ID's position in this list.
            var originalPlayerIds = new List<int>();
            for (int i = 0; i < playerResult.Count; i++)
            {
                originalPlayerIds.Add(playerResult[i].ID);
            }

            // The copy order is player selections, players, sessions, shot groups and shots. Only
            // players have their old IDs recorded.
            await _client.Database.InsertAllAsync(playerResult, true).ConfigureAwait(false);

            // PerformanceSession Table 
            queryString = $"{SelectAllQuery}  \"{nameof(PerformanceSession)}\"";
            var sessionResults = existingDB.QueryAsync<PerformanceSession>(queryString).Result;

            await _client.Database.InsertAllAsync(sessionResults, true).ConfigureAwait(false);

            // ShotGroup Table 
            queryString = $"{SelectAllQuery}  \"{nameof(ShotGroup)}\"";
            var shotGroupResults = existingDB.QueryAsync<ShotGroup>(queryString).Result;

            await _client.Database.InsertAllAsync(shotGroupResults, true).ConfigureAwait(false);

            // PerformanceShot Table 
            queryString = $"{SelectAllQuery}  \"{nameof(PerformanceShot)}\"";
            var shotResults = existingDB.QueryAsync<PerformanceShot>(queryString).Result;

            await _client.Database.InsertAllAsync(shotResults, true).ConfigureAwait(false);

            // Ensure the mobile data tables exist in the old database
            await existingDB.CreateTableAsync<FsxMobileSession>().ConfigureAwait(false);
            await existingDB.CreateTableAsync<FsxMobileShot>().ConfigureAwait(false);

            // Both connections are closed before the ID corrections, which act on the copied rows
            // through the client.
            await existingDB.CloseAsync().ConfigureAwait(false);
            await _client.Database.CloseAsync().ConfigureAwait(false);

            // The corrections run only after every table has been copied, because they rewrite the
            // copied rows.
            await CorrectCurrentPlayerSelectionIdAsync(originalPlayerIds);
            await CorrectPerformanceSessionValuesAsync(sessionResults, originalPlayerIds);
            await CorrectPerformanceShotValuesAsync(shotResults);
        }

        /// <summary>
        /// As this code is specifically where we are migrating an already existing database, 
        /// the data we acquire might not line up after being transferred. (ID for example)
        /// to correct this and make the data agree I wrote this method so that CurrentPlayerSelection
        /// gets assigned the correct players (that are matching)
        /// </summary>
        /// <param name="originalPlayerIds"> List of Player Ids in their original state gathered during the migration</param>
        private async Task CorrectCurrentPlayerSelectionIdAsync(List<int> originalPlayerIds)
        {
            var newActivePlayer = _client.activeDataManager.ActivePlayer;

            int newPlayerId;

            if(originalPlayerIds.Contains(newActivePlayer.ID))
            {
                // The new ID is the 1-based position of the active player's old ID in the original
                // list. Example: old IDs [3, 7, 9] with the active player at 7 gives 2. An ID not
                // in the list gives the list's count, here 3.
                newPlayerId = originalPlayerIds.IndexOf(newActivePlayer.ID) + 1;
            }
            else
            {
                newPlayerId = originalPlayerIds.Count;
            }

            await _client.UpdateCurrentPlayerSelectionPlayerID(newPlayerId).ConfigureAwait(false);
        }

        /// <summary>
        /// As this code is specifically where we are migrating an already existing database, 
        /// the data we acquire might not line up after being transferred. (ID for example)
        /// to correct this and make the data agree I wrote this method so that Sessions
        /// get assigned the correct players (that are matching)
        /// </summary>
        /// <param name="sessionResults">List of sessions collected from one the databases</param>
        /// <param name="originalPlayerIds"> List of Player Ids in their original state gathered during the migration</param>
        private async Task CorrectPerformanceSessionValuesAsync(List<PerformanceSession> sessionResults, List<int> originalPlayerIds)
        {
            // Session PlayerIDs are strings, so old numeric IDs are compared through ToString().
            var sessionPlayerIds = new HashSet<string>(sessionResults.Select(s => s.PlayerID));
            // These are indices into originalPlayerIds, sorted by the old ID value. Example: old
            // IDs [5, 2] visit index 1 (old 2, new 2) and then index 0 (old 5, new 1).
            var playerIndices = Enumerable.Range(0, originalPlayerIds.Count)
                                          .OrderBy(i => originalPlayerIds[i]).ToList();

            foreach(int playerIndex in playerIndices)
            {
                var comparisonId = originalPlayerIds[playerIndex];
                int newPlayerId = playerIndex + 1;

                if(sessionPlayerIds.Contains(comparisonId.ToString()))
                {
                    // The update is keyed on the old PlayerID value, so each old ID is remapped
                    // once, in ascending order, so that moved rows are not matched again.
                    await _client.UpdateSessionPlayerValues(nameof(PerformanceSession),
                                                            comparisonId.ToString(), 
                                                            newPlayerId).ConfigureAwait(false);
                }
            }
        }   

        /// <summary>
        /// As this code is specifically where we are migrating an already existing database, 
        /// the data we acquire might not line up after being transferred. (ID for example)
        /// to correct this and make the data agree I wrote this method so that Shots
        /// get assigned the correct ShotGorup (that are matching)
        /// </summary>
        /// <param name="shotResults">List of shots collected from one the databases</param>
        private async Task CorrectPerformanceShotValuesAsync(List<PerformanceShot> shotResults)
        {
            if(shotResults != null && shotResults.Count > 0)
            {
                // Starts from the first shot's key and walks the shots in query order. Each time
                // the key changes, the expected group key rises by exactly one.
                var currentShotGroupForeignKey = shotResults[0].ShotGroupForeignKey;

                for(int shotIndex = 0; shotIndex < shotResults.Count; shotIndex++)
                {
                    var comparativeShotGroupValue = shotResults[shotIndex].ShotGroupForeignKey;

                    if(currentShotGroupForeignKey != comparativeShotGroupValue)
                    {
                        currentShotGroupForeignKey++;
                    }

                    // Example: keys [4, 4, 9, 9, 9]. At index 2 the expected key rises from 4 to
                    // 5, all shots with key 9 become 5, the count 3 moves the index to 4, and the
                    // loop ends.
                    if(currentShotGroupForeignKey != comparativeShotGroupValue)
                    {
                        var updatedShots = await _client.UpdatePerformanceShotShotGroupForeignKey(comparativeShotGroupValue,
                                                                    currentShotGroupForeignKey).ConfigureAwait(false);

                        // Realign our reference value with the updated shots, so they don't get checked twice
                        shotIndex += (updatedShots - 1);
                    }
                }
            }
        }
        
        private async Task<List<TableName>> GetAllTablesAsync(SQLiteAsyncConn _connection)
        {
            var tableQueryString = GetAllTablesQuery;
            return await _connection.QueryAsync<TableName>(tableQueryString).ConfigureAwait(false);
        }
        private void DeleteExistingDatabaseFiles()
        {
            var tempDb = System.IO.Path.Combine(SavePaths.persistentDataPath, TempFileName);

            if(System.IO.File.Exists(tempDb))
            {
                try
                {
                    System.IO.File.Delete(tempDb);
                }
                catch (Exception e)
                {
                    Logger.LogError(e + " This is to be expected.");
                }
            }

            var tempDbBackupOriginal = System.IO.Path.Combine(SavePaths.persistentDataPath, OriginalBackup);

            if(System.IO.File.Exists(tempDbBackupOriginal))
            {
                try
                {
                    System.IO.File.Delete(tempDbBackupOriginal);
                }
                catch(Exception e)
                {
                    Logger.LogError(e + " This is to be expected.");
                }
            }
        }

        private void ClearDatabase()
        {
            List<TableName> tables = GetAllTablesAsync(_client.Database).Result;

            for (int i = 0; i < tables.Count; i++)
            {
                var tableName = tables[i].name;

                // sqlite_sequence is the internal table SQLite keeps for AUTOINCREMENT counters,
                // so it is left in place. Every other table is dropped.
                if (!tableName.Equals("sqlite_sequence"))
                {
                    // Single quotes in the table name are doubled so the name stays a single SQL
                    // string literal.
                    var deleteQueryString = $"DROP TABLE '{tableName.Replace("'", "''")}';";
                    var query = _client.Database.ExecuteAsync(deleteQueryString).Result;
                }
            }
        }

        private Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> PlayerFetchTask()
        {
            // Returns the client's players list in an already completed task, without querying the
            // database.
            return Task.FromResult(_client.players);
        }

        private void PerformDbCleanup()
        {
            DeleteEmptySessionsAsync();
            ConvertSessionCreateDateTimeToTicksAsync();
        }

        private async void DeleteEmptySessionsAsync()
        {
            SaveLibrary saveLibrary = ServiceLocator.Instance.SaveLibrary;
            SaveDataModel dataModel = saveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            SettingsDataModel settingsDataModel = (SettingsDataModel)dataModel;

            if(settingsDataModel == null)
            {
                return;
            }

            // A flag saved in the settings data model makes the deletion run only once. If the
            // settings model is missing, the deletion is skipped.
            if(settingsDataModel.deletedEmptySessions)
            {
                return;
            }

            await _client.DeleteEmptySessionsForAllPlayers();

            // The flag is saved only after the client's deletion completes, so a failed deletion
            // is tried again on a later start.
            settingsDataModel.deletedEmptySessions = true;
            saveLibrary.WriteJson(settingsDataModel);
        }

        private async void ConvertSessionCreateDateTimeToTicksAsync()
        {
            await _client.ConvertSessionCreateDateTimeToTicksAsync(nameof(PerformanceSession));
        }

        public bool IsConnected()
        {
            // This returns true when Database is not null.
            return _client.Database != null;
        }

        public class TableName
        {
            public string name { get; set; }
        }

        public class Difference
        {
            private long start =  DateTime.Now.Ticks;
    
            /// <summary>
            /// Returns the whole milliseconds elapsed since construction. Example: 25,000,000 ticks
            /// divided by 10,000 ticks per millisecond gives 2,500.
            /// </summary>
            public long Diff()
            {
                return ((DateTime.Now.Ticks - start)/TimeSpan.TicksPerMillisecond);
            }
        }
    }
}
