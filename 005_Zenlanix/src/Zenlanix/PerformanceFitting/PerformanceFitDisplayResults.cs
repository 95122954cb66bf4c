/*
 * Fills a summary screen with every questionnaire answer read from the facade, and lets the user
 * jump back to any single answer or move forward. SetData caches the facade, and GeneratePanel
 * relies on that cache, so SetData has to run first. GeneratePanel formats each value into its
 * text field, shortens a long excluded-brands list and adds a hover popup for it, then spawns a
 * Next button into the footer host of the parent PerformanceFitMain. The edit buttons are wired in
 * Awake and unwired in OnDestroy. The Next button is destroyed in OnDisable because it lives under
 * the footer, not under this panel.
 */
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitDisplayResults : PerformanceFitBasePanel
    {
        /// <summary>
        /// Prefab for the Next button; each GeneratePanel call creates a fresh copy under the
        /// footer host.
        /// </summary>
        [SerializeField] private Button _nextButtonPrefab;
        /// <summary>
        /// Shown while the pointer is over the shortened excluded-brands text, and hidden when it
        /// leaves.
        /// </summary>
        [SerializeField] private GameObject _detailsPopup;
        [SerializeField] private TMP_Text _handicapText;
        [SerializeField] private TMP_Text _categoryText;
        [SerializeField] private TMP_Text _brandText;
        [SerializeField] private TMP_Text _modelText;
        [SerializeField] private TMP_Text _loftText;
        [SerializeField] private TMP_Text _shaftFlexText;
        [SerializeField] private TMP_Text _currentShotHeightText;
        [SerializeField] private TMP_Text _desiredShotHeightText;
        [SerializeField] private TMP_Text _currentDirectionHeightText;
        [SerializeField] private TMP_Text _desiredDirectionHeightText;
        [SerializeField] private TMP_Text _currentShotShapeText;
        [SerializeField] private TMP_Text _desiredShotShapeText;
        [SerializeField] private TMP_Text _objectiveText;
        [SerializeField] private TMP_Text _aestheticsText;
        [SerializeField] private TMP_Text _excludedBrandsText;
        /// <summary>
        /// Holds the full excluded-brands list, one brand per line, shown inside the details popup.
        /// </summary>
        [SerializeField] private TMP_Text _excludedBrandsDetailedText;
        [SerializeField] private Button _handicapButton;
        [SerializeField] private Button _categoryButton;
        [SerializeField] private Button _brandButton;
        [SerializeField] private Button _modelButton;
        [SerializeField] private Button _loftButton;
        [SerializeField] private Button _shaftFlexButton;
        [SerializeField] private Button _currentShotHeightButton;
        [SerializeField] private Button _desiredShotHeightButton;
        [SerializeField] private Button _currentDirectionButton;
        [SerializeField] private Button _desiredDirectionButton;
        [SerializeField] private Button _currentShotShapeButton;
        [SerializeField] private Button _desiredShotShapeButton;
        [SerializeField] private Button _objectiveButton;
        [SerializeField] private Button _aestheticsButton;
        [SerializeField] private Button _excludedBrandsButton;
        
        /// <summary>
        /// Set in SetData from the inherited facade; every getter call in GeneratePanel goes
        /// through this copy.
        /// </summary>
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private Transform _parentHost;
        private Button _nextButton;
        /// <summary>
        /// Created only when the excluded-brands text is shortened, so it and the two entries below
        /// stay null otherwise, and OnDestroy uses null-conditional access on them.
        /// </summary>
        private EventTrigger _trigger;
        private EventTrigger.Entry _pointerEnter;
        private EventTrigger.Entry _pointerExit;
        
        private const string Yes = "Yes";
        private const string No = "No";
        private const string IDontKnow = "I Don't Know";
        private const string Ellipsis = " ...";
        private const string DegreeSymbol = "°";
        private const string DrawHook = "DRAW-HOOK";
        private const string FadeSlice = "FADE-SLICE";
        /// <summary>
        /// Maximum number of characters of the joined excluded-brands string shown before it is cut
        /// and " ..." is added.
        /// </summary>
        private const int CharacterCount = 20;

        protected override void SetData()
        {
            _questionnaireDataFacade = questionnaireDataFacade;
        }

        /// <summary>
        /// Writes every summary field in one pass, then adds the Next button; calling it again adds
        /// another button and, for a long brand list, another EventTrigger component.
        /// </summary>
        protected override void GeneratePanel()
        {
            // Fetch the excluded brands, we render this differently
            List<string> excludedBrands = _questionnaireDataFacade.GetExcludedBrands();

            string excludedBrandsText = "";

            // Joins the brands with single spaces and no trailing space, for example ["A", "B",
            // "C"] becomes "A B C"; an empty list leaves the string empty.
            for (int i = 0; i < excludedBrands.Count; i++)
            {
                excludedBrandsText += i == excludedBrands.Count - 1 ? excludedBrands[i] : excludedBrands[i] + " ";
            }
            
            _handicapText.text = _questionnaireDataFacade.GetHandicap();
            _categoryText.text = _questionnaireDataFacade.GetClubType().ToString();
            _brandText.text = _questionnaireDataFacade.GetClubBrand();
            _modelText.text = _questionnaireDataFacade.GetClubModel();
            // The loft value is shown with a degree sign appended, for example 10.5 becomes
            // "10.5°".
            _loftText.text = _questionnaireDataFacade.GetClubLoft() + DegreeSymbol;
            _shaftFlexText.text = TransformString(_questionnaireDataFacade.GetShaftFlex().ToString());
            _currentShotHeightText.text = TransformString(_questionnaireDataFacade.GetCurrentShotHeight().ToString());
            _desiredShotHeightText.text = TransformString(_questionnaireDataFacade.GetDesiredShotHeight().ToString());
            _currentDirectionHeightText.text = TransformString(_questionnaireDataFacade.GetCurrentDirectionalTendency().ToString());
            _desiredDirectionHeightText.text = TransformString(_questionnaireDataFacade.GetDesiredDirectionalTendency().ToString());
            // Shot shape depends on handedness, so the player's RightHanded flag is passed along
            // with each shape.
            _currentShotShapeText.text = DefineButtonText(_questionnaireDataFacade.GetPlayer().RightHanded, _questionnaireDataFacade.GetCurrentShotShape());
            _desiredShotShapeText.text = DefineButtonText(_questionnaireDataFacade.GetPlayer().RightHanded, _questionnaireDataFacade.GetDesiredShotShape());
            _objectiveText.text = TransformString(_questionnaireDataFacade.GetPrimaryObjective().ToString());
            // Only the Yes/No answer goes through LanguageProcessor; the other labels set in this
            // method are shown as they are.
            _aestheticsText.text = _questionnaireDataFacade.GetIsAestheticsImportant()
                ? LanguageProcessor.GetString(Yes)
                : LanguageProcessor.GetString(No);


            // With no excluded brands, neither brand text field is written, so both keep whatever
            // text they already had.
            if (excludedBrands.Count > 0)
            {
                // Example: a 26-character list shows its first 20 characters followed by " ...",
                // and the hover popup is wired up; a list of 20 characters or fewer is shown whole
                // with no popup.
                if (excludedBrandsText.Length > CharacterCount)
                {
                    _excludedBrandsText.text = excludedBrandsText.Substring(0, CharacterCount) + Ellipsis;

                    // The trigger goes on the text's own GameObject, so hovering over the
                    // shortened text is what opens and closes the popup.
                    _trigger = _excludedBrandsText.gameObject.AddComponent<EventTrigger>();
                    _pointerEnter = new EventTrigger.Entry {eventID = EventTriggerType.PointerEnter };
                    _pointerExit = new EventTrigger.Entry {eventID = EventTriggerType.PointerExit };
                    _pointerEnter.callback.AddListener((eventData) => { SetPopupState(true); });
                    _pointerExit.callback.AddListener((eventData) => { SetPopupState(false); });
                    _trigger.triggers.Add(_pointerEnter);
                    _trigger.triggers.Add(_pointerExit);
                }
                else
                {
                    _excludedBrandsText.text = excludedBrandsText;
                }
                // Each space becomes a line break, so "A B C" shows as three lines in the popup.
                _excludedBrandsDetailedText.text = excludedBrandsText.Replace(" ", "\n");
            }
            
            SpawnNextButton();
        }

        /// <summary>
        /// Click listeners are added here and removed only in OnDestroy, so they stay in place
        /// while the panel is disabled and enabled again.
        /// </summary>
        private void Awake()
        {
            this.HandleNullChecks(_handicapText,
                _categoryText,
                _brandText,
                _modelText,
                _loftText,
                _shaftFlexText,
                _currentShotHeightText,
                _desiredShotHeightText,
                _currentDirectionHeightText,
                _desiredDirectionHeightText,
                _currentShotShapeText,
                _desiredShotShapeText,
                _objectiveText,
                _aestheticsText,
                _excludedBrandsText,
                
                _handicapButton,
                _categoryButton,
                _brandButton,
                _modelButton,
                _loftButton,
                _shaftFlexButton,
                _currentShotHeightButton,
                _desiredShotHeightButton,
                _currentDirectionButton,
                _desiredDirectionButton,
                _currentShotShapeButton,
                _desiredShotShapeButton,
                _objectiveButton,
                _aestheticsButton,
                _excludedBrandsButton);
            
            // Each edit button raises a jump event carrying the type of one questionnaire state,
            // so a single answer can be changed from the summary.
            _handicapButton.onClick.AddListener(InvokeState<PerformanceFitHandicapInput>);
            _categoryButton.onClick.AddListener(InvokeState<DriverSelectionState>);
            _brandButton.onClick.AddListener(InvokeState<BrandSelectionState>);
            _modelButton.onClick.AddListener(InvokeState<ModelSelectionState>);
            _loftButton.onClick.AddListener(InvokeState<LoftSelectionState>);
            _shaftFlexButton.onClick.AddListener(InvokeState<ShaftFlexSelectionState>);
            _currentShotHeightButton.onClick.AddListener(InvokeState<CurrentShotHeightSelectionState>);
            _desiredShotHeightButton.onClick.AddListener(InvokeState<DesiredShotHeightSelectionState>);
            _currentDirectionButton.onClick.AddListener(InvokeState<CurrentTendencySelectionState>);
            _desiredDirectionButton.onClick.AddListener(InvokeState<DesiredTendencySelectionState>);
            _currentShotShapeButton.onClick.AddListener(InvokeState<CurrentShotShapeSelectionState>);
            _desiredShotShapeButton.onClick.AddListener(InvokeState<DesiredShotShapeSelectionState>);
            _objectiveButton.onClick.AddListener(InvokeState<ObjectiveSelectionState>);
            _aestheticsButton.onClick.AddListener(InvokeState<AestheticsSelectionState>);
            _excludedBrandsButton.onClick.AddListener(InvokeState<ExcludedBrandsSelectionState>);
        }
        
        /// <summary>
        /// Removes every listener added in Awake and GeneratePanel, including the optional hover
        /// entries.
        /// </summary>
        private void OnDestroy()
        {
            _handicapButton.onClick.RemoveAllListeners();
            _categoryButton.onClick.RemoveAllListeners();
            _brandButton.onClick.RemoveAllListeners();
            _modelButton.onClick.RemoveAllListeners();
            _loftButton.onClick.RemoveAllListeners();
            _shaftFlexButton.onClick.RemoveAllListeners();
            _currentShotHeightButton.onClick.RemoveAllListeners();
            _desiredShotHeightButton.onClick.RemoveAllListeners();
            _currentDirectionButton.onClick.RemoveAllListeners();
            _desiredDirectionButton.onClick.RemoveAllListeners();
            _currentShotShapeButton.onClick.RemoveAllListeners();
            _desiredShotShapeButton.onClick.RemoveAllListeners();
            _objectiveButton.onClick.RemoveAllListeners();
            _aestheticsButton.onClick.RemoveAllListeners();
            _excludedBrandsButton.onClick.RemoveAllListeners();
            _trigger?.triggers?.Clear();
            _pointerEnter?.callback?.RemoveAllListeners();
            _pointerExit?.callback?.RemoveAllListeners();
        }

        /// <summary>
        /// Raises OnMoveToTargetSubworkflowState with typeof(T) as the target, so one generic
        /// method can serve every edit button.
        /// </summary>
        private void InvokeState<T>()
        {
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>().InvokeType(typeof(T));
        }

        /// <summary>
        /// Does nothing if the footer host is null, and then no Next button exists; OnDisable
        /// allows for that case.
        /// </summary>
        private void SpawnNextButton()
        {
            GetFooterHostForNextButton();

            if (_parentHost == null)
            {
                return;
            }

            _nextButton = Instantiate(_nextButtonPrefab, _parentHost);
            _nextButton.onClick.AddListener(ProceedToNextPanel);
        }

        /// <summary>
        /// Needs a PerformanceFitMain on this object or one of its parents, and reads its footer
        /// host into _parentHost.
        /// </summary>
        private void GetFooterHostForNextButton()
        {
            _parentHost = gameObject.GetComponentInParent<PerformanceFitMain>().GetFooterHost;
        }

        /// <summary>
        /// Replaces any string equal to the name of ShaftFlex.DontKnow with the "I Don't Know"
        /// label. Because the comparison is on text, enums from other questions that have a member
        /// with the same name get the same label.
        /// </summary>
        private string TransformString(string input)
        {
            if (input == ShaftFlex.DontKnow.ToString())
            {
                return IDontKnow;
            }

            return input;
        }

        /// <summary>
        /// Turns a Left or Right shape into a label that depends on handedness. Example: a
        /// right-handed Left is DRAW-HOOK, while a left-handed Left is FADE-SLICE.
        /// </summary>
        private string DefineButtonText(bool isRightHanded, ShotShape shotShape)
        {
            if ((isRightHanded && shotShape == ShotShape.Left) || (!isRightHanded && shotShape == ShotShape.Right))
            {
                return DrawHook;
            }

            if ((isRightHanded && shotShape == ShotShape.Right) || (!isRightHanded && shotShape == ShotShape.Left))
            {
                return FadeSlice;
            }
            
            // Any other shape shows its enum name, passed through the same don't-know replacement.
            return TransformString(shotShape.ToString());
        }

        /// <summary>
        /// Wired to the spawned Next button; it asks the workflow to move to the next subworkflow
        /// state.
        /// </summary>
        private void ProceedToNextPanel()
        {
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        private void SetPopupState(bool isActive)
        {
            _detailsPopup.SetActive(isActive);
        }

        /// <summary>
        /// The Next button is a child of the footer, so disabling this panel would not hide it;
        /// destroying it here stops buttons from piling up when GeneratePanel runs again.
        /// </summary>
        private void OnDisable()
        {
            if (_nextButton != null)
            {
                _nextButton.onClick.RemoveListener(ProceedToNextPanel);
                Destroy(_nextButton.gameObject);
            }
        }
    }
}
