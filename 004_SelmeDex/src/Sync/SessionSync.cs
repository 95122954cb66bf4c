/*
 * Queues and replays server-side work for one session: a start, update or delete of the session
 * plus a FIFO queue of per-shot BallSync entries, each with a send, a delete and an optional club
 * sync. SessionSyncs.Sync runs the start or the delete first and awaits it, launches any update
 * alongside, then drains the ball queue one entry at a time, and waits for everything at the end.
 * Completion flags record what is done so SyncPendingCount and later Sync calls skip it, and
 * observers in a dictionary keyed by session or shot Id are notified on success. Cancellation
 * sources are linked from session to ball, and the token, observers and logger are not serialized,
 * so after deserialization RepopulateToken, RepopulateLogger and the syncPool setter must be
 * called before Sync or Cancel.
 */
using SelmeDex.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SelmeDex.Sync
{

    /// <summary>
    /// Holds the pending start, update and delete commands for the session whose key is Id, with
    /// queued ball syncs for its shots; the completion flags and the session GUID are serialized so
    /// unfinished work survives a restart.
    /// </summary>
    public class SessionSyncs<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel,TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization until RepopulateToken runs; Cancel
        /// throws SyncException while it is null, and the start and update paths in Sync read its
        /// Token.
        /// </summary>
        [JsonIgnore]
        public CancellationTokenSource CancellationToken;
        /// <summary>
        /// Session key; also the key used to find this session's observers in syncPool.
        /// </summary>
        public int Id;

        [JsonProperty]
        public bool IsDeleteCompleted = false;

        [JsonProperty]
        public StartSessionCommand startSessionCommand;

        [JsonProperty]
        public DeleteSessionCommand DeleteSessionCommand;

        [JsonProperty]
        public UpdateSessionCommand UpdateSessionCommand;

        /// <summary>
        /// Server GUID of the session, taken from the start result or from the first update or
        /// delete command that brings a non-null value; once set, later values do not replace it,
        /// and the update and delete calls send this field.
        /// </summary>
        [JsonProperty]
        public string _sessionGuid = null;

        [JsonProperty]
        public bool _isUpdateCompleted = false;
        /// <summary>
        /// Processed in enqueue order; Sync only dequeues an entry after its Sync task completes,
        /// so a failing entry stays at the head and is retried first on the next Sync.
        /// </summary>
        public Queue<BallSync<TSessionModel, TShotModel>> ballSyncs = new Queue<BallSync<TSessionModel, TShotModel>>();

        /// <summary>
        /// Observer lists keyed by session Id; OnStartComplete and OnUpdateComplete index it
        /// directly, so it has to be set before a start or update can complete.
        /// </summary>
        [JsonIgnore]
        public Dictionary<int, List<SyncObserver>> syncPool { get; set; }

        [JsonIgnore]
        private Action<string> _loggerAction { get; set; }
        internal int SyncPendingCount => GetSyncPendingCount();

        /// <summary>
        /// Leaves token, observers and logger unset; they must be supplied through RepopulateToken,
        /// RepopulateLogger and syncPool before syncing.
        /// </summary>
        public SessionSyncs() { }

        /// <summary>
        /// The given token source is stored as is, not linked; ball syncs created later link their
        /// own sources to it.
        /// </summary>
        public SessionSyncs(int SessionId, CancellationTokenSource cancellationToken, Dictionary<int, List<SyncObserver>> syncPool, Action<string> loggerAction)
        {
            Id = SessionId;
            this.CancellationToken = cancellationToken;
            this.syncPool = syncPool;
            this._loggerAction = loggerAction;
        }



        /// <summary>
        /// Starts the auth check and the local session load together, awaits both, asks the server
        /// for a new session GUID, then marks the start command done and writes the GUID to the
        /// session, to _sessionGuid and to local storage.
        /// </summary>
        async Task<string> GetStartSessionTask(SyncService<TSessionModel, TShotModel> syncService)
        {
            try
            {

                // Both tasks are started before either is awaited, so the auth check and the
                // database read overlap.
                var authTask = syncService.CheckAuth(startSessionCommand.PlayerId);
                _loggerAction?.Invoke("Send Start Session0 ");
                var sessionTask = syncService.localSessions.GetSessionByPrimaryKey(startSessionCommand.SessionId);

                var auth = await authTask;
                var session = await sessionTask;

                _loggerAction?.Invoke("Send Start Session1: shot count = " + session.Shots.Count + " ");
                // The blocking Result runs on the thread-pool thread from Sync's Task.Run; any
                // failure comes out wrapped in an AggregateException, which is why the catch also
                // looks at InnerException.
                var guid = syncService.sessionsApi.StartSessionAsync(startSessionCommand.PlayerId, session, auth, startSessionCommand.location, CancellationToken.Token).Result;
                // Set right after the server answers, before the local write, so if
                // UpdateSessionGuid fails the start is not sent again.
                startSessionCommand.IsCompleted = true;
                session.SessionGUID = guid;
                _sessionGuid = guid;
                _loggerAction?.Invoke("Send Start Session 2: guid " + session.SessionGUID + " ");
                await syncService.localSessions.UpdateSessionGuid(session);
                
            return guid;
            }
            catch (Exception e)
            {
                // Cancellation is recognised either directly or wrapped one level deep, as happens
                // with the blocking Result above.
                if (e is TaskCanceledException || e.InnerException is TaskCanceledException)
                {
                    _loggerAction?.Invoke($"StartSession: {Id} : Canceled");
                }
                else
                {
                    _loggerAction?.Invoke($"StartSession: {startSessionCommand.SessionId} : Fail | {e.StackTrace}");
                    if (e.InnerException != null)
                    {
                        _loggerAction?.Invoke(e.InnerException.Message ?? "");
                    }
                }
                // After logging, a new plain Exception is thrown; the await in Sync then throws,
                // so that Sync call ends before any update or ball work is started.
                throw new Exception();
            }
        }

        /// <summary>
        /// Counts unfinished work: one each for an incomplete start, update and delete, plus every
        /// queued ball's own count. For example, a start not yet completed, a pending update and
        /// two balls each with one pending send give 1 + 1 + 2 = 4.
        /// </summary>
        int GetSyncPendingCount()
        {
            var count = 0;
            
            if(startSessionCommand != null && !startSessionCommand.IsCompleted)
            {
                count++;
            }
            if(UpdateSessionCommand != null && !_isUpdateCompleted)
            {
                count++;
            }
            if(DeleteSessionCommand != null && !IsDeleteCompleted)
            {
                count++;
            }
            count += ballSyncs.Sum(b => b.SyncPendingCount);
            return count;
        }

        /// <summary>
        /// Passes this session's token source as the ball's parent, so cancelling the session also
        /// cancels the ball's linked source.
        /// </summary>
        public BallSync<TSessionModel, TShotModel> CreateBallSync(TShotModel shot, Dictionary<int, List<SyncObserver>> shotSyncObservers) => new BallSync<TSessionModel, TShotModel>(shot.Id, CancellationToken, shotSyncObservers, _loggerAction);

        /// <summary>
        /// Looks the shot up by Id with a linear scan of the queue; if none is found, a new entry
        /// is created and enqueued through AddBallSync.
        /// </summary>
        internal BallSync<TSessionModel, TShotModel> GetBallSyncOrCreate(TShotModel shot, Dictionary<int, List<SyncObserver>> shotSyncObservers)
        {
            var ballSync = ballSyncs.FirstOrDefault(b => b.Id == shot.Id);
            if (ballSync == null)
            {
                ballSync = CreateBallSync(shot, shotSyncObservers);
                AddBallSync(ballSync);
                return ballSync;
            }
            return ballSync;
        }

        /// <summary>
        /// Replaces any earlier start command; the new one starts with IsCompleted false, so the
        /// next Sync sends it.
        /// </summary>
        public void AddSessionStartCommand(int playerId, int sessionId, string location)
        {
            startSessionCommand = new StartSessionCommand(playerId, sessionId, location);
        }


        /// <summary>
        /// Cancels the session source, then each queued ball explicitly, which also covers ball
        /// sources that RepopulateToken linked to a token other than this one.
        /// </summary>
        public void Cancel()
        {
            if(CancellationToken == null)
            {
                throw new SyncException("CancellationToken should never be null, repopulate the token");
            }
            CancellationToken.Cancel();
            foreach (var b in ballSyncs)
            {
                b.Cancel();
            }
        }
        /// <summary>
        /// Drops the start and update commands and each ball's send and club work; the session
        /// delete command, its flag, _sessionGuid and the balls' delete commands are kept, so
        /// pending deletes still run.
        /// </summary>
        internal void Clear()
        {
            startSessionCommand = null;
            UpdateSessionCommand = null;
            _isUpdateCompleted = false;
            foreach (var b in ballSyncs)
            {
                b.Clear();
            }
        }


        public async Task Sync(SyncService<TSessionModel, TShotModel> syncService)
        {
            _loggerAction?.Invoke($"SyncStart: {Id}");
            // A start and a delete for the same session must not both be pending; the caller has
            // to null the start command, for example with Clear, before a delete reaches Sync.
            if (startSessionCommand != null && DeleteSessionCommand != null)
            {
                throw new SyncException("if a delete task is pending, the start task should of been canceled and null");
            }
            var tasks = new List<Task>();
            if (startSessionCommand != null && !startSessionCommand.IsCompleted)
            {
                // If the token is already cancelled, Task.Run returns a cancelled task without
                // running the delegate, and the await below throws.
                var StartSessionTask = Task.Run(async () => {CancellationToken.Token.ThrowIfCancellationRequested(); return await GetStartSessionTask(syncService).ConfigureAwait(false); }, CancellationToken.Token);
                tasks.Add(StartSessionTask);
                // Awaited at once so the session exists on the server and _sessionGuid is set
                // before the update and ball sends, which need that GUID.
                var guid = await StartSessionTask.ConfigureAwait(false);
                _loggerAction?.Invoke($"StartSession: {Id} : Success");
                OnStartComplete(guid);
            }
            else if (DeleteSessionCommand != null && !IsDeleteCompleted)
            {
                // No token is passed here, and the delete call uses CancellationToken.None, so
                // Cancel does not stop a session delete.
                var DeleteSessionTask = Task.Run(async () => { await GetDeleteSessionTask(syncService);});
                tasks.Add(DeleteSessionTask);
                await DeleteSessionTask;
            }

            if (UpdateSessionCommand != null && !_isUpdateCompleted)
            {
                // Not awaited here; the update runs while the balls are synced and is waited on by
                // the WhenAll at the end.
                var UpdateSessonTask = Task.Run(async() => { CancellationToken.Token.ThrowIfCancellationRequested(); await GetUpdateSessionTask(syncService); }, CancellationToken.Token);
                tasks.Add(UpdateSessonTask);
            }
            // Balls are synced strictly one after another; Peek then Dequeue only after success
            // keeps a failed ball in the queue.
            while (ballSyncs.Count > 0)
            {
                BallSync<TSessionModel, TShotModel> ballSync = ballSyncs.Peek();
                
                var bTask = ballSync.Sync(syncService);
                tasks.Add(bTask);
                await bTask;
                ballSyncs.Dequeue();
            }
            // The start, delete and ball tasks have already completed here, so this mainly waits
            // for the update task and rethrows its failure.
            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Loads auth and the local session in parallel, then sends the new name and notes against
        /// _sessionGuid, blocking until the server call finishes.
        /// </summary>
        private async Task GetUpdateSessionTask(SyncService<TSessionModel, TShotModel> syncService)
        {
            try
            {
                var authTask = syncService.CheckAuth(UpdateSessionCommand.playerId);
                var sessionTask = syncService.localSessions.GetSessionByPrimaryKey(UpdateSessionCommand.sessionId);

                var auth = await authTask;
                var session = await sessionTask;
                
                syncService.sessionsApi.UpdateSession(
                    UpdateSessionCommand.playerId,
                    _sessionGuid,
                    UpdateSessionCommand.name, 
                    UpdateSessionCommand.notes,
                    auth,
                    CancellationToken.Token)
                .Wait();

                OnUpdateComplete();
            }
            catch (Exception e)
            {
                if (e is TaskCanceledException || e.InnerException is TaskCanceledException)
                {
                    _loggerAction?.Invoke($"UpdateSession: {Id} : Canceled");
                }
                else
                {
                    _loggerAction?.Invoke($"UpdateSession: {UpdateSessionCommand.sessionId} : Fail | {e.Message ?? ""}");
                }
                // A plain Exception is thrown after logging, so the WhenAll in Sync fails and
                // _isUpdateCompleted stays false for a retry.
                throw new Exception();
            }
        }

        /// <summary>
        /// Marks the update done, then tells each session observer through Updated with a null
        /// argument.
        /// </summary>
        private void OnUpdateComplete()
        {
            _isUpdateCompleted = true;
            if (syncPool.ContainsKey(Id))
                syncPool[Id].ForEach(s => s.Updated?.Invoke(null));
            _loggerAction?.Invoke($"UpdateSession: {UpdateSessionCommand.sessionId} : Success");
        }

        /// <summary>
        /// AddSessionDeleteCommand only creates a command once _sessionGuid is known, so the GUID
        /// sent here is the one kept in this object, not the copy inside the command.
        /// </summary>
        private async Task GetDeleteSessionTask(SyncService<TSessionModel, TShotModel> syncService)
        {
            try
            {
                var auth = await syncService.CheckAuth(DeleteSessionCommand.PlayerId);

                await syncService.sessionsApi.DeleteSession(DeleteSessionCommand.PlayerId, _sessionGuid, auth, System.Threading.CancellationToken.None);
                // The flag is set before observers run, so SyncPendingCount already excludes the
                // delete when they are called.
                IsDeleteCompleted = true;
                OnDeleteComplete();
            }
            catch (Exception e)
            {
                if (e is TaskCanceledException || e.InnerException is TaskCanceledException)
                {
                    _loggerAction?.Invoke($"DeleteSession: {Id} : Canceled | {e.Message ?? ""}");
                }
                else
                {
                    _loggerAction?.Invoke($"DeleteSession: {DeleteSessionCommand.SessionId} : Fail |{e.Message}");
                }
                throw new Exception();
            }
    
        }

        /// <summary>
        /// Unlike the start and update handlers, this one tolerates a null syncPool.
        /// </summary>
        private void OnDeleteComplete()
        {
            if (syncPool != null && syncPool.ContainsKey(Id))
                syncPool[Id].ForEach(s => s.Deleted?.Invoke());

            _loggerAction?.Invoke($"DeleteSession: {DeleteSessionCommand.SessionId} : Success");
        }

        /// <summary>
        /// Called by Sync after the start succeeds; observers receive the new server GUID through
        /// Created.
        /// </summary>
        internal void OnStartComplete(string guid)
        {
            if (syncPool.ContainsKey(Id))
                syncPool[Id].ForEach(s => s.Created?.Invoke(guid));
        }
        /// <summary>
        /// An existing entry with the same Id loses its send and club work, and the new entry is
        /// enqueued behind it; the older entry stays queued with only its delete command, if it had
        /// one.
        /// </summary>
        internal void AddBallSync(BallSync<TSessionModel, TShotModel> ballSync)
        {
            var bs = ballSyncs.FirstOrDefault(b => b.Id == ballSync.Id);
            if (bs == null)
            {
                ballSyncs.Enqueue(ballSync);
            } else
            {
                bs.Clear();
                ballSyncs.Enqueue(ballSync);
            }
        }

        /// <summary>
        /// Keeps the first non-null GUID. For example, with _sessionGuid null and "g1" passed, "g1"
        /// is stored and a command is built; with both null, no delete command is created.
        /// </summary>
        internal void AddSessionDeleteCommand(int sessionId, int playerId, string sessionGUID)
        {
            if (_sessionGuid == null)
            {
                _sessionGuid = sessionGUID;
            }

            if (_sessionGuid != null)
            {
                // Resetting the flag lets a repeated delete run again on the next Sync.
                IsDeleteCompleted = false;
                DeleteSessionCommand = new DeleteSessionCommand(sessionId, playerId, sessionGUID);
            }
        }


        /// <summary>
        /// Follows the same rule as the delete: the first non-null GUID is kept, and no update
        /// command is created until one is known.
        /// </summary>
        internal void AddSessonUpdateCommand(int sessionPrimaryKey, int playerPrimaryKey, string sessionGuid, string name, string notes)
        {
            if (_sessionGuid == null)
            {
                _sessionGuid = sessionGuid;
            }

            if (_sessionGuid != null)
            {
                _isUpdateCompleted = false;
                UpdateSessionCommand = new UpdateSessionCommand(sessionPrimaryKey, playerPrimaryKey, sessionGuid, name, notes);
            }
        }
        /// <summary>
        /// Builds a new source linked to the given token and gives each ball a source linked to
        /// this new one, so cancelling the outer token reaches the session and every queued ball.
        /// </summary>
        internal void RepopulateToken(CancellationToken cancellationToken)
        {
            CancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            foreach (var b in ballSyncs)
            {
                b.RepopulateToken(CancellationToken.Token);
            }
        }
        /// <summary>
        /// Each ball also passes the logger on to its club sync.
        /// </summary>
        internal void RepopulateLogger(Action<string> loggerAction) {
            _loggerAction = loggerAction;
            foreach (var b in ballSyncs)
            {
                b.RepopulateLogger(_loggerAction);
            }
        }

        /// <summary>
        /// Turns a shot's queued work into a delete. A new entry is enqueued when the shot has
        /// none; otherwise the existing entry is cancelled, its send and club work are cleared, and
        /// it gets the delete command.
        /// </summary>
        internal void DeleteBallSync(int shotId, int sessionId, int playerForeignKey, string shotGuid, Dictionary<int, List<SyncObserver>> shotSyncObservers)
        {
            // The lookup runs on a snapshot list of the queue.
            var ballSync = ballSyncs.ToList().FirstOrDefault(b => b.Id == shotId);
            if (ballSync == null)
            {
                ballSync = new BallSync<TSessionModel, TShotModel>(shotId, CancellationToken, shotSyncObservers, _loggerAction);
                ballSync.AddDeleteBallDataCommand(shotId, sessionId, playerForeignKey, shotGuid);
                ballSyncs.Enqueue(ballSync);
            }
            else
            {
                ballSync.Cancel();
                ballSync.Clear();
                // If this ball already holds a shot GUID from a successful send, that GUID is kept
                // and the shotGuid argument is ignored.
                ballSync.AddDeleteBallDataCommand(shotId, sessionId, playerForeignKey, shotGuid);
            }
        }
    }





    /// <summary>
    /// Pending server work for one shot, keyed by the shot Id: a send, a delete and an optional
    /// club sync, each with its own completion flag.
    /// </summary>
    public class BallSync<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel,TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        public int Id;
        /// <summary>
        /// Kept only to pass to club syncs made by CreateClubSync; RepopulateToken does not change
        /// it.
        /// </summary>
        [JsonIgnore]
        private CancellationTokenSource parentTokenSource;
        [JsonIgnore]
        public CancellationTokenSource CancellationToken;


        /// <summary>
        /// Also set to true when the send fails because the session cannot be found, so that send
        /// is dropped rather than retried.
        /// </summary>
        [JsonProperty] public bool SendBallSuccess = false;
        public bool DeleteShotSuccess { get; set; } = false;

        [JsonProperty]
        public SendBallOrClubSyncCommand SendBallSyncCommand;
        /// <summary>
        /// Set by a successful send, or by the first delete command that brings a non-null GUID.
        /// </summary>
        public string _shotGuid { get; private set; }

        [JsonProperty]
        public SendBallOrClubSyncCommand SendClubSyncCommand;

        [JsonProperty]
        public DeleteShotSyncCommand DeleteShotSyncCommand;

        [JsonProperty]
        public ClubSync<TSessionModel, TShotModel> clubSync;

        [JsonIgnore]
        public Dictionary<int, List<SyncObserver>> syncPool { get; set; }

        [JsonIgnore]
        private Action<string> _loggerAction { get; set; }
        internal int SyncPendingCount => getSyncPendingCount();


        /// <summary>
        /// With a null parent, CancellationToken stays null until RepopulateToken supplies one, and
        /// Sync and Cancel need it set.
        /// </summary>
        public BallSync(int Id, CancellationTokenSource parentTokenSource, Dictionary<int, List<SyncObserver>> shotSyncObservers, Action<string> loggerAction)
        {
            this.Id = Id;
            this.parentTokenSource = parentTokenSource;
            if (parentTokenSource != null)
                CancellationToken = CancellationTokenSource.CreateLinkedTokenSource(parentTokenSource.Token);
            this.syncPool = shotSyncObservers;
            this._loggerAction = loggerAction;
        }

        /// <summary>
        /// Starts the auth check and the local shot load, resolves the session GUID, then posts the
        /// shot, stores the returned shot GUID locally and marks the send complete.
        /// </summary>
        private async Task GetSendBallTask(SyncService<TSessionModel,TShotModel> service)
        {
            var isSessionOk = true;
            try
            {
                var authTask = service.CheckAuth(SendBallSyncCommand.PlayerPrimaryKey);
                var shotTask = service.localShots.GetShotByPrimaryKey(SendBallSyncCommand.ShotPrimaryKey);
                string guid;

                // The inner try only records that the session GUID lookup failed, so the outer
                // catch can mark the send as finished.
                try
                {

                guid = await service.CheckSessionGuid(SendBallSyncCommand.SessionPrimaryKey);
                
                }
                catch (Exception e)
                {
                    isSessionOk = false;
                    throw e;
                }

                var auth = await authTask;
                var shot = await shotTask;

                _loggerAction?.Invoke($"Sending Ball: {SendBallSyncCommand.ShotPrimaryKey} :FK {shot.SessionForeignKey}|sesh primary {SendBallSyncCommand.SessionPrimaryKey}  | GUid {guid}");
                // A skills-challenge shot goes to its own route through the skills challenge API.
                shot.ShotGuid = (SendBallSyncCommand.type == ShotTypes.SKILLSCHALLENGE
                    ? service.skillsChallengeApi.SendShotAsync(shot, guid, auth, SendBallSyncCommand.CallerApplication, CancellationToken.Token)
                    : service.shotsApi.SendBallData(shot, guid, auth, SendBallSyncCommand.CallerApplication, CancellationToken.Token, (response) => {
                    // Only normal shots pass this callback; it forwards the server response to the
                    // notification hook with the player key.
                    service.NotificationCenterPropogation?.Invoke(SendBallSyncCommand.PlayerPrimaryKey, response);
                })).Result;


                // Blocks until the shot with its new GUID is saved locally; the returned value is
                // not used.
                var save = service.localShots.UpdateAsync(shot).Result;
                _shotGuid = shot.ShotGuid;
                OnSendBallComplete(shot);

            }
            catch(Exception e)
            {
                _loggerAction?.Invoke($"Send Ball: {SendBallSyncCommand.ShotPrimaryKey} : SessionPrimary {this.SendBallSyncCommand.SessionPrimaryKey} : Fail | {e.StackTrace}");
                if (e.InnerException != null)
                {
                    _loggerAction?.Invoke(e.InnerException.Message ?? "");
                }
                // Session lookup failures and server SessionNotFound errors set SendBallSuccess,
                // yet the exception is still thrown, so this Sync fails, the ball stays queued,
                // and the next Sync skips the send.
                if (!isSessionOk)
                {
                    _loggerAction?.Invoke($"Send Ball: {SendBallSyncCommand.ShotPrimaryKey} : Cant Find Session = SessionPrimary {this.SendBallSyncCommand.SessionPrimaryKey} : Fail | {e.StackTrace}");
                    SendBallSuccess = true;
                }
                if(e.InnerException?.Message?.Contains("SessionNotFound") == true)
                {
                    SendBallSuccess = true;
                }

                throw new Exception();
            }
        }

        /// <summary>
        /// Deletes the shot on the server by the GUID held in the command; on failure
        /// DeleteShotSuccess stays false so the delete is retried.
        /// </summary>
        private async Task GetDeleteShotTask(SyncService<TSessionModel, TShotModel> service)
        {
            try
            {
                var auth = await service.CheckAuth(DeleteShotSyncCommand.PlayerPrimaryKey);
                _loggerAction?.Invoke($"Delete Ball00: guid>{DeleteShotSyncCommand.ShotGuid}< ");
                var confirmation = service.shotsApi.DeleteShot(DeleteShotSyncCommand.ShotGuid, auth, CancellationToken.Token, (response) => {
                    service.NotificationCenterPropogation?.Invoke(DeleteShotSyncCommand.PlayerPrimaryKey, response);
                }).Result;
                _loggerAction?.Invoke($"Delete Ball01: {confirmation} ");
                onDeleteShotComplete();
            }
            catch (Exception e)
            {
                _loggerAction?.Invoke($"Delete Ball: {DeleteShotSyncCommand.ShotPrimaryKey} : Fail | { e.StackTrace}");
                throw new Exception();
            }
        }

        /// <summary>
        /// Sets the flag before notifying, so observers see the delete as complete.
        /// </summary>
        private void onDeleteShotComplete()
        {
            DeleteShotSuccess = true;
            if (syncPool != null && syncPool.ContainsKey(Id))
                syncPool[Id].ForEach(s => s.Deleted?.Invoke());
            _loggerAction?.Invoke($"Delete Ball: {Id} : Success| FK{DeleteShotSyncCommand.SessionPrimaryKey}");
        }

        /// <summary>
        /// Each part adds one: an unsent send, an unfinished delete and an incomplete club sync;
        /// for example, a send and a club sync both pending give 2.
        /// </summary>
        int getSyncPendingCount()
        {
            var count = 0;
            if (SendBallSyncCommand != null && !SendBallSuccess)
            {
                count++;
            }
            if(DeleteShotSyncCommand != null && !DeleteShotSuccess)
            {
                count++;
            }

            if (clubSync != null && !clubSync.isCompleted())
            {
                count++;
            }
            if (count == 0)
            {
                Console.WriteLine("hmm ball sync shouldnt ever be empty");
            }
            return count;
        }

        public CancellationToken GetCancellationToken() => CancellationToken.Token;

        /// <summary>
        /// Replaces any club sync already attached.
        /// </summary>
        public void AddSendClubData(ClubSync<TSessionModel, TShotModel> clubSync)
        {
            this.clubSync = clubSync;
        }

        /// <summary>
        /// Cancels only this ball's source; the session source is left alone.
        /// </summary>
        public void Cancel()
        {
            if(CancellationToken == null)
            {
                throw new SyncException("cancellation token cannot be null");
            }
            CancellationToken.Cancel();
        }

        /// <summary>
        /// Clears the BallData command is it has been replaced by a new full data command
        /// </summary>
        internal void Clear()
        {
            // The delete command and its flag are left, so a pending delete survives Clear.
            SendBallSyncCommand = null;
            clubSync = null;
        }
        /// <summary>
        /// Send and delete are exclusive within one call, with send first; DeleteBallSync clears
        /// the send before adding a delete, so normally only one is set. The club sync runs after
        /// either.
        /// </summary>
        internal async Task Sync(SyncService<TSessionModel, TShotModel> syncService)
        {
            _loggerAction?.Invoke($"BallSyncStart: {Id} SendBallSyncCommand = {SendBallSyncCommand == null}| SendBallSuccess =={SendBallSuccess}");
            var tasks = new List<Task>();

            if (SendBallSyncCommand != null && !SendBallSuccess)
            {
                // With a cancelled token the task ends cancelled without running, and the await
                // throws.
                var SendBallTask = Task.Run(async () =>  await GetSendBallTask(syncService), CancellationToken.Token);
                tasks.Add(SendBallTask);
                await SendBallTask;
            }
            else if (DeleteShotSyncCommand != null && !DeleteShotSuccess)
            {
                var DeleteBallTask = Task.Run(async () => await GetDeleteShotTask(syncService), CancellationToken.Token);
                tasks.Add(DeleteBallTask);
                await DeleteBallTask;
            }
            // Awaited after the send, so club data follows the shot it belongs to.
            if (clubSync != null && !clubSync.isCompleted())
            {
                var clubTask = clubSync.Sync(syncService);
                tasks.Add(clubTask);
                await clubTask;
            }

            // Goes to the console, not to the injected logger.
            if (tasks.Count == 0)
            {
                Console.WriteLine("sync: ball sync shouldnt ever be empty");
            }
            await Task.WhenAll(tasks);
        }


        /// <summary>
        /// Observers get the new shot GUID through Created.
        /// </summary>
        internal void OnSendBallComplete(TShotModel shot)
        {
            var guid = shot.ShotGuid;
            SendBallSuccess = true;
            if (syncPool != null && syncPool.ContainsKey(Id))
                syncPool[Id].ForEach(s => s.Created?.Invoke(guid));
            _loggerAction?.Invoke($"Send Ball: {Id} : Success| FK{shot.SessionForeignKey} | type: {SendBallSyncCommand.type}");
        }

        /// <summary>
        /// Replaces any earlier send command.
        /// </summary>
        internal void AddSendBallDataCommand(int ShotPrimaryKey, int SessionPrimaryKey, int PlayerPrimaryKey, string CallerApplication, ShotTypes type)
        {
            SendBallSyncCommand = new SendBallOrClubSyncCommand(ShotPrimaryKey, SessionPrimaryKey, PlayerPrimaryKey, CallerApplication, type);
        }

        /// <summary>
        /// Keeps the first non-null shot GUID. For example, after a send stored "A", a call with
        /// "B" builds the command with "A"; with both null, no delete command is created.
        /// </summary>
        internal void AddDeleteBallDataCommand(int ShotPrimaryKey, int SessionPrimaryKey, int PlayerPrimaryKey, string ShotGuid)
        {
            if (_shotGuid == null)
            {
                _shotGuid = ShotGuid;
            }

            if (_shotGuid != null)
            {
                DeleteShotSuccess = false;
                DeleteShotSyncCommand = new DeleteShotSyncCommand(ShotPrimaryKey, SessionPrimaryKey, PlayerPrimaryKey, _shotGuid);
            }
        }

        /// <summary>
        /// The club sync gets the session-level parent source, not this ball's own source.
        /// </summary>
        internal ClubSync<TSessionModel, TShotModel> CreateClubSync(TShotModel shot) => new ClubSync<TSessionModel, TShotModel>(shot.Id, parentTokenSource, syncPool, _loggerAction);

        /// <summary>
        /// The new source is linked to the given session token, and the club sync is linked to this
        /// new source in turn.
        /// </summary>
        internal void RepopulateToken(CancellationToken cancellationToken)
        {
            CancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            if(clubSync != null)
            {
                clubSync.RepopulateToken(CancellationToken.Token);
            }
        }

        /// <summary>
        /// Writes the club's logger field directly; the club's other state is left unchanged.
        /// </summary>
        internal void RepopulateLogger(Action<string> loggerAction)
        {
            _loggerAction = loggerAction;
            if (clubSync != null)
            {
                clubSync._loggerAction = loggerAction;
            }
        }
    }
}
