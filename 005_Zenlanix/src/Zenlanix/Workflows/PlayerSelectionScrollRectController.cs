/*
 * Feeds a recycling scroll list of players. It fetches players and their session counts from the
 * data facade and keeps them in a dictionary by ID and in an unfiltered list. That list then
 * passes through the filter component, the keyword search component and the sort component to give
 * the list the scroll rect shows. The scroll rect calls back into this object for pooled buttons
 * and for the content of each index. Reloads happen on enable, on the player-selection update
 * event and on player login. Player is a struct, so each selection change writes a fresh copy back
 * into the dictionary and the unfiltered list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using SelmeDex;
using Zenlanix.Extensions;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.UiManagment;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionScrollRectController : MonoBehaviour, LoopScrollPrefabSource, LoopScrollDataSource
    {
        private DataSystemFacade _dataSystemFacade;

        [SerializeField]
        private GameObject _playerButton;

        [SerializeField]
        private LoopScrollRect _loopScrollRect;

        [SerializeField]
        private PlayerSelectionComponent _playerSelectionComponent;

        [SerializeField]
        private PlayerSelectionFilterComponent _playerSelectionFilterComponent;

        [SerializeField]
        private PlayerSelectionSearchComponent _playerSelectionSearchComponent;

        [SerializeField]
        private PlayerSelectionSortComponent _playerSelectionSortComponent;

        [SerializeField]
        private ToggleGroup _toggleGroup;

        private IUiManager _uiManager;

        /// <summary>
        /// Players keyed by ID. UpdatePlayerButton reads a button's selection state from here, not
        /// from the displayed list.
        /// </summary>
        private Dictionary<int, Player> _allPlayersDict = new Dictionary<int, Player>();

        /// <summary>
        /// All fetched players in fetch order; this is the input to the filter component.
        /// </summary>
        private List<Player> _currentUnfilteredPlayersList = new List<Player>();

        /// <summary>
        /// Output of the filter component and input to the keyword search.
        /// </summary>
        private List<Player> _currentFirstFilteredPlayersList = new List<Player>();

        /// <summary>
        /// Output of the keyword search, sorted in place. Its indices are the scroll rect's item
        /// indices, so totalCount must always equal its Count.
        /// </summary>
        private List<Player> _currentSecondFilteredPlayersList = new List<Player>();

        /// <summary>
        /// Button transforms the scroll rect has handed back, reused before any new button is
        /// instantiated.
        /// </summary>
        private Stack<Transform> _pool = new Stack<Transform>();

        private const string PlayerNumberString = "Player #";

        private const string LeftHandednessKey = "left";

        private const string RightHandednessKey = "right";

        private const string ReponseRightHandedness = "R";

        /// <summary>
        /// Milliseconds waited before each of the two fetches in UpdateAllPlayersDictionaryAsync,
        /// so a full fetch waits at least 1000 ms.
        /// </summary>
        private const int Delay = 500;

        private PlayerRepository _playerRepository;
        private PlayerButtonComponentFactory _playerButtonFactory;

        /// <summary>
        /// Zenject injection. Awake subscribes through _playerRepository, so injection has to have
        /// run before Awake.
        /// </summary>
        [Inject]
        private void Constructor(
            PlayerRepository playerRepository,
            DataSystemFacade dataSystemFacade,
            PlayerButtonComponentFactory playerButtonFactory,
            IUiManager uiManager)
        {
            _dataSystemFacade = dataSystemFacade;
            _playerButtonFactory = playerButtonFactory;
            _playerRepository = playerRepository;
            _uiManager = uiManager;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }

        private void Awake()
        {
            // Makes this object both prefab source and data source, so the scroll rect asks it for
            // buttons (GetObject/ReturnObject) and for their content (ProvideData).
            _loopScrollRect.prefabSource = this;
            _loopScrollRect.dataSource = this;

            // The update event and player login lead to the same reload: clear selections, then
            // rebuild. ObserveOnMainThread moves the handler to Unity's main thread. AddTo
            // disposes the subscriptions when this object is destroyed.
            Observable.FromEvent(
                    handler => EventManager.Instance.GetEvent<OnUpdatePlayerSelectionData>().simpleEvent += handler,
                    handler => EventManager.Instance.GetEvent<OnUpdatePlayerSelectionData>().simpleEvent -= handler)
                .ObserveOnMainThread()
                .Subscribe(handler => { ReloadAfterUpdatingListAsync(); }
                )
                .AddTo(this);
            _playerRepository.OnPlayerLoggedInObservable
                .ObserveOnMainThread()
                .Subscribe(_ => ReloadAfterUpdatingListAsync())
                .AddTo(this);
        }

        private void OnEnable()
        {
            // The list is fetched and rebuilt each time the object becomes active, not only the
            // first time.
            GenerateScrollListAsync();
        }

        /// <summary>
        /// With a non-empty pool, pops a button, fills it for index and reactivates it. With an
        /// empty pool, returns a new factory-made button without filling it here.
        /// </summary>
        public GameObject GetObject(int index)
        {
            if (_pool.Count == 0)
            {
                return CreatePlayerButtonUsingFactory(_playerButton);
            }

            Transform candidate = _pool.Pop();
            UpdatePlayerButton(candidate, index);
            candidate.gameObject.SetActive(true);
            
            return candidate.gameObject;
        }

        /// <summary>
        /// Deactivates the button and moves it under this object before pooling it. Passing false
        /// to SetParent keeps its local position, rotation and scale values.
        /// </summary>
        public void ReturnObject(Transform transform)
        {
            transform.gameObject.SetActive(false);
            transform.SetParent(this.transform, false);
            _pool.Push(transform);
        }

        public void ProvideData(Transform transform, int index)
        {
            UpdatePlayerButton(transform, index);
        }

        /// <summary>
        /// Clears every player's selection first, so after a call with true only this player is
        /// marked selected; for example, selecting 7 and then 9 leaves only 9. Only the dictionary
        /// and the unfiltered list get the new copy. Buttons take their visual state from the
        /// dictionary when they are next filled.
        /// </summary>
        public void SetPlayerSelected(int playerIdToSetSelected, bool isSelected)
        {
            ResetAllSelections();

            if (_allPlayersDict.ContainsKey(playerIdToSetSelected))
            {
                // A struct copy. Changing it alone has no effect until it is stored back into the
                // dictionary and into the matching entries of the unfiltered list.
                Player playerButtonComponent = _allPlayersDict[playerIdToSetSelected];
                playerButtonComponent.isSelected = isSelected;
                _allPlayersDict[playerIdToSetSelected] = playerButtonComponent;

                for (int i = 0; i < _currentUnfilteredPlayersList.Count; i++)
                {
                    if (_currentUnfilteredPlayersList[i].PlayerInfo.ID == playerButtonComponent.PlayerInfo.ID)
                    {
                        _currentUnfilteredPlayersList[i] = playerButtonComponent;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the displayed list in place, sets the new count on the scroll rect and refreshes
        /// the visible cells with the new order.
        /// </summary>
        public void SortCurrentList()
        {
            _playerSelectionSortComponent.SortList(ref _currentSecondFilteredPlayersList);
            _loopScrollRect.totalCount = _currentSecondFilteredPlayersList.Count;
            _loopScrollRect.RefreshCells();
        }

        /// <summary>
        /// First stage of the pipeline: filter, then keyword search, then sort. A filter change
        /// therefore reruns every later stage.
        /// </summary>
        public void FilterCurrentList()
        {
            _playerSelectionFilterComponent.FilterList(_currentUnfilteredPlayersList, ref _currentFirstFilteredPlayersList);
            KeywordFilterCurrentList();
        }

        /// <summary>
        /// Reruns only the search and the sort on the already filtered list. The search component
        /// calls this on each text change.
        /// </summary>
        public void KeywordFilterCurrentList()
        {
            _playerSelectionSearchComponent.FilterList(_currentFirstFilteredPlayersList, ref _currentSecondFilteredPlayersList);
            SortCurrentList();
        }

        /// <summary>
        /// Returns "-" when LastActiveOn is DateTime.MinValue, which stands for no activity.
        /// Otherwise returns the localized month, then the day, a comma and the year. The search
        /// component matches keywords against this same text.
        /// </summary>
        public string GetLastActiveStringFromPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> playerInfo)
        {
            string lastActive = "-";
            if (playerInfo.Info.LastActiveOn != DateTime.MinValue)
            {
                // The invariant culture gives the English month name. It is upper-cased and then
                // passed to LanguageProcessor.GetString to get the displayed text.
                string month = LanguageProcessor.GetString(CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(playerInfo.Info.LastActiveOn.Month).ToUpper());
                lastActive = month + " "
                              + playerInfo.Info.LastActiveOn.Day + ", "
                              + playerInfo.Info.LastActiveOn.Year;
            }

            return lastActive;
        }
        
        /// <summary>
        /// Returns the index in the displayed list, or -1. The default struct equality compares
        /// every field, so isSelected has to match as well as PlayerInfo.
        /// </summary>
        public int GetPlayerIndex(Player player)
        {
            return _currentSecondFilteredPlayersList.IndexOf(player);
        }

        /// <summary>
        /// Fills a button for a displayed index. The toggle group and the back-reference are set
        /// only when missing, so pooled buttons keep them. The selection visual comes from the
        /// dictionary copy, because the displayed list may hold an older copy.
        /// </summary>
        private void UpdatePlayerButton(Transform transform, int index)
        {
            Player player = _currentSecondFilteredPlayersList[index];

            Toggle playerToggle = transform.GetComponent<Toggle>();
            if (playerToggle.group == null)
            {
                playerToggle.group = _toggleGroup;
            }

            PlayerButtonComponent candidate = transform.GetComponent<PlayerButtonComponent>();
            if (candidate.PlayerSelectionScrollRectController == null)
            {
                candidate.PlayerSelectionScrollRectController = this;
            }

            candidate.SetPlayerDetails(player, _playerSelectionComponent);
            if (_allPlayersDict.ContainsKey(player.PlayerInfo.ID))
            {
                candidate.SetSelectedVisual(_allPlayersDict[player.PlayerInfo.ID].isSelected, true);
            }
            
            // Names the object after the player ID; for example, ID 42 gives "Player #42".
            transform.name = PlayerNumberString + player.PlayerInfo.ID.ToString();
        }

        /// <summary>
        /// Fetches session counts and then players, waiting Delay before each call. On an exception
        /// it logs and returns, leaving all lists as they were. When the saved user is among the
        /// fetched players, the dictionary and all three lists are rebuilt. Otherwise nothing is
        /// rebuilt and the owner player is requested from the repository.
        /// </summary>
        private async Task UpdateAllPlayersDictionaryAsync()
        {
            List<FsxLivePlayer<PerformanceSession, PerformanceShot>> fetchedPlayers = null;
            List<SessionsCountAndId> playersCountData = null;

            bool personPresentInPlayersList;

            try
            {
                await Task.Delay(Delay);
                playersCountData = await _dataSystemFacade.GetSessionsCountForAllPlayersAsync();
                
                await Task.Delay(Delay);
                fetchedPlayers = await _dataSystemFacade.FetchFSXLivePlayersWithoutSessions();
            }
            catch (Exception e)
            {
                // After an exception is logged the method returns, and the lists keep the data they
                // already had.
                this.LogInc(e, Color.red);
                return;
            }


            // Copies each count onto the fetched player with the same ID. A count with no matching
            // player is skipped.
            for (int i = 0; i < playersCountData.Count; i++)
            {
                FsxLivePlayer<PerformanceSession, PerformanceShot> playerData = fetchedPlayers.FirstOrDefault(x => x != null && x.ID == playersCountData[i].PlayerId);

                if (playerData != null)
                {
                    playerData.SessionsCount = playersCountData[i].Count;
                }
            }

            // Local player data must always be in list.
            personPresentInPlayersList = false;

            for (int i = 0; i < fetchedPlayers.Count; ++i)
            {
                var player = fetchedPlayers[i];
                
                // Ridiculous null check because this has actually happened.
                if (player == null 
                    || player.Info == null
                    || player.FSXLiveUsername == null
                    || player.Info.Email == null)
                {
                    continue;
                }

                // Case-insensitive match of the saved username against either the live username or
                // the email. For example, a saved "Coach1" matches the username "coach1".
                if (player.FSXLiveUsername.ToLower()
                    == PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey).ToLower()
                    || player.Info.Email.ToLower()
                    == PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey).ToLower())
                {
                    personPresentInPlayersList = true;
                    break;
                }
            }

            // If the local player isn't in the list, it has to be made manually.
            if (personPresentInPlayersList)
            {
                // Clearing happens only after a successful fetch that contains the local user, so
                // in every other case the old list stays on screen.
                _allPlayersDict.Clear();
                _currentUnfilteredPlayersList.Clear();
                _currentFirstFilteredPlayersList.Clear();
                _currentSecondFilteredPlayersList.Clear();

                for (int i = 0; i < fetchedPlayers.Count; ++i)
                {
                    if (fetchedPlayers[i] == null)
                    {
                        continue;
                    }

                    Player playerButtonComponent = new Player { PlayerInfo = fetchedPlayers[i] };

                    // For a duplicate ID the first occurrence wins. Later entries with that ID go
                    // into neither the dictionary nor the unfiltered list.
                    if (!_allPlayersDict.ContainsKey(playerButtonComponent.PlayerInfo.ID))
                    {
                        _allPlayersDict.Add(playerButtonComponent.PlayerInfo.ID, playerButtonComponent);
                        _currentUnfilteredPlayersList.Add(_allPlayersDict[playerButtonComponent.PlayerInfo.ID]);
                    }
                }
            }
            else
            {
                CreateOwnerPlayer();
            }
        }

        /// <summary>
        /// Creates the Owner player. This is done specifically when this player
        /// is not in the player selection base.
        /// </summary>
        private void CreateOwnerPlayer()
        {
            // Asks the repository for the player with saved credentials. The scroll list is not
            // changed in this method.
            _playerRepository.GetPlayerDataWithSavedCredentials();
        }

        /// <summary>
        /// Clears selections, then starts the rebuild without waiting for it to finish.
        /// </summary>
        private void ReloadAfterUpdatingListAsync()
        {
            ResetAllSelections();
            GenerateScrollListAsync();
        }
        
        /// <summary>
        /// Clears the cells, then starts the fetch. Its continuation runs on the synchronization
        /// context current at call time. There it sorts and filters, sets totalCount and refills
        /// the cells.
        /// </summary>
        private async Task GenerateScrollListAsync()
        {
            _loopScrollRect.ClearCells();

            Observable.Create<Unit>(observer =>
            {
                UpdateAllPlayersDictionaryAsync().ContinueWith(
                    async task =>
                    {
                        // A faulted task is logged and passed to the observer as an error, and the
                        // lists stay as they are. Fetch exceptions are already caught inside
                        // UpdateAllPlayersDictionaryAsync, so this branch only sees exceptions
                        // thrown after the fetch.
                        if (task.IsFaulted)
                        {
                            this.Log($"Error in awaited task: {task.Exception}".AsError());
                            observer.OnError(task.Exception);
                        }
                        else
                        {
                            // FilterCurrentList ends in another sort, so the displayed list is
                            // sorted once this pair finishes.
                            SortCurrentList();
                            FilterCurrentList();

                            observer.OnNext(Unit.Default);
                            observer.OnCompleted();

                            // totalCount has to match the displayed list before RefillCells,
                            // because cells are filled by index into that list.
                            _loopScrollRect.totalCount = _currentSecondFilteredPlayersList.Count;

                            Observable.Create<Unit>(srObserver =>
                            {
                                _loopScrollRect.RefillCells();
                                srObserver.OnCompleted();
                                return Disposable.Empty;
                            })
                            .ObserveOnMainThread()
                            .Subscribe();
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());

                return Disposable.Empty;
            })
            .Subscribe();
        }

        /// <summary>
        /// Replaces every unfiltered entry with a copy whose isSelected is false and writes the
        /// same copy into the dictionary. The filtered lists keep their earlier copies.
        /// </summary>
        private void ResetAllSelections()
        {
            for (int i = 0; i < _currentUnfilteredPlayersList.Count; i++)
            {
                Player playerButtonComponent = new Player { PlayerInfo = _currentUnfilteredPlayersList[i].PlayerInfo, isSelected = false };
                _currentUnfilteredPlayersList[i] = playerButtonComponent;
                _allPlayersDict[playerButtonComponent.PlayerInfo.ID] = playerButtonComponent;
            }
        }

        private GameObject CreatePlayerButtonUsingFactory(GameObject gameObj, Transform parent = null)
        {
            return _playerButtonFactory.Create(gameObj, parent);
        }

        /// <summary>
        /// A value type: list and dictionary reads return copies, so any change has to be written
        /// back to take effect.
        /// </summary>
        public struct Player
        {
            public FsxLivePlayer<PerformanceSession, PerformanceShot> PlayerInfo;
            public bool isSelected;
        }
    }
}
