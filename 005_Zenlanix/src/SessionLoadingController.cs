/*
 * Holds the session-history selection state: selected ids, loaded sessions, and club and tag
 * indexes built from session summaries for filtering. FetchSessions loads the summaries and feeds
 * each one into the filter indexes. SelectSessionForLoading edits the id list, and unselecting
 * also drops and announces a matching loaded session. GenerateSessionData loads, recovers and
 * announces each selected id not yet loaded, then adjusts the workflow state. Announcements go out
 * as Action callbacks and through the load and unload observables. The SessionRecoverManager
 * arrives through an injection callback that must have run before GenerateSessionData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenlanix.DataStructures.Club;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.Workflow;
using UnityEngine;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DataSystem;
using System;
using SelmeDex;
using Utils;

public class SessionCoordinatorLoadingController : ISessionRepoLoadingDataSource
{
    public List<int> SelectedSessionsIds { get; private set; } = new List<int>();
    public List<PerformanceSession> LoadedSessions { get; private set; } = new List<PerformanceSession>();
    /// <summary>
    /// Club names grouped by the index of their club group in the library, kept in ascending index
    /// order, with no repeated names within a list.
    /// </summary>
    public SortedDictionary<int, List<string>> Clubs { get; private set; } = new SortedDictionary<int, List<string>>();
    /// <summary>
    /// Tags grouped under a tag group object; lookups match groups by tagGroupName, so the first
    /// group object seen for a name becomes the key.
    /// </summary>
    public Dictionary<SerializableTagGroup, List<Tag>> Tags { get; private set; } = new Dictionary<SerializableTagGroup, List<Tag>>();

    private List<HistorySession> _sessionData;

    public System.Action<PerformanceSession> OnSessionLoaded;
    public System.Action<PerformanceSession> OnSessionUnloaded;

    private readonly Dictionary<PerformanceSession, FsxLivePlayer<PerformanceSession, PerformanceShot>> _playerSessionDict = new();

    private SessionRecoverManager _sessionRecoverManager;
    private readonly DataSystemFacade _dataSystemFacade;
    private ClubLibrary _clubLibray;

    private SObservable<PerformanceSession> _onLoadSessionObservable = new();
    private SObservable<PerformanceSession> _onUnLoadSessionObservable = new();

    public SessionCoordinatorLoadingController(InjectionCoordinator injectionCoordinator, DataSystemFacade dataSystemFacade, ClubLibrary clubLibray)
    {
        _clubLibray = clubLibray;
        _dataSystemFacade = dataSystemFacade;
        injectionCoordinator.Inject<SessionRecoverManager>(Injection);
    }

    private void Injection(SessionRecoverManager sessionRecoverManager)
    {
        _sessionRecoverManager = sessionRecoverManager;
    }

    public async Task<List<HistorySession>> FetchSessions()
    {
        // The filter indexes are only ever added to, so repeated fetches keep the entries from
        // earlier results.
        _sessionData = await _dataSystemFacade.GetHistorySessionsDataAsync();
        for (int i = 0; i < _sessionData.Count; i++)
        {
            AddSessionInfoToFilters(_sessionData[i]);
        }
        return _sessionData;
    }

    public void AddSessionInfoToFilters(HistorySession session)
    {
        // Sessions with no shots add no clubs or tags to the filters.
        if (session.ShotCount > 0)
        {
            GetClubs(session);
            GetTags(session);
        }
    }

    public async Task GenerateSessionData()
    {
        // Ids are loaded one at a time in selection order, and any id already in LoadedSessions is
        // skipped, so calling this again does not duplicate sessions.
        for (int i = 0; i < SelectedSessionsIds.Count; i++)
        {
            if (!LoadedSessions.Any(x => x.Id == SelectedSessionsIds[i]))
            {
                var session = await _dataSystemFacade.GetSessionById(SelectedSessionsIds[i]);
                // Recovery runs before any notification. OnSessionLoaded fires before the session
                // is added to LoadedSessions, and the observable fires after it.
                _sessionRecoverManager.RecoverSessionData(session);
                OnSessionLoaded?.Invoke(session);
                LoadedSessions.Add(session);
                _onLoadSessionObservable.OnNext(session);
            }
        }

        ChangeLoadingAppState();

        _dataSystemFacade.CallActiveArgs();
    }

    /// <summary>
    /// Runs synchronously despite the Task signature, since nothing is awaited. Selecting an id
    /// that is already present, or unselecting one that is absent, does nothing.
    /// </summary>
    public async Task SelectSessionForLoading(int sessionId, bool selected)
    {
        if (selected)
        {
            if(!SelectedSessionsIds.Contains(sessionId))
            {
                if (SelectedSessionsIds is null) SelectedSessionsIds = new List<int>();
                SelectedSessionsIds.Add(sessionId);
                // Null here signals a selection change rather than a loaded session; no data is
                // loaded until GenerateSessionData runs.
                OnSessionLoaded?.Invoke(null);
                return;
            }
        }
        else
        {
            if (SelectedSessionsIds.Contains(sessionId))
            {
                SelectedSessionsIds.Remove(sessionId);

                var selectedFromLoadedSession =
                ServiceLocator.Instance.SessionCoordinatorLoadingController.LoadedSessions.FirstOrDefault(
                    x => x.Id == sessionId);

                // Only a session that was already loaded is removed and announced; an id that was
                // merely selected just leaves the list.
                if(selectedFromLoadedSession is not null)
                {
                    LoadedSessions.Remove(selectedFromLoadedSession);
                    OnSessionUnloaded?.Invoke(selectedFromLoadedSession);
                    _onUnLoadSessionObservable.OnNext(selectedFromLoadedSession);
                }
            }
        }
    }

    /// <summary>
    /// Clears both lists without raising unload callbacks or observables; the club and tag indexes
    /// are kept.
    /// </summary>
    public void ResetSessionSelections()
    {
        SelectedSessionsIds.Clear();
        LoadedSessions.Clear();
    }

    private void GetClubs(HistorySession session)
    {
        for (int i = 0; i < session.Clubs.Count; i++)
        {
            string club = session.Clubs[i];
            // Example: clubs "A" and "B" in group 2 give Clubs[2] = ["A", "B"], and a later
            // session with "A" adds nothing. Name matching here is case-sensitive, unlike in
            // GetClubType.
            var type = GetClubType(club);

            if (!Clubs.ContainsKey(type))
            {
                Clubs.Add(type, new List<string> { club });
            }
            else
            {
                var clubsList = Clubs[type];

                if (!clubsList.Contains(club))
                {
                    clubsList.Add(club);
                }

                Clubs[type] = clubsList;
            }
        }

    }

    private void GetTags(HistorySession session)
    {
        for (int i = 0; i < session.Tags.Count; i++)
        {
            Tag tag = session.Tags[i];

            // A tag without a group matches a key whose group name is null; if no such key exists,
            // the tag is dropped.
            var key = Tags.Keys.FirstOrDefault(key => key?.tagGroupName == tag.tagGroup?.tagGroupName);

            if (key == null)
            {
                if (tag.tagGroup != null) Tags.Add(tag.tagGroup, new List<Tag> { tag });
            }
            else
            {
                var tagList = Tags[key];

                if (!tagList.Contains(tag))
                {
                    tagList.Add(tag);
                }

                Tags[key] = tagList;
            }
        }
    }

    private void ChangeLoadingAppState()
    {
        var workFlow = ServiceLocator.Instance.AppWorkflowManager;
        // When loading from an active session, the state moves to ActiveSessionState unless it is
        // already there or in SignatureFitState. Otherwise it becomes HistorySessionState if it is
        // not already.
        var isLoadingSessionFromActive = workFlow.CheckStateLoadingType();
        var isActive = workFlow.CheckState<ActiveSessionState>();
        var isSignatureFit = workFlow.CheckState<SignatureFitState>();
        var isHistory = workFlow.CheckState<HistorySessionState>();

        if (isLoadingSessionFromActive)
        {
            if (!isActive && !isSignatureFit)
                workFlow.SetState<ActiveSessionState>();
            return;
        }

        if (!isHistory)
            workFlow.SetState<HistorySessionState>();
    }

    /// <summary>
    /// Returns the index of the first club group that holds a club with this name, compared
    /// case-insensitively; an unmatched name returns 0 and is filed with the first group.
    /// </summary>
    private int GetClubType(string name)
    {
        var type = 0;

        for (int i = 0; i < _clubLibray.GetClubGroups.Count; i++)
        {
            if (_clubLibray.GetClubGroups[i].Clubs.Any(x => x.ClubName.ToLower() == name.ToLower()))
            {
                type = i;
                break;
            }
        }
        return type;
    }

    /// <summary>
    /// The load observable is reachable only through the interface, while the unload observable is
    /// public on the class.
    /// </summary>
    IObservable<PerformanceSession> ISessionRepoLoadingDataSource.OnLoadSessionObservable => _onLoadSessionObservable.AsObservable();
    public IObservable<PerformanceSession> OnUnLoadedSessionObservable => _onUnLoadSessionObservable.AsObservable();
}

public class HistorySession
{
    public int Id { get; set; }
    public long Created { get; set; }
    public int ShotCount { get; set; }
    public int PlayerId { get; set; }

    public string PlayerName { get; set; }

    public bool Starred { get; set; }

    public List<Tag> Tags { get; set; }

    public List<string> Clubs { get; set; }
}
