/*
 * Drives a report picker popup: the user chooses a report type from a set of buttons, sees that
 * type's localized description, icon and detail lines, may type a note of up to 600 characters,
 * and then submits or cancels. Selection state lives in _currentReportType and
 * _lastSelectedCustomButton, which the text, layout, colour and lock logic all read, so
 * HandleReportSelection must run before any of them. Submitting records an analytics event, starts
 * the report through the reports coordinator and destroys the popup page. Language, colour theme,
 * subscription and comparison events from the service locator are subscribed in Awake and removed
 * in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DataSystem;
using PRIBEVIO;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Coordinators;
using Zenlanix.DataStructures.Shot;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using SegmentAnalytics;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Reports.Components
{
    public class ReportWarningPopupComponent : InjectableMonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _exitButton;
        [SerializeField] private GameObject _childPanel;

        [SerializeField] private GameObject _line1GameObject;
        [SerializeField] private GameObject _line2GameObject;
        [SerializeField] private GameObject _line3GameObject;
        [SerializeField] private Transform _innerInputContainer;
        [SerializeField] private Transform _outerInputContainer;
        [SerializeField] private TMP_InputField _reportInputField;
        [SerializeField] private TMP_Text _botText1;
        [SerializeField] private TMP_Text _botText2;
        [SerializeField] private TMP_Text _detailedHeaderText;
        [SerializeField] private TMP_Text _detailedLine1;
        [SerializeField] private TMP_Text _detailedLine2;
        [SerializeField] private TMP_Text _detailedLine3;
        [SerializeField] private Image _detailIcon;
        [SerializeField] private Image _inputFieldBackground;

        [SerializeField] private CustomReportsBtn _gappingAnalysisReportButton;
        [SerializeField] private CustomReportsBtn _summaryReportButton;
        [SerializeField] private CustomReportsBtn _ballFlightReportButton;
        [SerializeField] private CustomReportsBtn _clubDeliveryReportButton;
        [SerializeField] private CustomReportsBtn _clubCompareReportButton;
        [SerializeField] private CustomReportsBtn _fullDetailReportButton;
        [SerializeField] private CustomReportsBtn _sfeReportButton;

        /// <summary>
        /// Input-field background colours; SetColor picks one from the report type and colour mode.
        /// </summary>
        [field: SerializeField] public Color _fullReportStudioMode;
        [field: SerializeField] public Color _fullReportHighContrastMode;
        [field: SerializeField] public Color _reportStudioMode;
        [field: SerializeField] public Color _reportHighContrastMode;

        private Button _lastSelectedButton;
        private CustomReportsBtn _lastSelectedCustomButton;

        /// <summary>
        /// Submit arms _checkReportGeneration, so HandleComparisonComplete only marks
        /// _comparisonComplete for comparisons that arrive after a report was started.
        /// </summary>
        private bool _checkReportGeneration;
        private bool _comparisonComplete;

        /// <summary>
        /// Every report button, filled in Awake; its order decides which unlocked button
        /// UpdateLastSelectedReportButtonLock falls back to.
        /// </summary>
        private List<CustomReportsBtn> _customReportButtons = new List<CustomReportsBtn>();

        private const int CharacterLimit = 600;
        /// <summary>
        /// Static copy of the note, kept in step with the input field and readable from other code;
        /// SfeTestReport and Submit also write it directly.
        /// </summary>
        public static string CurrentText;
        private const string LineBreak = "\n";

        private UiManager _uiManager;
        private AnalyticsCoordinator _analyticsCoordinator;
        private DataSystemFacade _dataSystemFacade;
        private ReportsCoordinator _reportsCoordinator;
        private ReportType _currentReportType = ReportType.FullDetailReport;
        
        public ReportType CurrentReportType => _currentReportType;

        /// <summary>
        /// UiManager arrives through the injection coordinator's callback, while the other services
        /// come through the second injected method below.
        /// </summary>
        [Inject]
        private void Inject(InjectionCoordinator injectionCoordinator)
        {
            injectionCoordinator.Inject<UiManager>(Injection);
        }

        private void Injection(UiManager uiManager)
        {
            _uiManager = uiManager;
        }

        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade, ReportsCoordinator reportsCoordinator, AnalyticsCoordinator analyticsCoordinator)
        {
            _dataSystemFacade = dataSystemFacade;
            _reportsCoordinator = reportsCoordinator;
            _analyticsCoordinator = analyticsCoordinator;
        }

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls();
        }

        private void Awake()
        {
            _nextButton.OnClickAsObservable().Subscribe(_ => Submit()).AddTo(this);
            _cancelButton.OnClickAsObservable().Subscribe(_ => Cancel()).AddTo(this);
            _exitButton.OnClickAsObservable().Subscribe(_ => Cancel()).AddTo(this);
            // Each report button selects its own type, except the SFE button, which runs
            // SfeTestReport instead.
            _gappingAnalysisReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_gappingAnalysisReportButton.ReportType)).AddTo(this);
            _summaryReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_summaryReportButton.ReportType)).AddTo(this);
            _ballFlightReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_ballFlightReportButton.ReportType)).AddTo(this);
            _clubDeliveryReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_clubDeliveryReportButton.ReportType)).AddTo(this);
            _clubCompareReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_clubCompareReportButton.ReportType)).AddTo(this);
            _fullDetailReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => HandleReportSelection(_fullDetailReportButton.ReportType)).AddTo(this);
            _sfeReportButton.ReportButton.OnClickAsObservable().Subscribe(_ => SfeTestReport()).AddTo(this);
            
            // These handlers are detached in OnDestroy; the two lists must stay matched or the
            // service locator keeps calling a destroyed component.
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonComplete;
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged += HandleOnSubscriptionChanged;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += TranslateStrings;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetColor;

            // The list must be filled before the selection below, which looks buttons up in it by
            // report type.
            _customReportButtons.Add(_gappingAnalysisReportButton);
            _customReportButtons.Add(_summaryReportButton);
            _customReportButtons.Add(_ballFlightReportButton);
            _customReportButtons.Add(_clubDeliveryReportButton);
            _customReportButtons.Add(_clubCompareReportButton);
            _customReportButtons.Add(_fullDetailReportButton);
            _customReportButtons.Add(_sfeReportButton);

            _reportInputField.characterLimit = CharacterLimit;
            // Mirrors every edit into the static CurrentText.
            _reportInputField.onValueChanged.AddListener(x => CurrentText = _reportInputField.text);
            _reportInputField.text = string.Empty;

            // Selecting Full Detail sets _lastSelectedCustomButton, which TranslateStrings reads,
            // so this call must come first.
            HandleReportSelection(ReportType.FullDetailReport);
            TranslateStrings(string.Empty);
            _childPanel.SetActive(true);
        }

        private void SfeTestReport()
        {
            Debug.Log("Generating SFE Report.");
            // Writes a fixed description into CurrentText and announces the SFE type before asking
            // the coordinator for the SFE report; the selected button and panel layout are left
            // unchanged.
            CurrentText = "Reports description";
            EventManager.Instance.InvokeInt<UpdateReportTypeEvent>((int)ReportType.SFE);
            _reportsCoordinator.RunSfeReport();
        }

        private IEnumerator TestSubmitWithChecks()
        {
            EventManager.Instance.InvokeBool<OnToggleTracersEvent>(true);
            _dataSystemFacade.SetActiveShot(null);
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
            EventManager.Instance.Invoke<OnOpenReportsEvent>();
            _uiManager.OnShowComponentView("ReportsPage");
            // Waits for the next fixed-update step between opening the reports page and firing the
            // generate event.
            yield return new WaitForFixedUpdate();
            EventManager.Instance.Invoke<OnGenerateReportsEvent>();
            _uiManager.OnShowComponentView("ReportsPage");
        }

        private void Start()
        {
            HandleReportSelection(ReportType.FullDetailReport);
        }

        private void OnEnable()
        {
            // Each time the popup is enabled, a locked selection is swapped for an unlocked one.
            UpdateLastSelectedReportButtonLock();
        }

        private void OnDestroy()
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonComplete;
            ServiceLocator.Instance.SubscriptionManager.OnSubscriptionChanged -= HandleOnSubscriptionChanged;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= TranslateStrings;
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetColor;
        }

        public void UpdateSelectedButton()
        {
            // Invoking onClick fires the Awake subscription, so HandleReportSelection runs again
            // for the same type. The null checks make this do nothing before any selection exists.
            _lastSelectedButton?.onClick?.Invoke();
            _lastSelectedButton?.Select();
        }

        public void Submit()
        {
            // Inserts an underscore before every capital that is not the first character, then
            // upper-cases the result: FullDetailReport becomes FULL_DETAIL_REPORT, and SFE becomes
            // S_F_E.
            string reportType = Regex.Replace(_currentReportType.ToString(), "(?<!^)([A-Z])", "_$1");
			_analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Track, 
				"Report Generated - Pro", 
				new AnalyticsTrackReportGeneratedData {report_type = reportType.ToUpper()});
            
            // An empty field clears any leftover text in the static, such as the fixed text
            // SfeTestReport writes.
            if (string.IsNullOrEmpty(_reportInputField.text))
            {
                CurrentText = string.Empty;
            }
            
            // Stops any coroutine of this component, then arms comparison tracking with completion
            // reset before the report starts.
            StopAllCoroutines();
            _checkReportGeneration = true;
            _comparisonComplete = false;
            _reportsCoordinator.RunReport();
            // The popup page is destroyed right after the run is requested.
            _uiManager.DestroyPage<ReportsWarningPopup>();
        }

        public void CheckStatus()
        {
            // Reopens with an empty note and the child panel visible.
            _reportInputField.text = string.Empty;
            gameObject.SetActive(true);
            _childPanel.SetActive(true);
            _uiManager.OnShowComponentView("ReportsPopupPanel");
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void HandleReportSelection(ReportType reportType)
        {
            _currentReportType = reportType;
            ResetReportImages();
            
            // On the first call there is no previous button, so the one for the current type is
            // used and the deselect below has a real target.
            if (_lastSelectedCustomButton == null)
            {
                _lastSelectedCustomButton = _customReportButtons.Find(x => x.ReportType == _currentReportType);
            }
            _lastSelectedCustomButton.DeselectButton();
            _lastSelectedCustomButton = _customReportButtons.Find(x => x.ReportType == reportType);
            _lastSelectedCustomButton.SelectButton();
            _lastSelectedCustomButton.HandleReportClick();
            // Remembered so UpdateSelectedButton can replay this click.
            _lastSelectedButton = _lastSelectedCustomButton.ReportButton;
            // Texts and icon follow the newly selected button.
            TranslateStrings(string.Empty);

            EventManager.Instance.InvokeInt<UpdateReportTypeEvent>((int)_currentReportType);
            
            ConstructPanel(reportType);
        }

        private void ConstructPanel(ReportType reportType)
        {
            // Full Detail puts the input field inside the inner container, every other type moves
            // it to the outer one, and only the container in use is shown. Passing false keeps the
            // field's local layout values rather than its world position.
            _outerInputContainer.gameObject.SetActive(reportType != ReportType.FullDetailReport);
            _innerInputContainer.gameObject.SetActive(reportType == ReportType.FullDetailReport);

            if (reportType == ReportType.FullDetailReport)
            {
                _reportInputField.transform.SetParent(_innerInputContainer, false);
            }
            else
            {
                _reportInputField.transform.SetParent(_outerInputContainer, false);
            }

            // Colour depends on the report type just set, so it is refreshed here.
            SetColor();
        }

        private void ResetReportImages()
        {
            for (int i = 0; i < _customReportButtons.Count; i++)
            {
                _customReportButtons[i].DisableReportImage();
            }
        }
        
        /// <summary>
        /// Both the cancel and exit buttons land here: the panel view is hidden, coroutines stop
        /// and the page is destroyed without running a report.
        /// </summary>
        private void Cancel()
        {
            _uiManager.OnHideComponentView("ReportsPopupPanel");
            StopAllCoroutines();
            _uiManager.DestroyPage<ReportsWarningPopup>();
        }

        private void HandleComparisonComplete(ShotGroupDataModel.ShotGroupsForComparison args)
        {
            if (_checkReportGeneration)
            {
                _comparisonComplete = true;
            }
        }

        private void HandleOnSubscriptionChanged(SubscriptionInfo.SubscriptionLevel sub)
        {
            UpdateLastSelectedReportButtonLock();
        }

        /// <summary>
        /// The language argument is not read; every text is reloaded from the selected button's
        /// keys through LanguageProcessor.
        /// </summary>
        private void TranslateStrings(string language)
        {
            _botText1.text = SetLocalization(_lastSelectedCustomButton.BotText);
            _botText2.text = SetLocalization(_lastSelectedCustomButton.BotText2);
            _detailedHeaderText.text = LanguageProcessor.GetString(_lastSelectedCustomButton.HeaderText);

            // A row is shown only when its key is non-empty.
            _line1GameObject.SetActive(string.IsNullOrEmpty(_lastSelectedCustomButton.Line1Text) == false);
            _line2GameObject.SetActive(string.IsNullOrEmpty(_lastSelectedCustomButton.Line2Text) == false);
            _line3GameObject.SetActive(string.IsNullOrEmpty(_lastSelectedCustomButton.Line3Text) == false);

            _detailedLine1.text = LanguageProcessor.GetString(_lastSelectedCustomButton.Line1Text);
            _detailedLine2.text = LanguageProcessor.GetString(_lastSelectedCustomButton.Line2Text);
            _detailedLine3.text = LanguageProcessor.GetString(_lastSelectedCustomButton.Line3Text);

            _detailIcon.sprite = _lastSelectedCustomButton.GetSprite;
        }

        private string SetLocalization(string messageForTranslation)
        {
            string localizedMessage = string.Empty;
            
            // Multi-line keys are translated one line at a time. "A\r\nB" splits on '\n', loses
            // the '\r', and becomes GetString("A") + "\n" + GetString("B") + "\n", so every line,
            // the last included, ends with a break. A single-line key is translated whole with no
            // break added.
            if (messageForTranslation.Contains(LineBreak))
            {
                string[] splitMessagesForTranslation = messageForTranslation.Split(LineBreak[0]);
                for (int i = 0; i < splitMessagesForTranslation.Length; i++)
                {
                    if (splitMessagesForTranslation[i].Contains("\r"))
                    {
                        splitMessagesForTranslation[i] = splitMessagesForTranslation[i].Replace("\r", "");
                    }
                    localizedMessage += LanguageProcessor.GetString(splitMessagesForTranslation[i]) + LineBreak;
                }
            }
            else
            {
                localizedMessage = LanguageProcessor.GetString(messageForTranslation);
            }
            
            return localizedMessage;
        }

        private void UpdateLastSelectedReportButtonLock()
        {
            // If the current selection is locked, the first unlocked button in list order is
            // selected; if every button is locked, the selection stays as it is.
            if (_lastSelectedCustomButton.ReportLock.IsLocked)
            {
                for (int i = 0; i < _customReportButtons.Count; i++)
                {
                    CustomReportsBtn customReportsBtn = _customReportButtons[i];
                    if (customReportsBtn.ReportLock.IsLocked == false)
                    {
                        HandleReportSelection(customReportsBtn.ReportType);
                        return;
                    }
                }
            }
        }

        private void SetColor()
        {
            bool isDefaultMode = ServiceLocator.Instance.ColorChangeController.IsDefaultMode();
            bool isFullDetailReportType = _currentReportType == ReportType.FullDetailReport;

            // Default mode picks the high-contrast colour and any other mode the studio colour,
            // from the full-report pair or the general pair: for example, Full Detail in default
            // mode gets _fullReportHighContrastMode.
            _inputFieldBackground.color = isFullDetailReportType
                ? isDefaultMode
                    ? _fullReportHighContrastMode
                    : _fullReportStudioMode
                : isDefaultMode
                    ? _reportHighContrastMode
                    : _reportStudioMode;
        }
    }
}
