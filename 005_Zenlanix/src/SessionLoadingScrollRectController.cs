/*
 * Feeds a recycling scroll list of saved sessions and keeps the lists it shows in step. Fetched
 * sessions go into a dictionary by id and into an unfiltered list. FilterCurrentList narrows that
 * list with the filter component, KeywordFilterCurrentList narrows it again with the search
 * component, and SortCurrentList orders the result and resizes the scroll rect. Rows always read
 * from the second filtered list, while the dictionary holds the selection state each row shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Data.Session;
using Data.Session.UI;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.UiManagment;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SessionLoadingScrollRectController : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
{
	[SerializeField] private ClubLibraryPathTreeController _clubLibraryPathTreeController = null;
	[SerializeField] private GameObject _sessionButton = null;
	[SerializeField] private LoopScrollRect _loopScrollRect = null;
	private SessionCoordinatorLoadingController _sessionCoordinatorLoadingController;
	[SerializeField] private SessionLoadingFilterComponent _sessionLoadingFilterComponent = null;
	[SerializeField] private SessionLoadingSearchComponent _sessionLoadingSearchComponent = null;
	[SerializeField] private SessionLoadingSortComponent _sessionLoadingSortComponent = null;
	[SerializeField] private TagLibraryPathTreeController _tagLibraryPathTreeController = null;

	/// <summary>
	/// Keyed by session id; it holds the selection state that rows display, and its keys stop a
	/// session from being added twice.
	/// </summary>
	private Dictionary<int, Session> _allSessionsDict = new Dictionary<int, Session>();
	private List<Session> _currentUnfilteredSessionsList = new List<Session>();
	private List<Session> _currentFirstFilteredSessionsList = new List<Session>();
	/// <summary>
	/// Searched and sorted list; its indexes are the scroll rect's row indexes.
	/// </summary>
	private List<Session> _currentSecondFilteredSessionsList = new List<Session>();
	/// <summary>
	/// Inactive rows handed back by the scroll rect, reused before new ones are instantiated.
	/// </summary>
	private Stack<Transform> _pool = new Stack<Transform>();
	private DataSystemFacade _dataSystemFacade;
	private IUiManager _uiManager;
	private ISessionButtonDataSource _sessionButtonDataSource;
	private const string SessionNumberString = "Session #";

	/// <summary>
	/// A struct, so any change to isSelected must be written back into each collection that holds a
	/// copy.
	/// </summary>
	public struct Session
	{
		public HistorySession PerformanceSession;
		public bool isSelected;
	}

	[Inject]
	private void Constructor(IUiManager uiManager, ISessionButtonDataSource sessionButtonDataSource, DataSystemFacade dataSystemFacade)
	{
		_uiManager = uiManager;
		_sessionButtonDataSource = sessionButtonDataSource;
		_dataSystemFacade = dataSystemFacade;
	}

	private void OnValidate()
    {
		ExtensionMethods.HandleNullChecks(
			_clubLibraryPathTreeController,
			_sessionButton,
			_loopScrollRect,
			_sessionLoadingFilterComponent,
			_sessionLoadingSearchComponent,
			_sessionLoadingSortComponent,
			_tagLibraryPathTreeController);
		
	}

    private void Awake()
    {
        _sessionCoordinatorLoadingController = ServiceLocator.Instance.SessionCoordinatorLoadingController;

		// Opening the main menu clears all selections, and a deleted session is dropped from every
		// list before the scroll list is rebuilt.
		EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += ResetAllSelections;
		EventManager.Instance.GetEvent<OnDeleteSessionEvent>().intEvent += ReloadAfterUpdatingListAsync;
		_loopScrollRect.prefabSource = this;
		_loopScrollRect.dataSource = this;
	}

	private void OnEnable()
	{
		// Each enable fetches again; ids already known are skipped, so only new sessions are
		// added.
		GenerateScrollListAsync();
	}

	private void OnDestroy()
    {
		EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= ResetAllSelections;
		EventManager.Instance.GetEvent<OnDeleteSessionEvent>().intEvent -= ReloadAfterUpdatingListAsync;
	}

    public GameObject GetObject(int index)
	{
        // With nothing pooled, a new copy of the row prefab is made; otherwise a pooled row is
        // refilled for index and shown again.
        if (_pool.Count == 0)
		{
			return Instantiate(_sessionButton);
		}

		Transform candidate = _pool.Pop();
		UpdateSessionButton(candidate, index);
		candidate.gameObject.SetActive(true);
		return candidate.gameObject;
	}

	public void ReturnObject(Transform transform)
	{
		transform.gameObject.SetActive(false);
		transform.SetParent(gameObject.transform, false);
		_pool.Push(transform);
	}

	/// <summary>
	/// Updates session button entry to supplied index.
	/// </summary>
	/// <param name="transform">Entry to update.</param>
	/// <param name="index">Row index to display.</param>
	public void ProvideData(Transform transform, int index)
	{
        UpdateSessionButton(transform, index);
	}

	/// <summary>
	/// Updates selection state of a session.
	/// </summary>
	/// <param name="sessionIdToSetSelected">Id of the session to update.</param>
	/// <param name="isSelected">Whether the session is selected.</param>
	public void SetSessionSelected(int sessionIdToSetSelected, bool isSelected)
	{
		if (_allSessionsDict.ContainsKey(sessionIdToSetSelected))
		{
			// Copy, change and store back, since the dictionary hands out a struct copy.
			Session sessionToUpdate = _allSessionsDict[sessionIdToSetSelected];
			sessionToUpdate.isSelected = isSelected;
			_allSessionsDict[sessionIdToSetSelected] = sessionToUpdate;

			// Every entry with this id is replaced; the two filtered lists keep their older
			// copies, but rows read isSelected from the dictionary, so the display still follows
			// this change.
			for (int index = 0; index < _currentUnfilteredSessionsList.Count; index++)
			{
				if (_currentUnfilteredSessionsList[index].PerformanceSession.Id == sessionToUpdate.PerformanceSession.Id)
				{
					_currentUnfilteredSessionsList[index] = sessionToUpdate;
				}
			}
			
		}
	}

	public void SortCurrentList()
	{
		// Sorts in place the list the rows read, then resets the row count and redraws the visible
		// cells.
		_sessionLoadingSortComponent.SortList(ref _currentSecondFilteredSessionsList);
        _loopScrollRect.totalCount = _currentSecondFilteredSessionsList.Count;
        _loopScrollRect.RefreshCells();
    }

	public void FilterCurrentList()
	{
		// Filtering always starts again from the full unfiltered list, then chains into the
		// keyword search and the sort, so the three steps run in that order.
		_sessionLoadingFilterComponent.FilterList(_currentUnfilteredSessionsList, ref _currentFirstFilteredSessionsList);
		KeywordFilterCurrentList();
	}

	public void KeywordFilterCurrentList()
	{
		_sessionLoadingSearchComponent.FilterList(_currentFirstFilteredSessionsList, ref _currentSecondFilteredSessionsList);
		SortCurrentList();
	}

	private async void GenerateScrollListAsync()
	{
		_loopScrollRect.ClearCells();
		
		// The first fetch fills the collections; the fetch inside the observable below runs again
		// and, with those ids already present, adds only sessions that appeared in between.
		await UpdateAllSessionsDictionaryAsync();
		Observable
			.Create<Unit>(
				observer =>
				{
					// The continuation runs on the synchronization context captured here, so the
					// UI updates inside it run on the thread that started the rebuild.
					UpdateAllSessionsDictionaryAsync().ContinueWith(
						async (task) =>
						{
							// The continuation runs only after the task has finished, so Wait
							// returns at once; a faulted task is left to the check below.
							if (!task.IsFaulted)
							{
								task.Wait();
							}
						
							if (task.IsFaulted)
							{
								observer.OnError(task.Exception);
								this.Log($"Error in awaited task: {task.Exception}".AsError());
							}
							else
							{
								// Club and tag toggle trees are rebuilt from the loaded data
								// before the list is filtered, searched and sorted, so the row
								// count set below matches the final list.
								UpdateFilteringToggles();
								SortCurrentList();
								FilterCurrentList();
								
								observer.OnNext(Unit.Default);
								observer.OnCompleted();
								_loopScrollRect.totalCount = _currentSecondFilteredSessionsList.Count;
								
								Observable
									.Create<Unit>(
										srObserver =>
										{
											_loopScrollRect.RefillCells();

											srObserver.OnCompleted();
											return Disposable.Empty;
										})
									.ObserveOnMainThread()
									.Subscribe();
							}
						}, TaskScheduler.FromCurrentSynchronizationContext());

					return Disposable.Empty;
				})
			.Subscribe(); 
	}

	private void ReloadAfterUpdatingListAsync(int sessionId)
	{
		// Selections are reset first, so the copy read from the dictionary matches the unfiltered
		// list entry field for field and Remove, which compares struct values, finds it; the id
		// must be present, since the indexer throws KeyNotFoundException otherwise.
		ResetAllSelections();
		
		Session sessionToDelete = _allSessionsDict[sessionId];
		_allSessionsDict.Remove(sessionId);
		_currentUnfilteredSessionsList.Remove(sessionToDelete);
		_currentFirstFilteredSessionsList.Remove(sessionToDelete);
		_currentSecondFilteredSessionsList.Remove(sessionToDelete);
		GenerateScrollListAsync();
	}

	private async Task UpdateAllSessionsDictionaryAsync()
	{
		List<HistorySession> historySessionsList = await _sessionCoordinatorLoadingController.FetchSessions();
		for (int index = 0; index < historySessionsList.Count; index++)
		{
			Session session = new Session()
			{
				PerformanceSession = historySessionsList[index]
			};

			// Sessions with zero shots are never listed, and an id already in the dictionary is
			// skipped, so repeated fetches only append; nothing is removed here.
			if (!_allSessionsDict.ContainsKey(session.PerformanceSession.Id) && session.PerformanceSession.ShotCount != 0)
			{
				_allSessionsDict.Add(session.PerformanceSession.Id, session);
				_currentUnfilteredSessionsList.Add(_allSessionsDict[session.PerformanceSession.Id]);
			}
		}
	}

	private void UpdateSessionButton(Transform transform, int index)
    {
		Session session = _currentSecondFilteredSessionsList[index];
        SessionButtonComponent sessionButton = transform.GetComponent<SessionButtonComponent>();
        // A pooled row can show a different session each time, so its details are set on every
        // fill; the owner link is set only while still empty.
        sessionButton.Constructor(_dataSystemFacade);
        if (sessionButton.SessionLoadingScrollRectController == null)
        {
            sessionButton.SessionLoadingScrollRectController = this;
        }
        sessionButton.SetSessionDetails(session.PerformanceSession, _uiManager, _sessionButtonDataSource);

        if (_allSessionsDict.ContainsKey(session.PerformanceSession.Id))
        {
			// Selection comes from the dictionary, not from the list copy, so changes made through
			// SetSessionSelected show up.
			sessionButton.SetSelectedVisual(_allSessionsDict[session.PerformanceSession.Id].isSelected, true);
        }

		transform.name = SessionNumberString + session.PerformanceSession.Id.ToString();
	}

	private void UpdateFilteringToggles()
	{
		_clubLibraryPathTreeController.ConstructTreeWithDict(_sessionCoordinatorLoadingController.Clubs);
		_tagLibraryPathTreeController.ConstructTreeWithDict(_sessionCoordinatorLoadingController.Tags);
	}

	private void ResetAllSelections()
	{
		for (int sessionIndex = 0; sessionIndex < _currentUnfilteredSessionsList.Count; sessionIndex++)
		{
			Session session = new Session()
			{
				PerformanceSession = _currentUnfilteredSessionsList[sessionIndex].PerformanceSession,
				isSelected = false
			};

			_currentUnfilteredSessionsList[sessionIndex] = session;
			_allSessionsDict[session.PerformanceSession.Id] = session;
		}
	}

	public string GetClubsStringFromShotGroups(List<string> clubs)
    {
        string clubsString = "";
        // Joins with commas and no trailing one: ["7i", "PW"] gives "7i,PW", and an empty list
        // gives an empty string.
        for (int index = 0; index < clubs.Count; index++)
        {
            clubsString += clubs[index] + (index == clubs.Count - 1 ? "" : ",");
        }
        return clubsString;
    }

	public List<Tag> GetTagsListFromShotGroups(List<ShotGroup> groups)
    {
        // The set keeps one entry per equal tag across all groups; the returned list has no
        // promised order.
        HashSet<Tag> tagsList = new HashSet<Tag>();
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            ShotGroup group = groups[groupIndex];
            for (int tagIndex = 0; tagIndex < group.Tags.Count; tagIndex++)
            {
                Tag tag = group.Tags[tagIndex];
                tagsList.Add(tag);
            }
        }
        return tagsList.ToList();
    }

    public string GetTagsStringFromShotGroups(List<Tag> tags)
    {
        string tagsString = "";
        for (int index = 0; index < tags.Count; index++)
        {
            tagsString += tags[index].name + (index == tags.Count - 1 ? "" : ",");
        }
        // No tags gives "-", so a search for "-" matches every session without tags.
        if (tagsString == string.Empty)
        {
            tagsString = "-";
        }else if(tagsString.EndsWith(","))
        {
            // Only a last name ending in a comma leaves one at the end: tags "a" and "b," join to
            // "a,b," and become "a,b".
            tagsString = tagsString.Substring(0, tagsString.Length - 1);
        }
        return tagsString;
    }
}
