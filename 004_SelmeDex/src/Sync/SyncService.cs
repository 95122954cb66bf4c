/*
 * Keeps a per-session queue of pending sync work for sessions and shots, saves it through local
 * storage and pushes it to the backend APIs on a background loop. Create wires in the APIs and
 * local tables, then Initialize reloads the saved queue and reattaches cancellation tokens and
 * observers. The Add, Delete and Cancel methods change the queue under queueLock and mostly save
 * it at once. StartAsync runs SyncAsync repeatedly on its own thread until the master token is
 * cancelled. Each SessionSyncs entry runs its own commands and reports to the shared observer
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelmeDex;
using SelmeDex.Apis;
using SelmeDex.Apis.Zenlanix;
using SelmeDex.Models;
using Newtonsoft.Json;
using System.Threading;
using RestSharp;
using System.Runtime.CompilerServices;
using SQLite;

namespace SelmeDex.Sync
{
    public class SyncService<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {

        /// <summary>
        /// Source of the saved queue on Initialize and target of every SaveQueue call; Create must
        /// set it before anything reads or saves the queue.
        /// </summary>
        ISyncLocalStorage<TSessionModel, TShotModel> _storage { get; set; }

        Players<TSessionModel, TShotModel> localPlayers;
        public Sessions<TSessionModel, TShotModel> localSessions;
        public Shots<TSessionModel, TShotModel> localShots;
        public ISessionsWithAuthCenter<TSessionModel, TShotModel> sessionsApi;
        public IShotsApi<TSessionModel, TShotModel> shotsApi;
        internal ISkillsChallengeApi<TSessionModel, TShotModel> skillsChallengeApi;

        public TaskFactory taskFactory;


        private Action<string> _loggerActionWrapper;

        /// <summary>
        /// for logging info, add to queue count at the end
        /// </summary>
        public Action<string> LoggerAction
        {
            private get { return _loggerActionWrapper; }
            // Stores a wrapper rather than the given delegate, so every log line gets the current
            // queue size appended, and then pushes the wrapper to every queued session. With
            // pending counts of 3 and 2, "Queue saved" is passed on as "Queue saved | Sync Queue:
            // 5". The wrapper is built even when value is null and then does nothing.
            set
            {
                _loggerActionWrapper = (log) =>
                {
                    value?.Invoke($"{log} | Sync Queue: {QueueCount}");
                };
                repopulateLoggerAction();
            }
        }

        /// <summary>
        /// for binding a method to update a view
        /// when it recieves a response from a previous session.
        /// </summary>
        public Action<int, IRestResponse> NotificationCenterPropogation;


        /// <summary>
        /// Sums the pending commands of every queued session. It takes queueLock, which is
        /// re-entrant on the same thread, so logging from inside a locked section can call it
        /// safely.
        /// </summary>
        public int QueueCount { get { lock (queueLock) return queue.Values.Sum(q => q.SyncPendingCount); } }



        private Task syncingTask;
        private Thread syncThread;



        #region constructor's
        public static async Task<SyncService<TSessionModel, TShotModel>> Create(
        ISessionsWithAuthCenter<TSessionModel, TShotModel> sessionsApi,
        IShotsApi<TSessionModel, TShotModel> shotsApi,
        Players<TSessionModel, TShotModel> localPlayers,
        ISkillsChallengeApi<TSessionModel, TShotModel> skillsChallengeApi,

        Sessions<TSessionModel, TShotModel> localSessions,
        Shots<TSessionModel, TShotModel> localShots,

        ISyncLocalStorage<TSessionModel, TShotModel> storage
        )
        {
            var service = new SyncService<TSessionModel, TShotModel>();

            service._storage = storage;
            service.sessionsApi = sessionsApi;
            service.shotsApi = shotsApi;
            service.localSessions = localSessions;
            service.localShots = localShots;
            service.localPlayers = localPlayers;
            service.skillsChallengeApi = skillsChallengeApi;
            // Must run after storage is assigned, because Initialize replaces the queue with the
            // one read from storage.
            await service.Initialize();

            return service;
        }

        /// <summary>
        /// loads previous Queue and repopulates the cancellation tokens
        /// </summary>
        /// <returns></returns>
        public async Task Initialize()
        {

            // Replaces the in-memory queue, so entries added before Initialize are dropped.
            queue = _storage.GetSyncStore();

            foreach (var sync in queue.Values.ToList())
            {
                // Loaded entries get tokens linked to this service's master source, so Cancel also
                // stops reloaded work.
                sync.RepopulateToken(masterTokenSource.Token);
                // Observers are not stored with the queue: loaded entries report to this service's.
                sync.syncPool = sessionSyncObservers;
                sync.ballSyncs.ToList().ForEach(b => b.syncPool = shotSyncObservers);
            }

        }
        #endregion




        #region syncService Properties

        /// <summary>
        /// Filled only by AddSessionToOfflineAvailablity, alongside OfflineSessions.
        /// </summary>
        public List<SyncRecord> syncRecords { get; set; } = new List<SyncRecord>();
        public HashSet<string> OfflineSessions { get; set; } = new HashSet<string>();


        // Data storage
        public Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> queue = new Dictionary<int, SessionSyncs<TSessionModel, TShotModel>>();
        /// <summary>
        /// Guards queue. The observer dictionaries and offline sets are not locked by it.
        /// </summary>
        private readonly object queueLock = new object();


        // stuff to TalkToUi, these notify the Ui when something get's synced
        public Dictionary<int, List<SyncObserver>> sessionSyncObservers = new Dictionary<int, List<SyncObserver>>();
        public Dictionary<int, List<SyncObserver>> shotSyncObservers = new Dictionary<int, List<SyncObserver>>();


        /// <summary>
        /// True only while syncingTask exists and has status Running; false while it is null.
        /// </summary>
        public bool IsSyncing { get => syncingTask != null && syncingTask.Status.Equals(TaskStatus.Running); }

        // cancellation
        CancellationTokenSource masterTokenSource = new CancellationTokenSource();

        #endregion






        /// <summary>
        /// Leaves every dependency unset; Create is the path that assigns them and loads the queue.
        /// </summary>
        public SyncService()
        {
        }

        /// <summary>
        /// Ignores the connection it is given and sets nothing.
        /// </summary>
        public SyncService(SQLiteAsyncConn db)
        {
        }





        /// <summary>
        /// Creates the list on the first observer for an id, so several observers can watch the
        /// same session.
        /// </summary>
        public void AddSessionSyncObserver(int Id, SyncObserver syncObserver)
        {

            if (!sessionSyncObservers.ContainsKey(Id))
            {
                sessionSyncObservers.Add(Id, new List<SyncObserver>());
            }
            sessionSyncObservers[Id].Add(syncObserver);
        }



        public async Task SyncAsync()
        {
            // Taken once per pass, so a cancel during the pass is seen at the next entry's check,
            // not in the middle of a running Sync.
            var token = masterTokenSource.Token;
            await Task.Run(async () =>
            {
                List<Task> posts = new List<Task>();
                bool firstFailure = false;
                List<SessionSyncs<TSessionModel, TShotModel>> pending;
                // Works on a snapshot so sessions can be added or removed while the pass runs
                // without breaking the loop.
                lock (queueLock) pending = queue.Values.ToList();
                foreach (var sessionSync in pending)
                {
                    try
                    {
                        token.ThrowIfCancellationRequested();

                        // Once one session's start request has failed in this pass, later sessions
                        // whose start command is still incomplete are skipped until the next pass.
                        // Sessions that have already started still sync.
                        if (sessionSync.startSessionCommand != null &&
                        !sessionSync.startSessionCommand.IsCompleted &&
                        firstFailure)
                        {
                            //if first request failed then 
                            continue;
                        }

                        if (sessionSync.SyncPendingCount > 0)
                        {

                            // The continuation runs whether Sync succeeded or faulted, so the
                            // queue is saved after every attempt and keeps whatever progress was
                            // made.
                            Task response = sessionSync.Sync(this)
                            .ContinueWith(taskResult =>
                            {
                                LoggerAction?.Invoke($" b4 save isFaulted = {taskResult.IsFaulted}");
                                SaveQueue();
                            });


                            posts.Add(response);
                            // Sessions waiting on their start command are awaited one at a time,
                            // so firstFailure is known before the next session is looked at. The
                            // rest run in parallel and are awaited together below.
                            if (sessionSync.startSessionCommand != null && !sessionSync.startSessionCommand.IsCompleted)
                            {
                                try
                                {
                                    await response;
                                }
                                catch (Exception ex)
                                {
                                    //if Sync failed we want to get the checksessionSync with the next sync,
                                    //this request failed due to the session being missing on the backend
                                    LoggerAction?.Invoke($"session error 0 {ex.Message}");
                                    firstFailure = true;
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerAction?.Invoke($"session error {ex.Message}");
                    }


                }

                try
                {
                    await Task.WhenAll(posts);
                    // The pause of one second limits how often StartAsync's loop polls the
                    // backend, even when nothing is pending.
                    await Task.Delay(1000);

                }
                catch (Exception e)
                {
                    LoggerAction?.Invoke($"sync stopped {e.Message}");

                    await Task.Delay(1000);
                }


            }, token);
        }




        // repopulates the logger of every session sync
        private void repopulateLoggerAction()
        {
            List<SessionSyncs<TSessionModel, TShotModel>> current;
            lock (queueLock) current = queue.Values.ToList();
            foreach (var sessionSync in current)
            {
                sessionSync.RepopulateLogger(LoggerAction);
            }
        }




        //https://learn.microsoft.com/en-us/dotnet/standard/parallel-programming/how-to-cancel-a-task-and-its-children
        public void StartAsync()
        {
            // A dedicated thread blocks on each pass, so passes never overlap. The loop ends when
            // the master token is cancelled or when an exception escapes Wait.
            syncThread = new Thread(() =>
            {

                Thread.CurrentThread.IsBackground = true;
                try
                {
                    while (true)
                    {
                        // Poll on this property if you have to do
                        // other cleanup before throwing.
                        masterTokenSource.Token.ThrowIfCancellationRequested();
                        // Wait wraps failures in AggregateException, which is caught below and
                        // logged once, ending the loop.
                        this.SyncAsync().Wait();

                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (AggregateException e)
                {
                    LoggerAction?.Invoke($"sync stopped {e.Message}");
                }
            });

            syncThread.Start();

        }

        /// <summary>
        /// Cancels the master token, which also cancels every token linked to it from
        /// AddCreateSession and Initialize.
        /// </summary>
        public void Cancel()
        {

            masterTokenSource.Cancel();
            if(syncThread != null)
                syncThread.Abort();
        }

        [Obsolete]
        internal async Task AddSessionToOfflineAvailablity(TSessionModel session)
        {
            // Only sessions that already have a backend GUID can be marked offline.
            if (session.SessionGUID == null)
            {
                throw new Exception("must be an online session");
            }

            var syncable = new OfflineSession()
            {
                Type = "Session",
                Guid = session.SessionGUID
            };


            var record = new SyncRecord()
            {
                Type = "Session",
                Guid = session.SessionGUID
            };
            // Only the GUID is kept; the OfflineSession object is built just to carry it.
            OfflineSessions.Add(syncable.Guid);
            syncRecords.Add(record);

        }


        public bool IsSessionOffline(string guid)
        {
            return OfflineSessions.Contains(guid);
        }







    #region UpdateSession
    /// <summary>
    /// Queues the first command for a new session. Its token is linked to the master source, so
    /// cancelling the service cancels it too.
    /// </summary>
    public void AddCreateSession(TSessionModel session, FsxLivePlayer<TSessionModel, TShotModel> player, string location, Action<string> StartSessionAction = null)
    {
        CancellationTokenSource localToken = CancellationTokenSource.CreateLinkedTokenSource(masterTokenSource.Token);


        lock (queueLock)
        {
            // Each session id may hold one queue entry. Calling this again for the same id throws
            // and leaves the existing entry as it was.
            if (queue.ContainsKey(session.Id))
            {
                throw new SyncException("how can a session be started twice?");
            }
            SessionSyncs<TSessionModel, TShotModel> sessionSync = new SessionSyncs<TSessionModel, TShotModel>(session.Id, localToken, sessionSyncObservers, LoggerAction);

            sessionSync.AddSessionStartCommand(player.ID, session.Id, location);


            queue.Add(session.Id, sessionSync);
            LoggerAction?.Invoke($"Session Start Sync Added: {session.Id}");
            sessionSync.RepopulateLogger(LoggerAction);

            SaveQueue();
        }
    }

    #endregion

    #region


    /// <summary>
    /// Adds an update to an existing or new entry. Unlike most other mutators it does not save the
    /// queue.
    /// </summary>
    internal void AddUpdateSession(TSessionModel session)
    {
        lock (queueLock)
        {
            var sessionSync = CreateOrGetSessionSync(session);
            sessionSync.AddSessonUpdateCommand(session.Id, session.PlayerForeignKey, session.SessionGUID, session.Name, session.Notes);
            sessionSync.RepopulateLogger(LoggerAction);
            LoggerAction?.Invoke($"Session Update Sync Added: {session.Id}");
        }
    }

    public void CancelPlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
    {
        // A set of the player's session ids, so each queue key is checked quickly.
        var sessIds = new HashSet<int>(player.sessions.Select(s => s.Id));
        lock (queueLock)
        {
            queue
                .Where(pair => sessIds.Contains(pair.Key))
                .Select(pair => pair.Value).ToList()
                .ForEach(sync =>
                {
                    // Cancels running work first and then clears pending commands. The entries
                    // stay in the queue with nothing left to do.
                    sync.Cancel();
                    sync.Clear();
                });

            SaveQueue();
        }
    }

    public void DeleteSession(TSessionModel session)
    {
        lock (queueLock)
        {
            var sessionSync = CreateOrGetSessionSync(session);
            // Drops pending work for the session before queuing the delete, so a delete is never
            // followed by stale creates or updates for the same session.
            sessionSync.Cancel();
            sessionSync.Clear();
            sessionSync.AddSessionDeleteCommand(session.Id, session.PlayerForeignKey, session.SessionGUID);
            sessionSync.RepopulateLogger(LoggerAction);
            LoggerAction?.Invoke($"Session Delete Sync Added: {session.Id}");
            SaveQueue();
        }
    }

    #endregion






    #region

    /// <summary>
    /// Same rule as AddSessionSyncObserver, keyed here by shot id.
    /// </summary>
    internal void AddShotSyncObserver(int id, SyncObserver syncObserver)
    {

        if (!shotSyncObservers.ContainsKey(id))
        {
            shotSyncObservers.Add(id, new List<SyncObserver>());
        }
        shotSyncObservers[id].Add(syncObserver);
    }

    #endregion










    #region in porgress

    /// <summary>
    /// Queues sending a shot's ball data under its session's entry and creates the entry if needed.
    /// With checkClub the shot's club data is queued under the same ball sync.
    /// </summary>
    public void AddBallSync(TShotModel shot, TSessionModel session, FsxLivePlayer<TSessionModel, TShotModel> player, string callerApplication, ShotTypes type, bool checkClub = false)
    {
        lock (queueLock)
        {
        var sessionSync = CreateOrGetSessionSync(session);

        // The new ball sync reports to shotSyncObservers, which are passed in here because
        // observers are not kept with the saved queue.
        BallSync<TSessionModel, TShotModel> ballSync = sessionSync.CreateBallSync(shot, shotSyncObservers);
        ballSync.AddSendBallDataCommand(shot.Id, session.Id, player.ID, callerApplication, type);


        sessionSync.AddBallSync(ballSync);

        LoggerAction?.Invoke(String.Format($"Ball Sync Added: {shot.Id} |FK {shot.SessionForeignKey}"));

        if (checkClub)
        {

            var clubScyc = ballSync.CreateClubSync(shot);
            clubScyc.SetClubTaskCommand(shot.Id, session.Id, player.ID, callerApplication);
            ballSync.AddSendClubData(clubScyc);
            sessionSync.RepopulateLogger(LoggerAction);
            LoggerAction?.Invoke($"Club Sync Added: " +
                $"shot id {shot.Id}|ballspeed {shot.BallData.BallSpeed_MS}" +
                $"|clubSpeed {shot.ClubData.ClubSpeed_MS}");
        }


        SaveQueue();
        }

    }



    /// <summary>
    /// used to generate club syncs after the fact. SplashApi checkClub generates it at runtime for most cases
    /// </summary>
    /// <param name="shot"></param>
    /// <param name="session"></param>
    /// <param name="player"></param>
    /// <param name="callerApplication"></param>
    internal void AddClubSync(TShotModel shot, TSessionModel session, FsxLivePlayer<TSessionModel, TShotModel> player, string callerApplication)
    {
        // Unlike AddBallSync, this reuses the shot's existing ball sync when one exists, so club
        // data can be queued later for a shot that was already sent.
        lock (queueLock)
        {
        var sessionSync = CreateOrGetSessionSync(session);

        BallSync<TSessionModel, TShotModel> ballSync = sessionSync.GetBallSyncOrCreate(shot, shotSyncObservers);

        var clubScyc = ballSync.CreateClubSync(shot);
        clubScyc.SetClubTaskCommand(shot.Id, session.Id, player.ID, callerApplication);
        ballSync.AddSendClubData(clubScyc);
        sessionSync.RepopulateLogger(LoggerAction);
        LoggerAction?.Invoke($"Club Sync Added: " +
            $"shot id {shot.Id}|ballspeed {shot.BallData.BallSpeed_MS}" +
            $"|clubSpeed {shot.ClubData.ClubSpeed_MS}");

        SaveQueue();
        }
    }

    #endregion





    #region Delete








    /// <summary>
    /// Blocks until storage finishes writing. It takes queueLock again, which works from callers
    /// that already hold it because the lock is re-entrant.
    /// </summary>
    private void SaveQueue()
    {
        lock (queueLock)
            _storage.SaveQueueAsync(queue).Wait();
        LoggerAction?.Invoke("Queue saved");
    }

    /// <summary>
    /// Clears the local sync store.
    /// </summary>
    public void Clear()
    {
        // Clears only the stored copy; the in-memory queue is left as it is.
        _storage.Clear();

    }

    #endregion





    #region helper methods


    /// <summary>
    /// Callers must hold queueLock. A new entry gets its own CancellationTokenSource that is not
    /// linked to the master token, and the queue is not saved here.
    /// </summary>
    private SessionSyncs<TSessionModel, TShotModel> CreateOrGetSessionSync(TSessionModel session)
    {
        if (queue.ContainsKey(session.Id))
        {
            return queue[session.Id];
        }
        else
        {
            SessionSyncs<TSessionModel, TShotModel> sessionSync = new SessionSyncs<TSessionModel, TShotModel>(session.Id, new CancellationTokenSource(), sessionSyncObservers, LoggerAction);
            queue.Add(session.Id, sessionSync);
            return sessionSync;
        }

    }
    private async Task<string> CheckBallGuid(int id)
    {
        // Looks up the shot by local primary key and returns its GUID as currently stored.
        var shot = await localShots.GetShotByPrimaryKey(id);
        return shot.ShotGuid;
    }
    /// <summary>
    /// Returns the session's stored backend GUID, so queued commands can use it once the session
    /// has been created remotely.
    /// </summary>
    internal async Task<string> CheckSessionGuid(int id)
    {
        var session = await localSessions.GetSessionByPrimaryKey(id);
        return session.SessionGUID;
    }
    /// <summary>
    /// Reads the player without related rows and returns only the stored auth token.
    /// </summary>
    internal async Task<string> CheckAuth(int playerId)
    {
        var player = await localPlayers.GetPlayerByPrimaryKeyNonRecursive(playerId);
        return player.authToken;
    }




    /// <summary>
    /// Reaches the session through the shot's session reference, so that reference must be loaded
    /// before calling.
    /// </summary>
    internal void DeleteShot(TShotModel shot)
    {


        lock (queueLock)
        {
            // remove existing work
            var sessionSync = CreateOrGetSessionSync(shot.session);


            // Hands the removal to the session entry together with the observers, so the entry can
            // replace the shot's pending work with a delete.
            sessionSync.DeleteBallSync(shot.Id, shot.session.Id, shot.session.PlayerForeignKey, shot.ShotGuid, shotSyncObservers);
            sessionSync.RepopulateLogger(LoggerAction);
            LoggerAction?.Invoke($"Ball Delete Sync Added: {shot.Id}");

            SaveQueue();
        }
    }


    #endregion
}

    /// <summary>
    /// Holds what is needed to start a session remotely. SyncAsync reads IsCompleted to decide
    /// whether to await a session or skip it after an earlier start failed.
    /// </summary>
    public class StartSessionCommand
    {
        public int PlayerId;
        public int SessionId;
        public string location;

        /// <summary>
        /// Stays false until the start request is marked done, and while false the session's sync
        /// is awaited in sequence.
        /// </summary>
        public bool IsCompleted = false;

        /// <summary>
        /// Leaves every field at its default.
        /// </summary>
        public StartSessionCommand()
        {

        }

        public StartSessionCommand(int playerId, int SessionId, string location)
        {
            this.PlayerId = playerId;
            this.SessionId = SessionId;
            this.location = location;
        }

    }
}
