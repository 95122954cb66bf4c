using SelmeDex;
using SelmeDex.Models;
using SelmeDex.Sync;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;


namespace SelmeDex.Sync
{
    /// <summary>
    /// Tracks one shot's club-data upload. Id is the key used to find waiting observers in the
    /// shared syncPool when the upload succeeds.
    /// </summary>
    public class ClubSync<TSessionModel, TShotModel>
          where TSessionModel : Session<TSessionModel, TShotModel>, new()
          where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {

        [JsonIgnore]
        public CancellationTokenSource CancellationToken;

        public SendBallOrClubSyncCommand SendClubCommand;
        /// <summary>
        /// Unique identifier.
        /// </summary>
        public int Id;

        ///<summary>
        ///This will trigger all callbacks awaiting the completion of this sync event.
        /// </summary>
        [JsonIgnore]
        private Dictionary<int, List<SyncObserver>> syncPool { get; set; }

        #region State
        public bool SendClubSuccess = false;

        [JsonIgnore]
        public Action<string> _loggerAction { private get; set; }
        #endregion

        public ClubSync(int Id, CancellationTokenSource parentTokenSource, Dictionary<int, List<SyncObserver>> syncPool, Action<string> loggerAction)
        {
            this.Id = Id;
            //The CancellationTokenSource is used to provision a mechanism to cancel any parallel processing
            //and we have mostly all of our work happening in aysnc awaits, so this is the token that we
            //can pass on the async await that gives us the ability to cancel any thread at any time.
            if (parentTokenSource != null)
            {
                // The linked source cancels this sync whenever the parent is cancelled. Cancelling
                // it alone leaves the parent running.
                this.CancellationToken = CancellationTokenSource.CreateLinkedTokenSource(new CancellationToken[] { parentTokenSource.Token });
            }
            else
            {
                this.CancellationToken = new CancellationTokenSource();
            }

            this.syncPool = syncPool;
            this._loggerAction = loggerAction;
        }

        /// <summary>
        /// Completion means only that the success flag is set, so a failed run leaves this false.
        /// </summary>
        internal bool isCompleted()
        {
            return SendClubSuccess;
        }

        public void SetClubTaskCommand(int ShotPrimaryKey, int SessionPrimaryKey, int PlayerPrimaryKey, string CallerApplication)
        {
            // Club syncs always use ShotTypes.DEFAULT. Call this before Sync, because the send
            // reads its keys from SendClubCommand.
            SendClubCommand = new SendBallOrClubSyncCommand(ShotPrimaryKey, SessionPrimaryKey, PlayerPrimaryKey, CallerApplication, ShotTypes.DEFAULT);
        }

        /// <summary>
        /// Sends Club Data and gives back a guid once finished - sets club sync success to true
        /// </summary>
        /// <param name="syncService"></param>
        async Task GetSendClubTask(SyncService<TSessionModel,TShotModel> syncService)
        {
            try
            {
                //call async calls concurrently and wait for them to complete
                Task<string> authTask = syncService.CheckAuth(SendClubCommand.PlayerPrimaryKey);
                // All three lookups start before any await, so they run concurrently. The await
                // order below does not make them run one after another.
                Task<string> guidTask = syncService.CheckSessionGuid(SendClubCommand.SessionPrimaryKey);
                Task<TShotModel> shotTask = syncService.localShots.GetShotByPrimaryKey(SendClubCommand.ShotPrimaryKey);
                var shot = await shotTask;
                var sessionGuid = await guidTask;
                var auth = await authTask;

                _loggerAction?.Invoke($"Send Club Start1: {SendClubCommand.ShotPrimaryKey} :FK {shot.SessionForeignKey}| sessionPK {SendClubCommand.SessionPrimaryKey}| guid {shot.ShotGuid} ");

                // Club data is only sent for a shot that already has a guid. Without one, this
                // throws before any network call.
                if (string.IsNullOrEmpty(shot.ShotGuid))
                {
                    throw new SyncException("Cant send club data without ball guid");
                }

                _loggerAction?.Invoke($"Send Club Start2: shot id {shot.Id}|ballspeed {shot.BallData.BallSpeed_MS}|clubSpeed {shot.ClubData.ClubSpeed_MS} | sessionGuid >{sessionGuid}<");

                // Responses passed to the error callback are forwarded to the notification center
                // under this player's key.
                var clubGuid = syncService.shotsApi.SendClubData(shot, sessionGuid, auth, CancellationToken.Token, (response) => { syncService.NotificationCenterPropogation?.Invoke(SendClubCommand.PlayerPrimaryKey, response); }).Result;
                // Observers are notified only after both the send and the local save finish. A
                // throw in either one skips OnClubSyncComplete, so SendClubSuccess stays false.
                var save = syncService.localShots.UpdateAsync(shot).Result;
                OnClubSyncComplete(clubGuid);
            }
            catch (Exception e)
            {
                _loggerAction?.Invoke($"Send Club: {Id} : Fail | {e.StackTrace}");
                if (e.InnerException != null)
                {
                    _loggerAction?.Invoke(e.InnerException.Message ?? "");
                }

                // Every failure is logged here and then rethrown to the code awaiting Sync.
                throw new Exception();
            }
        }

        /// <summary>
        /// Sets the flag first, then calls Updated with the club guid on every observer registered
        /// under this Id. If the Id has no entry, it only logs.
        /// </summary>
        internal void OnClubSyncComplete(string clubGuid )
        {
            SendClubSuccess = true;
            if (this.syncPool != null && syncPool.ContainsKey(Id))
            {
                this.syncPool[Id].ForEach(s => s.Updated?.Invoke(clubGuid));
            }

            _loggerAction?.Invoke($"Send Club: {Id} : Success");
        }
      

        internal async Task Sync(SyncService<TSessionModel,TShotModel> syncService)
        {
            // Runs the send on the thread pool under this sync's token. If the token is already
            // cancelled before the task starts, the await throws a cancellation exception.
            await Task.Run(async () => await GetSendClubTask(syncService), CancellationToken.Token);
        }

        /// <summary>
        /// Replaces the token source with a new one linked to the given token, so later syncs
        /// follow that token instead.
        /// </summary>
        internal void RepopulateToken(CancellationToken token)
        {
            this.CancellationToken = CancellationTokenSource.CreateLinkedTokenSource(new CancellationToken[] { token });
        }
    }
}
