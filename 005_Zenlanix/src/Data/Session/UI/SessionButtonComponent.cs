/*
 * Drives one row in a session history list. SetSessionDetails copies a HistorySession into a
 * SessionInfo, fills the labels and caches the date, club and tag strings that the delete popup
 * later shows. Selection comes from the selection toggle, OnEnable or SetSessionDetails and goes
 * through SetSelectedAsync. That method tells the session loading coordinator first, then updates
 * the visuals, the scroll controller and the delete button. The star toggle saves the starred flag
 * through the injected DataSystemFacade.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.DataStructures.Ball;
using Zenlanix.Extensions;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.UiData;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Data.Session.UI
{
    /// <summary>
    /// Plain container for the values shown on a session row. The string fields hold formatted
    /// forms of the list and date fields.
    /// </summary>
    public class SessionInfo
    {
        public string PlayerName = "";
        public string Phone = "";
        public string Email = "";
        public DateTime Created;
        public string CreatedString = "";
        public List<string> Clubs = new List<string>();
        public string ClubsString = "";
        public List<Tag> Tags = new List<Tag>();
        public string TagsString = "";
        public List<Ball.BallTypes> Balls = new List<Ball.BallTypes>();
        public string BallsString = "";
        public int TotalShots = 0;
        public bool Starred = false;
    }

    public class SessionButtonComponent : MonoBehaviour
    {
        [SerializeField] private GameObject _unloadText;
        [SerializeField] private Image[] _backgroundImagesLoaded;
        [SerializeField] private Image[] _backgroundImagesUnloaded;
        private HistorySession _performanceSession;
        private SessionInfo _sessionInfo;
        [SerializeField] private TMP_Text _createdDate;
        [SerializeField] private TMP_Text _totalShotCount;
        [SerializeField] private TMP_Text _playerName;
        [SerializeField] private TMP_Text _clubList;
        [SerializeField] private TMP_Text _tagList;
        [SerializeField] private TMP_Text _loadText;
        [SerializeField] private Toggle _starToggle;
        [SerializeField] private Toggle _selectionToggle;
        [SerializeField] private Button _deleteButton;
        [SerializeField] private CanvasGroup _deleteCanvasGroup;

        private IUiManager _uiManager;
        private ISessionButtonDataSource _dataSource;
        
        private string _createdDateString;
        private string _clubStringList;
        private string _tagStringList;

        private const float ButtonFadeAmount = 0.25f;
        public SessionLoadingScrollRectController SessionLoadingScrollRectController;

        private DataSystemFacade _dataSystemFacade;

        [Inject]
        public void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }

        private void Awake()
        {
            // The star handler passes the toggle's current state to SetStarredAsync through
            // Task.Run and does not wait for it. The selection handler likewise ignores the event
            // argument and reads isOn.
            _starToggle.onValueChanged.AddListener((a => { Task.Run(async () => await SetStarredAsync(_starToggle.isOn)); }));
            _selectionToggle.onValueChanged.AddListener((a => { SetSelectedAsync(_selectionToggle.isOn);}));
            _deleteButton.onClick.AddListener(OnDeleteButtonClicked);
        }

        private void OnDestroy()
        {
            // RemoveAllListeners also drops the lambdas added in Awake, which RemoveListener could
            // not match because they are not stored.
            _starToggle.onValueChanged.RemoveAllListeners();
            _selectionToggle.onValueChanged.RemoveAllListeners();
            _deleteButton.onClick.RemoveListener(OnDeleteButtonClicked);
        }

        private void OnEnable()
        {
            // Re-reads the selection from the data source whenever the row is enabled, so a
            // re-shown row matches the current selection. Before SetSessionDetails has run, it
            // falls back to the toggle, and SetSelectedAsync then returns at once because there is
            // no session.
            if (_dataSource != null && _performanceSession != null)
            {
                SetSelectedAsync(_dataSource.IsSessionSelectedById(_performanceSession.Id));
            }
            else
            {
                SetSelectedAsync(_selectionToggle.isOn);
            }
        }

        public void SetSessionDetails(HistorySession session, IUiManager uiManager, ISessionButtonDataSource dataSource)
        {
            // A null session leaves every field from an earlier call untouched, including the UI
            // manager and data source.
            if (session == null)
            {
                return;
            }

            _uiManager = uiManager;
            _dataSource = dataSource;
            
            // session.Created is treated as a tick count by the DateTime constructor.
            SessionInfo sessionInfo = new SessionInfo
            {
                PlayerName = session.PlayerName ?? "",
                Created = new DateTime(session.Created),
            };

            // Built from the month text of DATE_FORMAT_MON_ABR, a period, the day and the year.
            // Unlike GetDate, this path does not pass the month through LanguageProcessor.
            sessionInfo.CreatedString =
                $"{sessionInfo.Created.ToString(DateTimeHelper.DATE_FORMAT_MON_ABR)}. " +
                $"{sessionInfo.Created.Day} " +
                $"{sessionInfo.Created.Year}";

            sessionInfo.TotalShots = session.ShotCount;
            sessionInfo.Clubs = session.Clubs;
            sessionInfo.ClubsString = SessionLoadingScrollRectController.GetClubsStringFromShotGroups(session.Clubs);
            sessionInfo.Tags = session.Tags;
            sessionInfo.TagsString = SessionLoadingScrollRectController.GetTagsStringFromShotGroups(session.Tags);
            sessionInfo.Starred = session.Starred;

            // Stored before SetSelectedAsync below, which returns early while the session is null.
            _performanceSession = session;

            _sessionInfo = sessionInfo;
            SetSessionDisplayInfo(sessionInfo);
            
            // Cached for OnDeleteButtonClicked, which passes them to the confirmation popup so it
            // does not have to format them again.
            _createdDateString = sessionInfo.CreatedString;
            _clubStringList = sessionInfo.ClubsString;
            _tagStringList = sessionInfo.TagsString;
            
            // Needs a non-null dataSource, because the row's selection is taken from it rather
            // than from the toggle.
            SetSelectedAsync(_dataSource.IsSessionSelectedById(_performanceSession.Id));
        }

        /// <summary>
        /// When updateWithoutNotifyingComponent is true, the toggle is only synced silently. When
        /// it is false, the change is reported to the scroll controller instead, if one is set.
        /// </summary>
        public void SetSelectedVisual(bool isSelected, bool updateWithoutNotifyingComponent)
        {
            _loadText.gameObject.SetActive(!isSelected);
            _unloadText.SetActive(isSelected);

            // The load label's text component is enabled only when the active theme's type is
            // exactly DarkColorTheme. A type derived from it does not match this comparison.
            if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme))
            {
                _loadText.enabled = true;
            }
            else
            {
                _loadText.enabled = false;
            }


            SetButtonColors(isSelected);

            if (updateWithoutNotifyingComponent)
            {
                _selectionToggle.SetIsOnWithoutNotify(isSelected);
            }
            else if (SessionLoadingScrollRectController != null)
            {
                SessionLoadingScrollRectController.SetSessionSelected(_performanceSession.Id, isSelected);
            }

            // Reads the toggle itself, so in the notifying path the delete button follows the
            // toggle's current state rather than isSelected.
            ToggleDeleteButton();
        }

        private void SetButtonColors(bool selected = false)
        {
            // set colors
            for (int i = 0; i < _backgroundImagesLoaded.Length; i++)
            {
                // The arrays follow opposite flags, so only the loaded or the unloaded images are
                // enabled.
                _backgroundImagesLoaded[i].enabled = selected;
            }

            for (int i = 0; i < _backgroundImagesUnloaded.Length; i++)
            {
                _backgroundImagesUnloaded[i].enabled = !selected;
            }
        }

        #region Text set-up methods

        private void SetSessionDisplayInfo(SessionInfo info)
        {
            string tagString = "";

            UnitSystem system = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits;
            
            // A formatted numeric tag already ends in ", ", so a separator is added only when the
            // last character is not that space, and never after the last tag. Single-word tags
            // "Driver" and "Wedge" give "Driver, Wedge".
            for (int i = 0; i < info.Tags.Count; i++)
            {
                tagString += FormatSessionShotGroupTags(info.Tags[i].name);

                if (tagString[tagString.Length - 1] != ' ')
                {
                    tagString += (i + 1) == info.Tags.Count ? "" : ", ";
                }
            }

            _createdDate.text = info.CreatedString;
            _totalShotCount.text = info.TotalShots.ToString();
            _playerName.text = info.PlayerName;
            _clubList.text = info.ClubsString;
            _tagList.text = tagString;

            _starToggle.SetIsOnWithoutNotify(info.Starred);
        }

        private const string ImperialMeasurementSuffix = "yds";
        private const string MetricMeasurementSuffix = "m";

        /// <summary>
        /// The suffix follows the currently selected distance units. Every unit system other than
        /// Imperial gets the metric suffix.
        /// </summary>
        private string AppendUnitMeasureSuffix(string toAppend)
        {
            if (ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial)
            {
                return toAppend.AppendSuffix(ImperialMeasurementSuffix, false);
            }

            return toAppend.AppendSuffix(MetricMeasurementSuffix, false);
        }

        /// <summary>
        /// Formats a tag as its first word followed by the rounded numeric value of its second word and the distance unit suffix
        /// </summary>
        private string FormatSessionShotGroupTags(string tag)
        {
            string newString = tag;
            // Split with no arguments breaks on whitespace. Words after the second are dropped
            // from the formatted result.
            string[] words = newString.Split();
            string firstWordCapitalized = words[0];

            if (words.Length > 1)
            {
                string numValue = words[1].IsolateNumericValueFrontString();
                
                // A second word with no leading numeric value leaves the tag unchanged.
                if (!string.IsNullOrEmpty(numValue))
                {
                    // round to int value
                    int numericalStrValue = (int)Math.Round(numValue.ConvertStringToFloat());
                    
                    // Math.Round uses banker's rounding by default, so 12.5 becomes 12 and 13.5
                    // becomes 14.
                    newString = firstWordCapitalized + " " + numericalStrValue.ToString();

                    // The trailing ", " is what the last-character check in SetSessionDisplayInfo
                    // detects.
                    newString = AppendUnitMeasureSuffix(newString) + ", ";
                }
            }
            else
            {
                newString = tag;
            }

            return newString;
        }

        /// <summary>
        /// long.Parse throws FormatException on a non-numeric string. The number is read as
        /// DateTime ticks, and only the month abbreviation is translated before the text is
        /// rebuilt.
        /// </summary>
        private (DateTime date, string dateAsString) GetDate(string date)
        {
            string createdString = "";
            DateTime createdDate = new DateTime(long.Parse(date));

            // store month string so we can override the value with the translation, then reinsert it
            string monthStr = createdDate.ToString(DateTimeHelper.DATE_FORMAT_MON_ABR);
            monthStr = LanguageProcessor.GetString(monthStr);
            createdString = $"{monthStr}. {createdDate.Day} {createdDate.Year}";

            return (createdDate, createdString);
        }
        #endregion

        #region Set-up methods

        private async Task SetStarredAsync(bool value)
        {
            if (_performanceSession == null)
            {
                return;
            }

            // The cached info and the session object are updated before the save, so the row
            // reflects the new value while the save is pending.
            _sessionInfo.Starred = value;
            _performanceSession.Starred = value;
            await _dataSystemFacade.UpdateSessionStarredStatusByIdAsync(_performanceSession.Id, _performanceSession.Starred);
        }

        /// <summary>
        /// async void, so callers cannot await it or see its exceptions. The loading coordinator is
        /// updated first, and the visuals change only after that call completes.
        /// </summary>
        private async void SetSelectedAsync(bool isSelected)
        {
            if (_performanceSession == null)
            {
                return;
            }

            await ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectSessionForLoading(
                _performanceSession.Id, isSelected);
            // Passing false makes SetSelectedVisual report the change to the scroll controller.
            SetSelectedVisual(isSelected, false);
            ToggleDeleteButton();
        }

        private void OnDeleteButtonClicked()
        {
            // The popup receives the strings cached in SetSessionDetails.
            // DeleteSessionMessageUiData is the type that
            // SessionHistoryDeleteComponent.ShowSessionToDelete casts its input to.
            SessionDeleteConfirmationPopup confirmationPopup = _uiManager.CreatePage<SessionDeleteConfirmationPopup>();
            DeleteSessionMessageUiData data = new DeleteSessionMessageUiData()
            {
                Session = _performanceSession,
                UiManager = _uiManager,
                CreatedDateString = _createdDateString,
                ClubStringList = _clubStringList,
                TagStringList = _tagStringList,
            };
            confirmationPopup.SetActive(true, data);
        }

        private void ToggleDeleteButton()
        {
            // A session selected for loading cannot be deleted from this row. The button is faded
            // to ButtonFadeAmount and made non-interactable until the toggle is off.
            if (_selectionToggle.isOn)
            {
                _deleteCanvasGroup.interactable = false;
                _deleteCanvasGroup.alpha = ButtonFadeAmount;
            }
            else
            {
                _deleteCanvasGroup.interactable = true;
                _deleteCanvasGroup.alpha = 1;
            }
        }

        #endregion
    }
}
