/*
 * Drives a form page for creating or editing a local player. Start wires the buttons and, when the
 * static IsEditing flag is set, fills the inputs, toggles and dropdowns from the selected or
 * active player. Saving checks the email and then raises OnEditPlayerEvent. Each subscribed
 * non-mirror instance answers it by creating a player when not editing and then copying the form
 * values into the player through the data facade. Birthdate fields are revalidated on every
 * change, and a static registry lets the derived age reach every live instance. Removal asks for
 * confirmation, deletes the player, raises the selection events and destroys the page object.
 */
using Zenlanix.Components.UI;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using DataSystem;
using SelmeDex;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.UiData;
using SegmentAnalytics;
using SytaTra.Models.Account;
using Assets.Scripts.Zenlanix.UiManagment.Pages;
using Zenlanix.EventSystem;
using TMPro;
using System.Linq;
using Assets.Scripts.Analytics.Segment;
using Zenlanix.UiManagment.Pages;

namespace Zenlanix.Workflows
{
    /// <summary>
    /// Positions in the serialized lists carry meaning, and both ApplyConfiguration and
    /// EditLocalPlayer rely on them. _inputFields holds first name, last name, email and phone at
    /// indices 0 to 3. _toggles holds male, female, left and right at 0 to 3. _dropdowns[0] is the
    /// skill level.
    /// </summary>
    public class PlayerConfigurationComponent : MonoBehaviour, IConfigurable, IMirroring, IPageComponent
    {
        [SerializeField] private Button _cancelButton = null;
        [SerializeField] private Button _closeButton = null;
        [SerializeField] private Button _saveButton = null;
        [SerializeField] private Button _removeButton = null;
        [SerializeField] private Button _confirmRemoveButton = null;
        [SerializeField] private GameObject _confirmRemovePanel = null;
        [SerializeField] private GameObject _removeConfirmPanel = null;
        [SerializeField] private GameObject[] _birthdateErrorIndicators = null;
        [SerializeField] private TMP_Dropdown _birthdateMonthDropdown = null;
        [SerializeField] private TMP_InputField _handicapInputField = null;
        [SerializeField] private List<TMP_Dropdown> _dropdowns = new List<TMP_Dropdown>();
        [SerializeField] private List<TMP_InputField> _inputFields = new List<TMP_InputField>();
        [SerializeField] private TMP_InputField _birthdateDayInput = null;
        [SerializeField] private TMP_InputField _birthdateYearInput = null;
        [SerializeField] private TMP_InputField _ageInput = null;
        [SerializeField] private List<Toggle> _toggles = new List<Toggle>();
        /// <summary>
        /// Replaced asynchronously on each enable and read only by the duplicate-email check; until
        /// a fetch completes it holds the previous result or the initial empty list.
        /// </summary>
        private List<FsxLivePlayer<PerformanceSession, PerformanceShot>> _players = new List<FsxLivePlayer<PerformanceSession, PerformanceShot>>();

        /// <summary>
        /// Email the form was loaded with. PlayerValidityCheck skips the duplicate check when the
        /// typed email equals it ignoring case, so an edited player can keep its own address.
        /// </summary>
        private string _currentEmail = string.Empty;

        /// <summary>
        /// Index into _inputFields of the focused field, where -1 means none; Tab navigation steps
        /// from this value.
        /// </summary>
        private int _selectedItem;

        /// <summary>
        /// Shared registry of live instances, filled in Awake and emptied in OnDestroy, so a
        /// birthdate change can write the age into every instance, mirrors included.
        /// </summary>
        private static List<PlayerConfigurationComponent> _playerConfigurationComponents = new List<PlayerConfigurationComponent>();

        /// <summary>
        /// Localisation keys passed through LanguageProcessor to build the month dropdown; dropdown
        /// index plus one is the month number.
        /// </summary>
        private readonly string[] Months = new string[]
        {
            "January",
            "February",
            "March",
            "April",
            "May",
            "June",
            "July",
            "August",
            "September",
            "October",
            "November",
            "December"
        };

        private const string MaleKey = "male";
        private const string FemaleKey = "female";
        private const string RightKey = "right";
        private const string LeftKey = "left";
        /// <summary>
        /// Also localisation keys; the duplicate-email message is built as part one, a space, the
        /// email, a space, then part two.
        /// </summary>
        private const string MessagePart1 = "A player with the email";
        private const string MessagePart2 = "already exists.";
        private const string PlayerType = "LocalPlayer";

        private IUiManager _uiManager;
        private DataSystemFacade _dataSystemFacade;
        private IAnalyticsTracking _analyticsCoordinator;

        /// <summary>
        /// Callback run once after a new player is created and then cleared, so a later creation
        /// does not repeat it.
        /// </summary>
        public static Action OnClose = null;
        /// <summary>
        /// Static, so every instance shares it; OnDisable resets it to false, while OnEnable sets
        /// IsCreating to true.
        /// </summary>
        public static bool IsEditing = false;
        private static bool _isCreating = false;
        public bool IsMirror { get; set; }
        public static bool IsCreating { get => _isCreating; private set => _isCreating = value; }

        /// <summary>
        /// Receives the services through Zenject injection; ApplyConfiguration and the event
        /// handlers depend on these fields.
        /// </summary>
        [Inject]
        private void Constructor(IUiManager uiManager, DataSystemFacade dataSystemFacade, IAnalyticsTracking analyticsCoordinator)
        {
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void Awake()
        {
            new UnityEngine.Object[]
                {
                    _cancelButton,
                    _closeButton,
                    _saveButton,
                    _removeButton,
                    _confirmRemoveButton,
                    _confirmRemovePanel,
                    _removeConfirmPanel,
                    _birthdateMonthDropdown,
                    _handicapInputField,
                    _birthdateDayInput,
                    _birthdateYearInput,
                    _ageInput
                }.HandleNullChecks();

            // Registers the instance and subscribes to the edit event; OnDestroy undoes both, and
            // removal drops the subscription earlier.
            _playerConfigurationComponents.Add(this);
            EventManager.Instance.GetEvent<OnEditPlayerEvent>().simpleEvent += EditPlayerData;
            SetColors();
            _selectedItem = -1;
            _removeConfirmPanel.SetActive(false);
            foreach (var input in _inputFields)
            {
                // The lambda captures the loop variable, which is fresh per iteration, and looks
                // up its index when focus arrives, so _selectedItem follows pointer focus as well
                // as Tab.
                input.onSelect.AddListener(str => { OnSelectInput(_inputFields.IndexOf(input)); });
            }
            // Month options are built here, before ApplyConfiguration sets the month value from a
            // loaded birthday.
            SetBirthdateDropdown();
        }

        private void Start()
        {
            // Starts the private ApplyConfiguration coroutine, not the empty interface
            // implementation.
            StartCoroutine(ApplyConfiguration());
        }

        private void OnEnable()
        {
            // On each enable the player list is refreshed, the first field is focused after the
            // frame ends and the birthdate error indicators are hidden.
            FetchPlayersAsync();
            StartCoroutine(DelaySelect(0));
            _isCreating = true;
            SetBirthdateErrorState(true);
        }

        private void OnDisable()
        {
            IsEditing = false;
            _isCreating = false;
        }

        private void OnDestroy()
        {
            _playerConfigurationComponents.Remove(this);
            EventManager.Instance.GetEvent<OnEditPlayerEvent>().simpleEvent -= EditPlayerData;
        }

        private void Update()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Shift+Tab steps back and wraps to the last field. C# remainder keeps the sign, so
            // with four fields and nothing selected, -2 % 4 is -2 and the negative check turns it
            // into 3; from 0, -1 likewise becomes 3.
            if (Input.GetKeyDown(KeyCode.Tab) && Input.GetKey(KeyCode.LeftShift))
            {
                int nextItem = _selectedItem;
                nextItem--;
                nextItem %= _inputFields.Count;
                if (nextItem < 0)
                {
                    nextItem = _inputFields.Count - 1;
                }

                StartCoroutine(DelaySelect(nextItem));
            }
            else if (Input.GetKeyDown(KeyCode.Tab))
            {
                int nextItem = _selectedItem;
                nextItem++;
                nextItem %= _inputFields.Count;
                StartCoroutine(DelaySelect(nextItem));
            }
        }

        private void SetColors()
        {
            // Resets the color of every child through the ColorChangeController, creating a new
            // CreateEditPlayer for each child.
            transform.GetAllChildren()
                .ForEach(x =>
                {
                    ServiceLocator.Instance.ColorChangeController.ResetObjectColor(
                        new CreateEditPlayer(_uiManager),
                        x.gameObject);
                });
        }

        /// <summary>
        /// The argument means the date is valid, so true hides every error indicator and false
        /// shows them all.
        /// </summary>
        private void SetBirthdateErrorState(bool dateValid)
        {
            foreach (GameObject birthdateErrorIndicator in _birthdateErrorIndicators)
            {
                birthdateErrorIndicator.SetActive(!dateValid);
            }
        }

        /// <summary>
        /// Explicit interface implementation that only yields one frame; the page setup lives in
        /// the private overload started from Start.
        /// </summary>
        IEnumerator IConfigurable.ApplyConfiguration()
        {
            yield return null;
        }

        private IEnumerator ApplyConfiguration()
        {
            // Cancel destroys the page directly, while Close first raises HideAllNumPadsEvent.
            _cancelButton.onClick.AddListener(() => { _uiManager.DestroyPage<PlayerConfigurationPage>(); });
            _closeButton.onClick.AddListener(Close);

            _removeButton.onClick.AddListener(() => { _confirmRemovePanel.SetActive(true); });
            // The remove button only opens the confirmation panel; the player is removed only
            // through this confirm button.
            _confirmRemoveButton.onClick.AddListener(async () => { await OnRemovePlayerHandlerAsync(); });

            // Waits a tenth of a second in unscaled time, unaffected by Time.timeScale, before
            // reading IsEditing and the player.
            yield return new WaitForSecondsRealtime(0.1f);

            if (IsEditing)
            {
                var player = GetPlayerFromSelection();
                // Missing Info and gender are filled in on the player object itself, so a player
                // without a gender gets the male toggle below.
                if (player.Info == null)
                {
                    player.Info = new GetInfoResponse();
                }

                if (player.Info.Gender == string.Empty || player.Info.Gender == null)
                {
                    player.Info.Gender = MaleKey;
                }

                if (player.FSXLiveUsername != null)
                {
                    // Hides the remove button when the player's username equals the one stored
                    // under PlayerPrefsKeys.UsernameKey; a player with no username always shows
                    // it.
                    _removeButton.gameObject.SetActive(player.FSXLiveUsername != PlayerPrefs.GetString(PlayerPrefsKeys.UsernameKey));
                }
                else
                {
                    _removeButton.gameObject.SetActive(true);
                }

                string gender = player.Info.Gender;
                string handedness = string.Empty;
                string skillLevel = string.Empty;
                string handicap = string.Empty;
                string firstName = string.Empty;
                string lastName = string.Empty;
                string email = string.Empty;
                string phoneNumber = string.Empty;
                string birthDayString = string.Empty;

                // Null fields become empty strings so the ToLower calls and text assignments below
                // never see null.
                if (player.Info.PlayerLevel != null)
                {
                    skillLevel = player.Info.PlayerLevel;
                }
                if (player.Info.Handicap != null)
                {
                    handicap = player.Info.Handicap;
                }
                if (player.Info.FirstName != null)
                {
                    firstName = player.Info.FirstName;
                }
                if (player.Info.LastName != null)
                {
                    lastName = player.Info.LastName;
                }
                if (player.Info.PhoneNumber != null)
                {
                    phoneNumber = player.Info.PhoneNumber;
                }
                if (player.Info.Handedness != null)
                {
                    handedness = player.Info.Handedness;
                }
                if (player.Info.Email != null)
                {
                    email = player.Info.Email;
                    _currentEmail = email;
                }

                // A default DateTime formats as 01/01/0001 and is treated as no birthday, leaving
                // the birthdate fields empty. For a March 5 birthday the MM/dd/yyyy string splits
                // into "03", "05" and the year, giving month index 2 and day "05".
                if (!String.Equals(player.Info.BirthDay.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), "01/01/0001"))
                {
                    birthDayString = player.Info.BirthDay.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    string[] splitBirthday = birthDayString.Split('/');
                    _birthdateMonthDropdown.value = Int32.Parse(splitBirthday[0]) - 1;
                    _birthdateDayInput.text = splitBirthday[1];
                    _birthdateYearInput.text = splitBirthday[2];
                    // Age is filled only when the formatted date is ten characters, that is with a
                    // four-digit year.
                    if (birthDayString.Length == 10)
                        _ageInput.text = CalculateAge(player.Info.BirthDay).ToString();

                }
                _inputFields[0].text = firstName;
                _inputFields[1].text = lastName;
                _inputFields[2].text = email;
                _inputFields[3].text = phoneNumber;

                _handicapInputField.text = handicap;

                // Every toggle is set explicitly on or off, so a value matching neither key leaves
                // both toggles of that pair off.
                if (gender.ToLower() == MaleKey)
                {
                    _toggles[0].isOn = true;
                }
                else
                {
                    _toggles[0].isOn = false;
                }

                if (gender.ToLower() == FemaleKey)
                {
                    _toggles[1].isOn = true;
                }
                else
                {
                    _toggles[1].isOn = false;
                }

                if (handedness.ToLower() == LeftKey)
                {
                    _toggles[2].isOn = true;
                }
                else
                {
                    _toggles[2].isOn = false;
                }

                if (handedness.ToLower() == RightKey)
                {
                    _toggles[3].isOn = true;
                }
                else
                {
                    _toggles[3].isOn = false;
                }
                
                // Matches the stored skill level by option text; when nothing matches, the
                // dropdown falls back to index 0.
                TMP_Dropdown.OptionData skillOption = _dropdowns[0].options
                    .Where(x => x.text == skillLevel)
                    .FirstOrDefault();

                var setIndex = 0;
                if (skillOption != null)
                {
                    setIndex = _dropdowns[0].options.IndexOf(skillOption);
                }
                _dropdowns[0].value = setIndex;
            }

            // Listeners are added after the fields are filled, so loading a player does not fire
            // OnBirthdateChanged; from then on each edit of month, day or year revalidates and
            // recomputes the age.
            _birthdateMonthDropdown.onValueChanged.AddListener(delegate(int i) { OnBirthdateChanged(); });

            _birthdateDayInput.onValueChanged.AddListener(delegate(string s) { OnBirthdateChanged();; });

            _birthdateYearInput.onValueChanged.AddListener(delegate(string s) { OnBirthdateChanged(); });
        }

        private void OnBirthdateChanged()
        {
            // An invalid date clears only this instance's age field.
            if (!ValidateBirthdate())
            {
                _ageInput.text = string.Empty;
                return;
            }

            DateTime date = DateTime.Now;
            int month = _birthdateMonthDropdown.value + 1;
            string setMonth = month.ToString("00");
            string setDay = _birthdateDayInput.text;

            // A single-digit day is padded so a complete date has the ten-character MM/dd/yyyy
            // form; month 3, day 7 and a four-digit year give 03/07/yyyy.
            if (setDay.Length == 1)
                setDay = setDay.Insert(0, "0");

            string dateString = setMonth + "/" + setDay + "/" + _birthdateYearInput.text;
            DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);


            // Writes the same age into every registered instance so mirrored copies stay in step;
            // a string of any other length clears the age everywhere.
            foreach (var component in _playerConfigurationComponents)
            {
                if (dateString.Length == 10)
                {
                    component._ageInput.text = CalculateAge(date).ToString();
                }
                else
                {
                    component._ageInput.text = string.Empty;
                }
            }
        }

        private bool ValidateBirthdate()
        {
            // Also sets the save button's interactable state, which OnSaveButtonHandler checks
            // before saving.
            bool isValid = true;

            try
            {
                bool valid = true;
                bool dayEmpty = string.IsNullOrEmpty(_birthdateDayInput.text);
                bool yearEmpty = string.IsNullOrEmpty(_birthdateYearInput.text);

                // A year with fewer than four digits is invalid without being parsed.
                if (!yearEmpty)
                {
                    if (_birthdateYearInput.text.Length < 4)
                    {
                        valid = false;
                    }
                }

                if (valid)
                {
                    // With day and year both empty the date counts as valid and nothing is parsed.
                    // If only one of them is filled, parsing the empty one throws and the catch
                    // marks the date invalid.
                    if (!dayEmpty || !yearEmpty)
                    {
                        int month = _birthdateMonthDropdown.value + 1;
                        int year = Int32.Parse(_birthdateYearInput.text);
                        int day = Int32.Parse(_birthdateDayInput.text);

                        // Years from a hundred before the current year up to the current one are
                        // accepted; in the current year a later month, or a later day in this
                        // month, is rejected.
                        if (year > DateTime.Now.Year || year < (DateTime.Now.Year - 100))
                        {
                            valid = false;
                        }
                        else if (year == DateTime.Now.Year)
                        {
                            if (month > DateTime.Now.Month)
                            {
                                valid = false;
                            }
                            else if (month == DateTime.Now.Month)
                            {
                                if (day > DateTime.Now.Day)
                                {
                                    valid = false;
                                }
                            }
                        }
                        else if (day > 31)
                        {
                            valid = false;
                        }
                    }
                }

                SetBirthdateErrorState(valid);
                isValid = valid;
                _saveButton.interactable = isValid;
            }
            catch
            {
                SetBirthdateErrorState(false);
                isValid = false;
                _saveButton.interactable = isValid;
            }

            return isValid;
        }

        /// <summary>
        /// Subtracts the birth year from the current year and takes one off when this year's
        /// birthday is still ahead. If the difference is 40 but the birthday falls later this
        /// month, the result is 39.
        /// </summary>
        private int CalculateAge(DateTime birthDate)
        {
            int age = 0;
            age = DateTime.Now.Year - birthDate.Year;
            if (DateTime.Now.Month < birthDate.Month || (DateTime.Now.Month == birthDate.Month && DateTime.Now.Day < birthDate.Day))
                age--;

            return age;
        }

        /// <summary>
        /// Handler for OnEditPlayerEvent; mirror instances return at once, so only non-mirror
        /// instances write the player.
        /// </summary>
        private void EditPlayerData()
        {
            if (IsMirror)
            {
                return;
            }
            EditPlayerAsync();
        }

        /// <summary>
        /// async void, so whoever raises the event does not wait for creation or the edit to
        /// finish.
        /// </summary>
        private async void EditPlayerAsync()
        {
            if (!IsEditing)
            {
                try
                {
                    // When not editing, a player named from the first and last name joined without
                    // a space is created first. On failure the error is logged and the method
                    // returns, so no edit happens and OnClose is not run.
                    await _dataSystemFacade.CreatePlayer(_inputFields[0].text + _inputFields[1].text, false, false);
                    _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track,
                        "Player Added - Pro", new AnalyticsTrackPlayerAddedData()
                        {
                            player_type = PlayerType, fsx_live_user_id = ""
                        });
                }
                catch (Exception e)
                {
                    Debug.LogError($"Exception on CreatePlayer e {e}");
                    return;
                }
            }

            // Outside editing this resolves to the facade's active player.
            FsxLivePlayer<PerformanceSession, PerformanceShot> player = GetPlayerFromSelection();

            // Online accounts get the same local edit and are then pushed to the network when a
            // token exists for the logged-in user; handedness is sent as "R" or "L" from
            // RightHanded, which EditLocalPlayer has just set.
            if (IsEditing && player.IsOnlineAccount)
            {
                EditLocalPlayer(player);
                
                var token = ServiceLocator.Instance.NetworkManager.GetTokenOnLoggedInUser(player.playerName);

                if (!string.IsNullOrEmpty(token))
                {
                    ServiceLocator.Instance.NetworkManager.UpdateUser(new UpdateUserParams
                    {
                        AuthorizationToken = new Guid(token), 
                        Email = player.Info.Email,
                        FirstName = player.Info.FirstName,
                        LastName = player.Info.LastName,
                        Username = player.playerName,
                        PhoneNumber = player.Info.PhoneNumber,
                        Handedness = player.RightHanded ? "R" : "L"
                    }, null, null);
                }
            }
            else
            {
                EditLocalPlayer(player);
            }

            // OnClose runs only after a creation, never after an edit.
            if (!IsEditing)
            {
                OnClose?.Invoke();
                OnClose = null;
            }
        }

        /// <summary>
        /// Copies the form into the player, creating Info if missing, then persists it and notifies
        /// listeners.
        /// </summary>
        private void EditLocalPlayer(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
        {
            if (player.Info == null)
            {
                player.Info = new GetInfoResponse();
            }
            
            player.Info.FirstName = _inputFields[0].text;
            player.Info.LastName = _inputFields[1].text;
            player.Info.Email = _inputFields[2].text;
            player.Info.PhoneNumber = _inputFields[3].text;
            // The skill level is stored as the option text, which ApplyConfiguration later matches
            // back by text.
            player.Info.PlayerLevel = _dropdowns[0].options[_dropdowns[0].value].text;

            // Male is checked first, so it wins if both toggles are on; with neither on, gender
            // becomes an empty string. Handedness follows the same pattern, with left checked
            // first.
            if (_toggles[0].isOn)
            {
                player.Info.Gender = MaleKey;
            }
            else if (_toggles[1].isOn)
            {
                player.Info.Gender = FemaleKey;
            }
            else
            {
                player.Info.Gender = string.Empty;
            }

            if (_toggles[2].isOn)
            {
                player.Info.Handedness = LeftKey;
            }
            else if (_toggles[3].isOn)
            {
                player.Info.Handedness = RightKey;
            }
            else
            {
                player.Info.Handedness = string.Empty;
            }

            // RightHanded follows only the right toggle, so an empty handedness sets it to false.
            player.RightHanded = _toggles[3].isOn;
            
            int month = _birthdateMonthDropdown.value + 1;
            string setMonth = month.ToString("00");
            
            // BirthDay is replaced only when the text parses, so empty or partial fields keep the
            // previous birthday.
            if (DateTime.TryParse(setMonth + "/" + _birthdateDayInput.text + "/" + _birthdateYearInput.text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                player.Info.BirthDay = date;
            }

            // An empty handicap field leaves the stored handicap unchanged.
            if (!string.IsNullOrEmpty(_handicapInputField.text))
            {
                player.Info.Handicap = _handicapInputField.text;
            }

            Zenlanix.Tools.Logger.Log("EDITING PLAYER " + player.playerName + " = " + player.Info?.FirstName + " " + player.Info?.LastName);

            // A failed update is only logged; CallActiveArgs and the selection-update event still
            // run.
            try
            {
                _dataSystemFacade.UpdatePlayer(player);
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Exception on update player e {e}");
            }

            _dataSystemFacade.CallActiveArgs();
            EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
        }

        /// <summary>
        /// Waits until the end of the frame, then activates and selects the field at the given
        /// index.
        /// </summary>
        private IEnumerator DelaySelect(int index)
        {
            yield return new WaitForEndOfFrame();
            _inputFields[index].ActivateInputField();
            _inputFields[index].Select();
        }

        private void OnSelectInput(int item)
        {
            _selectedItem = item;
        }

        /// <summary>
        /// The static selected player from PlayerSelectionComponent is used only while editing and
        /// only when set; otherwise the facade's active player is returned.
        /// </summary>
        private FsxLivePlayer<PerformanceSession, PerformanceShot> GetPlayerFromSelection()
        {
            if ((PlayerSelectionComponent.SelectedPlayer != null) && IsEditing)
            {
                return PlayerSelectionComponent.SelectedPlayer;
            }

            return _dataSystemFacade.GetActivePlayer();
        }

        /// <summary>
        /// Hides any numeric pads through the event before destroying the page.
        /// </summary>
        public void Close()
        {
            EventManager.Instance.GetEvent<HideAllNumPadsEvent>().simpleEvent.Invoke();
            _uiManager.DestroyPage<PlayerConfigurationPage>();
        }
        
        /// <summary>
        /// Save proceeds only while the birthdate keeps the button interactable and the email
        /// passes. The edit event then reaches every subscribed instance before this page is
        /// closed.
        /// </summary>
        public void OnSaveButtonHandler()
        {
            if (!_saveButton.interactable)
            {
                return;
            }
            
            if (!PlayerValidityCheck(true))
            {
                return;
            }

            EventManager.Instance.Invoke<OnEditPlayerEvent>();
            Close();
        }

        /// <summary>
        /// Only raises OnPreviousStepEvent; the cancel button's own listener destroys the page
        /// separately.
        /// </summary>
        public void OnCancelButtonHandler()
        {
            EventManager.Instance.Invoke<OnPreviousStepEvent>();
        }
        
        /// <summary>
        /// The email must parse and, unless it equals _currentEmail ignoring case, must not belong
        /// to any fetched player. On failure the email field is put into its error state when
        /// displayErrorsOnInvalid is true.
        /// </summary>
        private bool PlayerValidityCheck(bool displayErrorsOnInvalid)
        {
            bool isValid = true;
            string email = _inputFields[2].text;

            if (!ValidateMailString(email))
            {
                isValid = false;
            }

            if (isValid)
            {
                if (!string.Equals(email, _currentEmail, StringComparison.OrdinalIgnoreCase))
                {
                    isValid = !CheckExistingPlayers(email);
                }
            }

            if (!isValid)
            {
                if (displayErrorsOnInvalid)
                {
                    _inputFields[2].GetComponent<InputFieldWithStates>().SetState(InputFieldWithStates.InputFieldState.Error);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Skips players without Info and compares emails ignoring case. A match opens a popup with
        /// the localised message, and its callback closes the popup. Exceptions are swallowed and
        /// whatever flag was reached is returned.
        /// </summary>
        private bool CheckExistingPlayers(string email)
        {
            bool emailExists = false;
            
            try
            {
                emailExists = _players.Where(player => player.Info != null)
                    .ToList().Any(player => string.Equals(player.Info.Email, email, StringComparison.OrdinalIgnoreCase));

                if (emailExists)
                {
                    string message = LanguageProcessor.GetString(MessagePart1) + " " + email + " " + LanguageProcessor.GetString(MessagePart2);

                    _uiManager.CreatePage<InformationPopup>(null).SetActive(
                                                                                   true,
                                                                                   new ErrorMessageUiData
                                                                                               {
                                                                                               Message = message,
                                                                                               Callback = () =>
                                                                                                          {
                                                                                                              _uiManager.DestroyPage<InformationPopup>();
                                                                                                          }
                                                                                               });
                }
            }
            catch
            {
            }

            return emailExists;
        }
        
        /// <summary>
        /// async void; the list is replaced whenever the fetch finishes.
        /// </summary>
        private async void FetchPlayersAsync()
        {
            _players = await _dataSystemFacade.FetchFSXLivePlayersWithoutSessions();
        }

        private bool ValidateMailString(string email)
        {
            try
            {
                System.Net.Mail.MailAddress mailAddress = new System.Net.Mail.MailAddress(email);
                if (mailAddress.Address == email)
                {
                    string[] host = (email.Split('@'));
                    string hostname = host[1];
                    if (hostname.Contains(@"."))
                    {
                        string[] domain = hostname.Split('.');
                        if (domain[1].Length > 0)
                            return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// An online account is first removed as logged-in, then the player is removed from the
        /// facade, the active args are refreshed and selection data updated. This instance
        /// unsubscribes before raising OnEditPlayerEvent, so only the other subscribers handle it,
        /// and destroying the object then runs OnDestroy.
        /// </summary>
        private async Task OnRemovePlayerHandlerAsync()
        {
            var player = GetPlayerFromSelection();
            if (player.IsOnlineAccount)
            {
                ServiceLocator.Instance.NetworkManager.RemoveUserAsLoggedIn(player.FSXLiveUsername);
            }
            await _dataSystemFacade.RemovePlayer(player);
            _dataSystemFacade.CallActiveArgs();
            
            EventManager.Instance.Invoke<OnUpdatePlayerSelectionData>();
            EventManager.Instance.GetEvent<OnEditPlayerEvent>().simpleEvent -= EditPlayerData;
            EventManager.Instance.Invoke<OnEditPlayerEvent>();
            
            Destroy(gameObject);
        }

        /// <summary>
        /// Rebuilds the options from localised month names in calendar order, so option index i is
        /// month i plus one.
        /// </summary>
        private void SetBirthdateDropdown()
        {
            _birthdateMonthDropdown.ClearOptions();

            List<TMP_Dropdown.OptionData> months = new List<TMP_Dropdown.OptionData>();

            for (int i = 0; i < Months.Length; i++)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                option.text = LanguageProcessor.GetString(Months[i]);
                months.Add(option);
            }

            _birthdateMonthDropdown.AddOptions(months);
        }

        /// <summary>
        /// Returns this component's own GameObject as the page object.
        /// </summary>
        public GameObject GetPage()
        {
            return gameObject;
        }
    }
}
