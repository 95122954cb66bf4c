/*
 * Sits between the app and a SelmeDexController database client, and keeps the in-memory player,
 * session, shot group and shot model in step with it. The active player, session, group and shot
 * are held by a PerformanceActiveDataTargetManager, which this class reads and writes. Most add,
 * edit, delete and set-active calls change the model first, then push the changed object to the
 * matching Rx subject or C# event, then persist it through the controller.
 * InitializeClientController must run before anything that touches ClientController. Initialize
 * hooks the active player's session collection so OnSessionsChanged fires on each change.
 */
using SelmeDex;
using Newtonsoft.Json;
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Sessions.sessions.AdditionalModel;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;
using Utils;
using static Zenlanix.Tools.Logger;
using Logger = Zenlanix.Tools.Logger;

namespace DataSystem {
    /// <summary>
    /// Implements the three data-source interfaces. Every ISessionDAActionHandler method routes
    /// into the public methods below, apart from SetShotEnabled and the two comparison toggles.
    /// </summary>
    public class DataSystemFacade : ISessionDAActionHandler, ISessionRepoDataSource, ITargetModeDataSource 
    {
        /// <summary>
        /// BehaviorSubjects replay their latest value to each new subscriber. Because they start
        /// with null, a fresh subscriber first receives null until something real is pushed.
        /// </summary>
        private BehaviorSubject<PerformanceShot> _onActiveShotSubject = new BehaviorSubject<PerformanceShot>(null);
        private BehaviorSubject<PerformanceSession> _onActiveSessionSubject = new BehaviorSubject<PerformanceSession>(null);
        private BehaviorSubject<ShotGroup> _onActiveShotGroupSubject = new BehaviorSubject<ShotGroup>(null);

        private BehaviorSubject<PerformanceSession> _onEditSessionSubject = new BehaviorSubject<PerformanceSession>(null);
        private BehaviorSubject<PerformanceShot> _onEditShotSubject = new BehaviorSubject<PerformanceShot>(null);
        private BehaviorSubject<ShotGroup> _onEditShotGroupSubject = new BehaviorSubject<ShotGroup>(null);

        private BehaviorSubject<PerformanceSession> _onDeleteSessionSubject = new BehaviorSubject<PerformanceSession>(null);
        private BehaviorSubject<PerformanceShot> _onDeleteShotSubject = new BehaviorSubject<PerformanceShot>(null);
        private BehaviorSubject<ShotGroup> _onDeleteShotGroupSubject = new BehaviorSubject<ShotGroup>(null);
        private BehaviorSubject<ShotGroup> _onDeleteShotGroupFromSessionSubject = new BehaviorSubject<ShotGroup>(null);

        private BehaviorSubject<PerformanceShot> _onAddShotSubject = new BehaviorSubject<PerformanceShot>(null);
        private BehaviorSubject<ShotGroup> _onAddShotGroupToSessionSubject = new BehaviorSubject<ShotGroup>(null);
        private BehaviorSubject<ShotGroup> _onSetActiveTargetModeGroupSubject = new BehaviorSubject<ShotGroup>(null);

        /// <summary>
        /// A plain Subject, unlike the fields above. Subscribers only see shots added after they
        /// subscribe, and get no replayed or initial null value.
        /// </summary>
        private Subject<PerformanceShot> _onAddNewShotToGroupSubject = new Subject<PerformanceShot>();

        /// <summary>
        /// Raised with a ToList snapshot of the active player's sessions each time the hooked
        /// session collection changes (see SessionsCollectionChanged).
        /// </summary>
        public Action<List<PerformanceSession>> OnSessionsChanged;

        public EventHandler<PerformanceShot> OnShotCreated;
        public EventHandler<ShotGroup> OnShotGroupCreated;
        public EventHandler<PerformanceSession> OnSessionCreated;

        public EventHandler<FsxLivePlayer<PerformanceSession, PerformanceShot>> OnPlayerCreated;

        public PerformanceActiveDataTargetManager ActiveManager { get; set; }
        public SelmeDexController ClientController { get; private set; }
        public Action<PerformanceSession> OnActiveSessionChanged { get; private set; }

        /// <summary>
        /// Compared against each tag's tagGroup.tagGroupName in SetActiveShotGroup to detect a
        /// target-practice group.
        /// </summary>
        private const string TargetPracticeGroupName = "TargetPractice";
        private const string FacadeEventMessage = "FacadeCall";
        /// <summary>
        /// Default names used when CreatePlayer or AddTestSession builds a first session and group.
        /// </summary>
        private const string SessionLabel = "Session 001";
        private const string ClubLabel = "Club 001";

        /// <summary>
        /// Starts false. Initialize and every SetActiveShotGroup call set it to true, and
        /// SetActiveShotGroup reads it in its target-practice branch.
        /// </summary>
        public bool NotRecoveringSession = false;


        #region ISessionRepoDataSource INTERACE
        /// <summary>
        /// The Observable.Create body runs synchronously when Subscribe is called. It only flips
        /// the flag and emits an edit, without recalculating comparisons or persisting, unlike the
        /// public SetShotEnabled.
        /// </summary>
        void ISessionDAActionHandler.SetShotEnabled(PerformanceShot shot, bool isEnabled)
        {
            Observable.Create<Unit>(observer => {
                shot.Enabled = isEnabled;
                _onEditShotSubject.OnNext(shot);
                observer.OnCompleted();
                return Disposable.Empty;
            }).Subscribe();
        }

        void ISessionDAActionHandler.SetActiveShot(PerformanceShot shot)
        {
            // Unlike the public SetActiveShot, whose default is false, this passes
            // shouldRecalculate = true.
            SetActiveShot(shot, true);
        }

        void ISessionDAActionHandler.SetActiveShotGroup(ShotGroup shotGroup)
        {
            SetActiveShotGroup(shotGroup, true, true);
        }

        void ISessionDAActionHandler.DeleteActiveShotGroup(ShotGroup shotGroup)
        {
            DeleteShotGroup(shotGroup);
        }

        void ISessionDAActionHandler.DeleteShot(PerformanceShot shot)
        {
            DeleteShot(shot);
        }

        void ISessionDAActionHandler.EnableShotGroupForComparison(ShotGroup shotGroup, bool isEnabled)
        {
            // The comparison system is told first, and only then is the group's own Enabled flag
            // updated to match.
            ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(shotGroup, isEnabled);
            shotGroup.Enabled = isEnabled;
        }

        void ISessionDAActionHandler.EnableSessionForComparison(PerformanceSession session, bool isEnabled)
        {
            ServiceLocator.Instance.ComparisonSystem.SetSessionEnabledForComparison(session, isEnabled);
        }

        //active values
        IObservable<PerformanceShot> ISessionRepoDataSource.OnActiveShotObservable => _onActiveShotSubject.AsObservable();
        IObservable<PerformanceSession> ISessionRepoDataSource.OnActiveSessionObservable => _onActiveSessionSubject.AsObservable();
        IObservable<ShotGroup> ISessionRepoDataSource.OnActiveShotGroupObservable => _onActiveShotGroupSubject.AsObservable();

        //adding values
        IObservable<PerformanceShot> ISessionRepoDataSource.OnAddShotObservable => _onAddShotSubject.AsObservable();
        IObservable<ShotGroup> ISessionRepoDataSource.OnAddShotGroupToSessionObservable => _onAddShotGroupToSessionSubject.AsObservable();

        //editing values
        IObservable<PerformanceSession> ISessionRepoDataSource.OnEditSessionObservable => _onEditSessionSubject.AsObservable();
        IObservable<PerformanceShot> ISessionRepoDataSource.OnEditShotObservable => _onEditShotSubject.AsObservable();
        IObservable<ShotGroup> ISessionRepoDataSource.OnEditShotGroupObservable => _onEditShotGroupSubject.AsObservable();

        //deleting values
        IObservable<PerformanceSession> ISessionRepoDataSource.OnDeleteSessionObservable => _onDeleteSessionSubject.AsObservable();
        IObservable<PerformanceShot> ISessionRepoDataSource.OnDeleteShotObservable => _onDeleteShotSubject.AsObservable();
        IObservable<ShotGroup> ISessionRepoDataSource.OnDeleteShotGroupObservable => _onDeleteShotGroupSubject.AsObservable();
        IObservable<ShotGroup> ISessionRepoDataSource.OnDeleteShotGroupFromSessionObservable => _onDeleteShotGroupFromSessionSubject.AsObservable();

        //target mode
        public IObservable<ShotGroup> OnSetActiveTargetModeGroupObservable => _onSetActiveTargetModeGroupSubject.AsObservable();

        public IObservable<PerformanceShot> OnAddNewShotToGroupObservable => _onAddNewShotToGroupSubject.AsObservable();
        #endregion ISessionRepoDataSource INTERACE

        #region LOCAL DELEGATE EVENTS
        public delegate void OnGroupDeletedDelegate(ShotGroup group);
        public event OnGroupDeletedDelegate OnGroupDeleted;

        public delegate void OnShotDeletedDelegate(PerformanceShot shot, ShotGroup group);
        public event OnShotDeletedDelegate OnShotDeleted;
        #endregion LOCAL DELEGATE EVENTS

        /// <summary>
        /// Throws if InitializeClientController has not yet created the controller.
        /// </summary>
        public bool IsConnected()
        {
            return ClientController.IsConnected();
        }
        public DataSystemFacade(PerformanceActiveDataTargetManager performanceActiveDataTargetManager) {
            ActiveManager = performanceActiveDataTargetManager;
        }

		/// <summary>
		/// Creates the controller over the local database file with the shared ActiveManager. Until
		/// this runs, ClientController is null.
		/// </summary>
		public void InitializeClientController() {
            ClientController = new SelmeDexController(ActiveManager, "selmedex32.db");
        }

        public void OpenDbConnection() {
            ClientController.OpenDatabaseConnection();
        }

        public void CloseDbConnection() {
            ClientController.Database().CloseAsync();
        }

        /// <summary>
        /// Adds the delegate to ActiveManager.OnActive. Pair it with UnsubscribeToActiveChanges
        /// using the same delegate instance to detach it.
        /// </summary>
        public void SubscribeToActiveChanges(PerformanceActiveDataTargetManager.OnActiveChanged change) {
            ActiveManager.OnActive += change;
        }

        /// <summary>
        /// Attaches or detaches SessionsCollectionChanged on the player's sessions collection. A
        /// null player is ignored. Detach with sub = false using the same player before switching
        /// players, or the old collection keeps raising events.
        /// </summary>
        public void SessionCollectionSubscribe(FsxLivePlayer<PerformanceSession, PerformanceShot> player, bool sub) {
            if (player == null)
                return;

            if (sub)
                player.sessions.CollectionChanged += SessionsCollectionChanged;
            else
                player.sessions.CollectionChanged -= SessionsCollectionChanged;
        }

        public void UnsubscribeToActiveChanges(PerformanceActiveDataTargetManager.OnActiveChanged change) {
            ActiveManager.OnActive -= change;
        }

        /// <summary>
        /// Requires an active player to already be set. If none is set, GetActivePlayer returns
        /// null and no collection is hooked.
        /// </summary>
        public void Initialize()
        {
            NotRecoveringSession = true;
            SessionCollectionSubscribe(GetActivePlayer(), true);
        }

        public async Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> FetchFSXLivePlayers() {
            return await ClientController.FetchFSXLivePlayersAsync();
        }

        /// <summary>
        /// The controller returns one row per session-and-club or session-and-tags combination, and
        /// rows sharing an Id are merged into one HistorySession. For example, rows (Id 7, club
        /// "Driver") and (Id 7, club "Iron") give one session with Clubs ["Driver", "Iron"]. Values
        /// are not de-duplicated, so two rows with the same club add it twice.
        /// </summary>
        public async Task<List<HistorySession>> GetHistorySessionsDataAsync()
        {

            var sessionData = await ClientController.GetHistorySessionsDataAsync();
            var sessions = new List<HistorySession>();

            for (int i = 0; i < sessionData.Count; i++)
            {
                // Linear search over the sessions built so far, so merging is quadratic in the
                // number of rows.
                var existingSession = sessions.FirstOrDefault(x => x.Id == sessionData[i].Id);

                if (existingSession != null)
                {
                    // Sesión ya existe, actualizar directamente en la lista
                    if (!string.IsNullOrEmpty(sessionData[i].TagsJson) && sessionData[i].TagsJson != "[]")
                    {
                        var tags = JsonConvert.DeserializeObject<List<Tag>>(sessionData[i].TagsJson);
                        existingSession.Tags.AddRange(tags);
                    }
                    if (!string.IsNullOrEmpty(sessionData[i].ClubName))
                    {
                        existingSession.Clubs.Add(sessionData[i].ClubName);
                    }
                }
                else
                {
                    // Nueva sesión, agregar directamente a la lista
                    var newSession = new HistorySession();
                    // Id, Created, ShotCount, player fields and Starred come only from the first
                    // row seen for this Id. Later rows for the same Id only contribute tags and
                    // clubs.
                    newSession.Id = sessionData[i].Id;
                    newSession.Created = sessionData[i].Created;
                    newSession.ShotCount = sessionData[i].ShotCount;
                    newSession.PlayerId = sessionData[i].PlayerId;
                    newSession.PlayerName = sessionData[i].PlayerName;
                    newSession.Starred = sessionData[i].Starred;

                    newSession.Tags = new List<Tag>();
                    if (!string.IsNullOrEmpty(sessionData[i].TagsJson) && sessionData[i].TagsJson != "[]")
                    {
                        var tags = JsonConvert.DeserializeObject<List<Tag>>(sessionData[i].TagsJson);
                        newSession.Tags.AddRange(tags);
                    }
                    newSession.Clubs = new List<string>();
                    if (!string.IsNullOrEmpty(sessionData[i].ClubName))
                    {
                        newSession.Clubs.Add(sessionData[i].ClubName);
                    }

                    sessions.Add(newSession);
                }
            }

            return sessions;
        }

        public async Task<PerformanceSession> GetSessionById(int id)
        {
            return await ClientController.GetSessionsByIdAsync(id);
        }

        public async Task<int> GetSessionsCountByPlayerIdAsync(int id)
        {
            return await ClientController.GetSessionsCountByPlayerIdAsync(id);
        }

        public async Task<List<SessionsCountAndId>> GetSessionsCountForAllPlayersAsync()
        {
            return await ClientController.GetSessionsCountForAllPlayersAsync();
        }

        /// <summary>
        /// Fetches one session per id, awaiting each call in turn rather than in parallel. Results
        /// are added as returned, in the same order as the ids.
        /// </summary>
        public async Task<List<PerformanceSession>> GetSelectedSessionsByIds(List<int> selectedSessionsIds)
        {
            List<PerformanceSession> selectedSessions = new List<PerformanceSession>();
            for (int i = 0; i < selectedSessionsIds.Count; i++)
            {
                var session = await GetSessionById(selectedSessionsIds[i]);
                selectedSessions.Add(session);
            }

            return selectedSessions;
        }

        public async Task<List<FsxLivePlayer<PerformanceSession, PerformanceShot>>> FetchFSXLivePlayersWithoutSessions() {
            return await ClientController.FetchFSXLivePlayersWithoutSessionsAsync();
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerByIdAsync(int playerId) {
            return await ClientController.FetchPlayerByIdAsync(playerId);
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> FetchPlayerByUsernameAsync(string username) {
            return await ClientController.FetchPlayerByUsernameAsync(username);
        }

        public PerformanceSession GetTempSession() {
            return ClientController.GetTempSession();
        }

        public async Task<int> GetSessionsNeedToUploadCount() {
            return await ClientController.GetSessionsNeedToUploadCount();
        }

        public async Task<List<PerformanceSession>> GetSessionsNeedToUpload() {
            return await ClientController.GetSessionsNeedToUploadAsync();
        }

        /// <summary>
        /// The fourth argument is always null here.
        /// </summary>
        public PerformanceAppActiveArgs GenerateActiveArgs() {
            return new PerformanceAppActiveArgs(ActiveManager.ActiveSession, ActiveManager.ActiveShotGroup, ActiveManager.ActiveShot, null);
        }

        public PerformanceSession GetActiveSession() {
      
            return ActiveManager.ActiveSession;
        }

        public PerformanceShot GetActiveShot() {
            return ActiveManager.ActiveShot;
        }

        public ShotGroup GetActiveShotGroup() {
            return ActiveManager.ActiveShotGroup;
        }

        public FsxLivePlayer<PerformanceSession, PerformanceShot> GetActivePlayer() {
            return ActiveManager.ActivePlayer;
        }

        /// <summary>
        /// Dereferences ActivePlayer directly, so an active player must be set.
        /// </summary>
        public bool IsActivePlayerALiveAccount()
        {
            return ActiveManager.ActivePlayer.IsOnlineAccount;
        }

        public void CallActiveArgs() {
            ActiveManager.ActiveNotifications(typeof(DataSystemFacade), FacadeEventMessage);
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> GetPlayerAsync(FsxLivePlayer<PerformanceSession, PerformanceShot> player) {
            return await FetchPlayerByIdAsync(player.ID);
        }

        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> GetPlayerAsync(int id) {

            return await FetchPlayerByIdAsync(id);
        }

        /// <summary>
        /// Sorts ascending by Info.LastActiveOn and takes the last element, which is the player
        /// with the latest value. An empty player list yields null, and with setActive that null is
        /// also passed to SetActivePlayer.
        /// </summary>
        public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> GetMostRecentPlayerAsync(bool setActive = false) {

            var allPlayersSessions = await FetchFSXLivePlayersWithoutSessions();
            var sortedPlayersByDate = allPlayersSessions.OrderBy(player => player.Info?.LastActiveOn);
            FsxLivePlayer<PerformanceSession, PerformanceShot> mostRecentPlayer = null;
            mostRecentPlayer = sortedPlayersByDate.LastOrDefault();

            if (setActive) {
                SetActivePlayer(mostRecentPlayer);
            }
            return mostRecentPlayer;
        }

        /// <summary>
        /// Null group or null session is logged and ignored. Outside SignatureFitState, a group
        /// already in the session with the same club name, ball ids, ball group ids and tags
        /// (compared in order by SequenceEqual) is reused instead of inserted.
        /// </summary>
        public async Task AddShotGroupToSession(ShotGroup shotGroup, PerformanceSession session, bool setAsActive = true) {

            if (shotGroup == null) {
                Logger.LogError($"{this} attempting to add a NULL GROUP to a session = {session?.Name} !", LogPrefixEnum.None);
                return;
            }

            if (session == null) {
                Logger.LogError($"{this} attempting to add a group = {shotGroup?.Name} to a NULL SESSION!", LogPrefixEnum.None);
                return;
            }

            if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>()) {
                var existingShotGroup = session.ShotGroups
                    .Where(x => x.ClubName == shotGroup.ClubName &&
                        x.CurrentBallId == shotGroup.CurrentBallId &&
                        x.NormalizeToBallId == shotGroup.NormalizeToBallId &&
                        x.CurrentBallGroupId == shotGroup.CurrentBallGroupId &&
                        x.NormalizeToBallGroupId == shotGroup.NormalizeToBallGroupId &&
                        x.Tags.SequenceEqual(shotGroup.Tags))
                    .ToList()
                    .FirstOrDefault();

                // The reused group is made active even when setAsActive is false. It is announced
                // on the add subject, and nothing is written to the database.
                if (existingShotGroup != null) {
                    SetActiveShotGroup(existingShotGroup);
                    _onAddShotGroupToSessionSubject.OnNext(existingShotGroup);
                    return;
                }
            }

            Logger.Log("INSERTING SHOT GROUP ===> " + (shotGroup != null ? shotGroup.Name : "(null group)"));

            // Sets the back-reference before adding, so listeners reacting to the add or to
            // activation see the group's Session already set.
            shotGroup.Session = session;
            session.ShotGroups.Add(shotGroup);
            if (setAsActive) {
                SetActiveShotGroup(shotGroup);
            }

            // Observers are notified before the database calls, so they may see a group that is
            // not yet stored. The group is inserted first and the session updated after it.
            _onAddShotGroupToSessionSubject.OnNext(shotGroup);

            await ClientController.InsertShotGroupIntoDB(shotGroup);
            await ClientController.UpdateElementAsync(session);
        }

        /// <summary>
        /// A null shot is silently ignored, while a null group throws. A shot that already belongs
        /// to a group is moved: it is removed from the old group by Id, delete events are raised,
        /// and the old group is persisted before the shot is attached to the new one.
        /// </summary>
        public async Task AddShotToShotGroup(PerformanceShot shot, ShotGroup shotGroup, bool setAsActive = true) {
            if (shot == null) {
                return;
            }

            if (shotGroup == null) {
                throw new Exception("must add shot to an shot group");
            }

            if (shot.ShotGroup != null) {
                var shotsList = shot.ShotGroup.Shots.ToList();
                var index = shotsList.FindIndex(x => x.Id == shot.Id);

                // If the shot is not found in its current group's list, the whole add stops here
                // and the shot is not attached to the new group.
                if (index < 0) {
                    Logger.LogError("Attempted to delete a shot that was not in this ShotGroup", LogPrefixEnum.None);
                    return;
                }

                shot.ShotGroup.Shots.RemoveAt(index);

                OnShotDeleted?.Invoke(shot, shot.ShotGroup);
                _onDeleteShotSubject?.OnNext(shot);

                await ClientController.UpdateElementAsync(shot.ShotGroup);
            }

            Logger.Log("[" + shot.Guid.Short().White() + "] " + "INSERTING SHOT ===> " + (shot != null ? shot.ShotNumber.ToString() : "(null shot)") + " into " + shotGroup.Name);
            shot.ShotGroup = shotGroup;

            shotGroup.Shots.Add(shot);
            // Fires before persistence. The AddShot subject and OnShotCreated below fire only
            // after both database writes finish.
            _onAddNewShotToGroupSubject.OnNext(shot);

            // The shot is stored against the current active session, not against
            // shotGroup.Session.
            await ClientController.AddShotToSession(GetActiveSession(), shot);
            await ClientController.UpdateElementAsync(shotGroup);

            this.LogInc(("[" + shot.Guid.Short().White() + "] AddShotSubject is next").Color(LogColors.PINK), LogColors.LAWN_GREEN);
            _onAddShotSubject.OnNext(shot);
            OnShotCreated?.Invoke(this, shot);
            if (setAsActive) {
                // Uses SetActiveShot's default shouldRecalculate = false.
                SetActiveShot(shot);
            }
        }

        /// <summary>
        /// SetNameToUser runs before the insert so the stored session carries the updated name.
        /// OnSessionCreated receives the passed-in object, while the object returned by the
        /// controller is what becomes active.
        /// </summary>
        public async Task AddSessionToDbAndCloud(PerformanceSession session, bool setAsActive = true) {

            if (session.Created == null) {
                throw new Exception("created time stamp needed");
            }

            session.SetNameToUser(this);
            var added = await ClientController.AddSessionToActivePlayerAsync(session, false);

            Logger.Log("Session Created ==> " + added.Name);

            OnSessionCreated?.Invoke(this, session);
            if (setAsActive) {
                SetActiveSession(added);
            }
        }

        /// <summary>
        /// With withSession, a temp session named "Session 001" is stored, then a default group is
        /// created. CreateShotGroup reads the active session, so the group lands in the new session
        /// only when setAsActive made that session active.
        /// </summary>
        public async Task CreatePlayer(string name, bool withSession = false, bool setAsActive = false) {

            var player = await ClientController.CreatePlayerAsync(name);

            if (setAsActive) {
                SetActivePlayer(player);
            }

            if (withSession) {

                PerformanceSession session = ClientController.GetTempSession();
                session.Name = SessionLabel;

                await AddSessionToDbAndCloud(session, setAsActive);
                await CreateShotGroup(setAsActive);
            }
        }

        /// <summary>
        /// Builds the default configuration from the active session and delegates to the
        /// configuration overload, targeting the active session.
        /// </summary>
        public async Task<ShotGroup> CreateShotGroup(bool setAsActive = true) {
            var config = ShotGroupConfiguration.GenerateDefault(GetActiveSession());
            return await CreateShotGroup(config, setAsActive);
        }

        /// <summary>
        /// Without any session, the group is returned unattached and unsaved. Otherwise a group
        /// already in the session with an equal GetStamp() is reused; if none matches, the new
        /// group is inserted through AddShotGroupToSession, which applies its own duplicate check.
        /// </summary>
        public async Task<ShotGroup> CreateShotGroup(ShotGroupConfiguration.Configuration configuration, bool setAsActive = true, PerformanceSession activeSession = null) {
            // Convert the configuration to a ShotGroup object
            var newShotGroup = ServiceLocator.Instance.ShotGroupConfiguration.ShotFromConfig(configuration);

            // If the session isn't provided, use the active one
            if (activeSession == null) {
                activeSession = ActiveManager.ActiveSession;
            }

            // If there's no active session, just return the new shot group
            if (activeSession == null) {
                return newShotGroup;
            }

            // If there's an existing shot group with the same stamp, use that one instead of inserting a new one
            ShotGroup matchingShotGroup = null;
            // Any exception while comparing stamps is logged and the loop stops. A match found
            // before the failure is kept; otherwise a new group is inserted.
            try {
                foreach (var sg in activeSession.ShotGroups) {
                    if (newShotGroup.GetStamp().Equals(sg.GetStamp())) {
                        matchingShotGroup = sg;
                        break;
                    }
                }
            }
            catch (Exception e) {
                this.Log($"Shot group error {e}".AsError());
            }

            if (matchingShotGroup != null) {
                newShotGroup = matchingShotGroup;
                if (setAsActive) {
                    SetActiveShotGroup(newShotGroup);
                }
            }
            else {
                await AddShotGroupToActiveSession(newShotGroup, setAsActive);
            }

            // The color is rebuilt from its r, g, b and a channels via Color32 and assigned back,
            // for both reused and newly inserted groups, after any events above have already
            // fired.
            Color color = new Color32(newShotGroup.Color.r, newShotGroup.Color.g, newShotGroup.Color.b, newShotGroup.Color.a);
            newShotGroup.Color = color;

            return newShotGroup;
        }
        /// <summary>
        /// The recalculate flag is stored on ActiveManager before the assignment, so it already
        /// holds this call's value when ActiveShot is set. The subject and the global
        /// OnSetActiveShot event then follow, in that order.
        /// </summary>
        public void SetActiveShot(PerformanceShot shot, bool shouldRecalculate = false) {

            ActiveManager.triggerActiveArgs = shouldRecalculate;
            ActiveManager.ActiveShot = shot;
            _onActiveShotSubject.OnNext(shot);
            EventManager.Instance?.Invoke<OnSetActiveShot>();
        }

        /// <summary>
        /// Only updates ActiveManager and pushes to no subject. Session collection hooks are not
        /// moved; call SessionCollectionSubscribe for that.
        /// </summary>
        public void SetActivePlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player, bool shouldRecalculate = true) {
            ActiveManager.triggerActiveArgs = shouldRecalculate;
            ActiveManager.ActivePlayer = player;
        }

        /// <summary>
        /// Searches only the active player's in-memory sessions, not the database. Returns null
        /// when there is no active player or no matching Id.
        /// </summary>
        public PerformanceSession GetSessionWithID(int sessionId) {
            if (ActiveManager.ActivePlayer != null) {
                return ActiveManager.ActivePlayer.sessions.FirstOrDefault(x => x.Id == sessionId);
            }
            else {
                return null;
            }

        }

        public void SetActiveSession(PerformanceSession session = null, bool shouldRecalculate = true) {
            ActiveManager.triggerActiveArgs = shouldRecalculate;

            ActiveManager.ActiveSession = session;
            _onActiveSessionSubject.OnNext(session);
        }

        /// <summary>
        /// Also makes the group's last shot the active shot, using shouldRecalculate = false. An
        /// empty or null group leaves the previous active shot in place.
        /// </summary>
        public void SetActiveShotGroup(ShotGroup shotGroup, bool shouldRecalculate = true, bool fromUI = true) {
            ActiveManager.triggerActiveArgs = shouldRecalculate;
            ActiveManager.ActiveShotGroup = shotGroup;
            _onActiveShotGroupSubject.OnNext(shotGroup);

            if (shotGroup != null) {
                if (shotGroup.Shots?.Count > 0) {
                    SetActiveShot(shotGroup.Shots.Last());
                }
            }

            var isTargetPracticeMode = false;
            if (shotGroup != null && shotGroup.Tags != null && shotGroup.Tags.Count > 0) {
                foreach (var tag in shotGroup.Tags) {

                    // A null tag yields null through the ?. operator and does not match. Any
                    // single tag from the "TargetPractice" tag group is enough to mark the group.
                    if (tag?.tagGroup.tagGroupName == TargetPracticeGroupName) {
                        isTargetPracticeMode = true;
                    }
                }
            }

            // Target-practice groups raise OnSetActiveShot a second time, in addition to any
            // raised by SetActiveShot above.
            if (isTargetPracticeMode) {

                EventManager.Instance?.Invoke<OnSetActiveShot>();

                if (fromUI && !NotRecoveringSession) {
                    fromUI = false;
                }
            }

            // Set after every call. The target-mode subject then receives every group passed in,
            // including null and groups that are not target-practice.
            NotRecoveringSession = true;
            _onSetActiveTargetModeGroupSubject?.OnNext(shotGroup);
        }

        /// <summary>
        /// Does nothing when the flag is unchanged. Comparisons are recalculated before the shot is
        /// written, so the recalculation does not wait for the database.
        /// </summary>
        public async Task SetShotEnabled(PerformanceShot shot, bool isEnabled) {
            if (shot.Enabled != isEnabled) {
                shot.Enabled = isEnabled;
                ServiceLocator.Instance.ComparisonSystem.Recalculate();
                await ClientController.UpdateElementAsync(shot);
            }
        }

        /// <summary>
        /// Shots with an Id below 1 are ignored. A stored shot without a group throws. The edit is
        /// emitted before the client update.
        /// </summary>
        public async Task UpdateShot(PerformanceShot shot) {
            if (shot.Id < 1) {
                return;
            }
            if (shot.ShotGroup == null) {
                throw new Exception("shot group not set?");
            }
            _onEditShotSubject.OnNext(shot);
            await ClientController.UpdateShotInClient(shot);
        }

        public async Task UpdateShotGroupAsync(ShotGroup shotGroup) {
            this.Log("UpdateShotGroup UpdateElement".Arrow_Up(1).LawnGreen());

            _onEditShotGroupSubject.OnNext(shotGroup);
            await ClientController.UpdateShotGroupAsync(shotGroup);
        }

        /// <summary>
        /// A null session or any failure in naming or saving is logged and swallowed. The edit
        /// subject fires only after a successful save.
        /// </summary>
        public async Task UpdateSessionAsync(PerformanceSession session) {

            Log($"Calling UpdateSession <<{session?.SessionId}>>");
            try {
                session.SetNameToUser(this);
                await ClientController.UpdateSessionAsync(session);
                _onEditSessionSubject.OnNext(session);
            }
            catch (Exception e) {
                LogError($"Update session error {e}", LogPrefixEnum.None);
            }
        }

        public async Task UpdateSessionStarredStatusByIdAsync(int sessionId, bool isStarred) {
            await ClientController.SetSessionStarredByIdAsync(sessionId, isStarred);
        }

        /// <summary>
        /// Emits the delete after asking the controller to remove the session from the active
        /// player.
        /// </summary>
        public void DeleteSession(PerformanceSession session) {
            ClientController.DeleteSessionFromActivePlayer(session);
            _onDeleteSessionSubject.OnNext(session);
        }

        public async Task DeleteSessionById(int id) {
            await ClientController.DeleteSessionByIdAsync(id);
        }

        /// <summary>
        /// The database delete is started and not awaited. The group is located in its own session
        /// by Id, and a missing Session is treated as not found.
        /// </summary>
        public void DeleteShotGroup(ShotGroup shotGroup) {
            ClientController.Delete(shotGroup).ConfigureAwait(false);
            int index;
            try {
                var shotsList = shotGroup.Session.ShotGroups.ToList();
                index = shotsList.FindIndex(x => x.Id == shotGroup.Id);
            }
            catch {
                index = -1;
            }
            if (index >= 0) {
                shotGroup.Session.ShotGroups.RemoveAt(index);
                OnGroupDeleted?.Invoke(shotGroup);
            }
            // If the deleted group was active, the last group left in the active session becomes
            // active, or null if none are left.
            if (GetActiveShotGroup() != null && Equals(GetActiveShotGroup(), shotGroup)) {
                if (GetActiveSession().ShotGroups != null && GetActiveSession().ShotGroups.Count > 0) {
                    SetActiveShotGroup(GetActiveSession().ShotGroups.Last());
                }
                else {
                    SetActiveShotGroup(null);
                }
            }

            // Emitted even when the group was not found in its session list.
            _onDeleteShotGroupSubject.OnNext(shotGroup);
        }

        public async Task RemovePlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player) {

            if (player != null) {
                await ClientController.RemovePlayerFromDbAsync(player);
            }
        }



        /// <summary>
        /// With a null ShotGroups list, it falls back to the active player's last session and
        /// deletes it only if it has no shots. Otherwise every group with no shots is removed, and
        /// then the session itself if its ShotCount is 0.
        /// </summary>
        public void RemoveEmptySessions(PerformanceSession session) {

            if (session == null) {
                return;
            }

            if (session?.ShotGroups == null) {

                var current = ActiveManager.ActivePlayer.sessions.Last();

                if (current != null && current.Shots.Count == 0) {
                    DeleteSession(current);
                }

                return;
            }

            // Empty groups are collected first and deleted afterwards, because DeleteShotGroup
            // removes entries from session.ShotGroups and would shift the indexes of this loop.
            List<ShotGroup> toDelete = new List<ShotGroup>();
            for (int i = 0; i < session.ShotGroups.Count; i++) {
                var shotGroup = session.ShotGroups[i];
                if (shotGroup != null && shotGroup.Shots.Count == 0) {
                    toDelete.Add(shotGroup);
                }
            }

            for (int i = 0; i < toDelete.Count; i++) {
                DeleteShotGroup(toDelete[i]);
            }

            if (session.ShotCount == 0) {
                DeleteSession(session);
            }
        }

        public async Task UpdatePlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player) {
            Log($"UpdatePlayer called: {player.sessions.Count}".White().Bold().Size(16));
            await ClientController.UpdatePlayer(player);
        }

        /// <summary>
        /// Async void: callers cannot await it, and it returns at its first await. wasActiveShot is
        /// computed before SetActiveShot overwrites the active shot with the one being deleted.
        /// </summary>
        public async void DeleteShot(PerformanceShot performanceShot, bool shouldRecalculate = false) {

            if (performanceShot == null) {
                throw new ArgumentNullException("performanceShot was null!");
            }

            bool wasActiveShot = false;
            ShotGroup shotGroup = performanceShot.ShotGroup;
            var activeShot = GetActiveShot();

            if (activeShot != null && activeShot.Id == performanceShot.Id) {
                wasActiveShot = true;
            }
            SetActiveShot(performanceShot);
            // The database delete happens before the in-memory removal. If the shot is then not
            // found in its group, only the database copy is gone.
            await ClientController.DeleteShotFromClient(performanceShot);

            var shotsList = shotGroup.Shots.ToList();
            int index = shotsList.FindIndex(x => x.Id == performanceShot.Id);

            if (index < 0) {
                Logger.LogError("Attempted to delete a shot that was not in this ShotGroup", LogPrefixEnum.None);
                return;
            }

            shotGroup.Shots.RemoveAt(index);

            OnShotDeleted?.Invoke(performanceShot, shotGroup);
            _onDeleteShotSubject.OnNext(performanceShot);

            await ClientController.UpdateElementAsync(shotGroup);

            // If the deleted shot had been active, the active shot is cleared and recalculation is
            // left to that call. Otherwise comparisons are recalculated only when asked.
            if (wasActiveShot) {
                SetActiveShot(null, shouldRecalculate);
            }
            else if (shouldRecalculate) {
                ServiceLocator.Instance.ComparisonSystem.Recalculate();
            }
        }

        /// <summary>
        /// Removes a group from the active session only when that session has more than one group.
        /// With one group or fewer, the group's shots are deleted but the group stays in the
        /// session list. With no active session, the shots are deleted and the group is also
        /// deleted from the database.
        /// </summary>
        public void DeleteShotGroupFromTheShotTree(ShotGroup shotGroup) {
            var session = shotGroup.Session;

            PerformanceSession activeSession = GetActiveSession();

            // Defaults to 0 when the group has no session, so the branch below treats the group as
            // found at index 0.
            int index = 0;
            if (session != null) {
                var shotsList = session.ShotGroups.ToList();
                index = shotsList.FindIndex(x => x.Id == shotGroup.Id);
            }

            if (activeSession == null) {
                RemoveShotsFromTheShotGroup(shotGroup);
                ClientController.Delete(shotGroup).ConfigureAwait(false);
            }

            if (activeSession != null && activeSession.ShotGroups.Count > 1) {

                if (index >= 0) {
                    RemoveShotsFromTheShotGroup(shotGroup);
                    ClientController.Delete(shotGroup).ConfigureAwait(false);
                    if (shotGroup.Session != null) {
                        shotGroup.Session.ShotGroups.RemoveAt(index);
                    }
                    OnGroupDeleted?.Invoke(shotGroup);
                }

                // Runs after the removal, so the replacement active group is the last one left in
                // the active session.
                if (GetActiveShotGroup() == shotGroup) {
                    SetActiveShotGroup(GetActiveSession().ShotGroups.Last());
                }
            }

            else {
                RemoveShotsFromTheShotGroup(shotGroup);
            }
        }

        /// <summary>
        /// With no active session, AddShotGroupToSession logs an error and returns without
        /// inserting.
        /// </summary>
        private async Task AddShotGroupToActiveSession(ShotGroup shotGroup, bool setAsActive = true) {
            PerformanceSession activeSession = GetActiveSession();
            await AddShotGroupToSession(shotGroup, activeSession, setAsActive);
        }

        /// <summary>
        /// Reads the active player at the moment of the event, which may differ from the player
        /// whose collection was hooked.
        /// </summary>
        private void SessionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            var player = GetActivePlayer();
            OnSessionsChanged?.Invoke(player.sessions.ToList());
        }

        /// <summary>
        /// Each DeleteShot call is async void, so the loop moves on as soon as each call reaches
        /// its first await, without waiting for the delete to finish.
        /// </summary>
        private void RemoveShotsFromTheShotGroup(ShotGroup shotGroup) {
            var shots = shotGroup.Shots;

            if (shots != null) {
                for (int j = 0; j < shots.Count; j++) {
                    DeleteShot(shots[j], false);
                }
            }
        }

        /// <summary>
        /// Builds and stores a temp session with SessionId 1, named "Session 001", holding one
        /// group, "Club 001", built from the default configuration, and makes the returned session
        /// active. Failures inside the try are only logged.
        /// </summary>
        private async Task AddTestSession() {
            PerformanceSession session = ClientController.GetTempSession();
            try {
                ShotGroupConfiguration.Configuration configuration = ShotGroupConfiguration.GenerateDefault(session);
                session.SessionId = 1;
                session.Name = SessionLabel;

                ShotGroup group = new ShotGroup {
                    Name = ClubLabel,
                    Tags = configuration.Tags,
                    ClubName = configuration.ClubName,
                    BallType = configuration.BallType,
                    Color = configuration.Color,
                    Club = configuration.Club,
                    Ball = configuration.Ball,
                    Session = session
                };

                session.ShotGroups.Add(group);

                // ConfigureAwait(false) lets the rest of this method continue off the caller's
                // context, so the event and SetActiveSession below may run on a worker thread.
                var newSession = await ClientController.AddSessionToActivePlayerAsync(session, false).ConfigureAwait(false);

                OnSessionCreated?.Invoke(this, newSession);
                SetActiveSession(newSession);

            }
            catch (Exception e) {
                Log(e.Message);
            }
        }

        /// <summary>
        /// Adds the test session only when the active player has no sessions. Because
        /// AddTestSession catches its own errors, the rethrow here only sees failures from before
        /// its try, such as GetTempSession.
        /// </summary>
        public async Task TaskAsync() {
            if (GetActivePlayer().sessions.Count == 0) {
                try {
                    await AddTestSession().ConfigureAwait(false);
                }
                catch (Exception e) {
                    Logger.LogError(e, LogPrefixEnum.None);
                    throw e;
                }
            }
        }
    }

}
