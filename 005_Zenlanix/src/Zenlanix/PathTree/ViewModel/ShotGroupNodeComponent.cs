/*
 * Shows one shot group as a node in the path tree: its color swatch, a stamp made of the club (or
 * group) name and tag names, and the average of the selected shot parameter. Initialize stores the
 * view model and subscribes to view-model, language, unit-display, active-manager, color-theme and
 * mouse events; Terminate removes the same set. Handlers refresh the text and color or resize the
 * child background, so Initialize must run before any of them fire. Ticking quick select can open
 * a confirm panel that makes this group active. A right click, or holding the left button for half
 * a second, opens a shot menu; both depend on a feature flag and on no sessions being selected.
 */
using System;
using Zenlanix;
using DataSystem;
using FSXMath;
using TMPro;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Global;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Settings.Components;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.UnitDisplay;
using Zenject;

namespace Zenlanix.PathTree.ViewModel
{

    /// <summary>
    /// Node view for a ShotGroup model; the model is read through the ShotGroup property and the
    /// events come from a ShotGroupNodeViewModel.
    /// </summary>
    public class ShotGroupNodeComponent : NodeComponent
    {
        #region SerializeFields
        [SerializeField] private Image _imageGroupColor = null;
        [SerializeField] private SettingInfoToolTip _settingInfoToolTip = null;
        [SerializeField] private TMP_Text _textStamp = null;
        [SerializeField] private TMP_Text _textAverageParameter = null;
        [SerializeField] private Toggle _toggleQuickSelect = null;
        [SerializeField] private Toggle _toggleComparison = null;
        [SerializeField] private Image _imageBackground = null;
        /// <summary>
        /// Background panel behind the expanded child rows; ResizeChildBackground moves its bottom
        /// edge to match the child container's height.
        /// </summary>
        [SerializeField] private RectTransform _childBackground = null;
        #endregion SerializeFields

        #region Fields
        /// <summary>
        /// Assigned in Initialize and stays null before then; every handler and SetAllText
        /// dereference it.
        /// </summary>
        private ShotGroupNodeViewModel _shotGroupNodeViewModel = null;
        /// <summary>
        /// Taken from the color swatch in Initialize and switched off there.
        /// </summary>
        private Outline _colorOutline = null;
        /// <summary>
        /// Refetched from the view model's childContainerTransform on each resize, so it always
        /// reflects the current container.
        /// </summary>
        private RectTransform _childContainer = null;
        /// <summary>
        /// SetTextStamp treats tag text that splits on spaces into exactly this many pieces as a
        /// target-mode tag. The leading space makes piece 0 empty: " A B C D E" gives ["", "A",
        /// "B", "C", "D", "E"], which is 6 pieces.
        /// </summary>
        private const int ShotGroupNameSplitMaxLength = 6;
        private const string ImperialMeasurementSuffix = "yds";
        private const string MetricMeasurementSuffix = "m";

        private HeatmapController _heatmapController;

        /// <summary>
        /// True from an accepted left click until release or until the shot menu opens;
        /// HandlePanelHoldAction only counts time while it is set.
        /// </summary>
        private bool _checkForMouseHold;
        private float _mouseHoldTimeElapsed;
        /// <summary>
        /// Seconds the left button must stay down before the shot menu opens.
        /// </summary>
        private const float HoldToOpenShotMenuDuration = .5f;

        /// <summary>
        /// Prefab that OpenShotMenu clones as a child of this node.
        /// </summary>
        [SerializeField] private GameObject shotMenu;

        /// <summary>
        /// Source of the left-click, release and right-click events that drive the hold timer and
        /// the shot menu.
        /// </summary>
        [SerializeField] private MouseInputHandler mouseInputHandler;

        IUiManager _uiManager;
        #endregion Fields
        #region Properties

        public ShotGroup GetShotGroup()
        {
            return ShotGroup;
        }

        /// <summary>
        /// Casts the base modelObject with as, so it is null when the model is not a ShotGroup.
        /// </summary>
        private ShotGroup ShotGroup { get => (modelObject as ShotGroup); }

        private DataSystemFacade _dataSystemFacade;
        #endregion Properties
        #region Constructors                

        #endregion Constructors
        #region Zenject
#pragma warning disable CS0114 //clears warning as of recent zenject changes
        /// <summary>
        /// Zenject injects the three dependencies before Initialize runs, and Initialize uses the
        /// facade right away.
        /// </summary>
        [Inject]
#pragma warning restore CS0114
        private void Constructor(HeatmapController heatmapController, IUiManager uiManager, DataSystemFacade dataSystemFacade)
        {
            _heatmapController = heatmapController;
            _uiManager = uiManager;
            _dataSystemFacade = dataSystemFacade;
        }
        #endregion

        #region Main Methods
        /// <summary>
        /// Advances the long-press timer once per frame.
        /// </summary>
        private void Update()
        {
            HandlePanelHoldAction();
        }
        #endregion Main Methods
        #region Class Methods
        /// <summary>
        /// Calls the base first, then requires the view model to be a ShotGroupNodeViewModel and
        /// throws ArgumentNullException otherwise. The swatch must carry an Outline component,
        /// because its result is used without a null check.
        /// </summary>
        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);
            _shotGroupNodeViewModel = viewModel as ShotGroupNodeViewModel;
            if (_shotGroupNodeViewModel == null)
            {
                throw new ArgumentNullException("_shotGroupNodeViewModel was null on Initialize");
            }
            _colorOutline = _imageGroupColor.GetComponent<Outline>();
            _colorOutline.enabled = false;
            SetImageGroupColor(ShotGroup);
            SetAllText();

            // Every subscription below is removed one for one in Terminate; leaving any out would
            // keep this node reachable from the publisher after teardown.
            _shotGroupNodeViewModel.OnSetActiveGroup += HandleOnSetActive;
            _shotGroupNodeViewModel.OnQuickSelect += HandleOnQuickSelect;
            _shotGroupNodeViewModel.OnSetShotParameter += HandleOnSetShotParameter;
            _shotGroupNodeViewModel.OnShotUpdated += HandleOnShotUpdated;
            _shotGroupNodeViewModel.OnShotTreeExpansion += HandleOnShotTreeExpansion;
            _shotGroupNodeViewModel.OnToggleShow += HandleOnShowToggle;
            _shotGroupNodeViewModel.OnExpand += HandleOnExpand;

            // The next four events only trigger a rebuild of the text, because the stamp and the
            // average both depend on language, units, spin display and polarity.
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange += HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange += HandleOnPolarityChange;

            // Runs when the active shot or group changes, to update the heatmap club and the
            // average.
            _dataSystemFacade.ActiveManager.OnActive += HandleOnActiveManagerChange;

            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += SetupColors;
            mouseInputHandler.OnLeftClick += HandleLeftClick;
            mouseInputHandler.OnLeftClickReleased += HandleLeftClickReleased;
            mouseInputHandler.OnRightClick += HandleRightClick;
        }

        /// <summary>
        /// Reverses Initialize. It reads _shotGroupNodeViewModel without a null check, so it relies
        /// on Initialize having succeeded.
        /// </summary>
        public override void Terminate()
        {
            base.Terminate();
            _shotGroupNodeViewModel.OnSetActiveGroup -= HandleOnSetActive;
            _shotGroupNodeViewModel.OnQuickSelect -= HandleOnQuickSelect;
            _shotGroupNodeViewModel.OnSetShotParameter -= HandleOnSetShotParameter;
            _shotGroupNodeViewModel.OnShotUpdated -= HandleOnShotUpdated;
            _shotGroupNodeViewModel.OnShotTreeExpansion -= HandleOnShotTreeExpansion;
            _shotGroupNodeViewModel.OnToggleShow -= HandleOnShowToggle;
            _shotGroupNodeViewModel.OnExpand -= HandleOnExpand;

            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= HandleOnUnitSystemChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifySpinDisplayChange -= HandleOnSpinDisplayChange;
            ServiceLocator.Instance.UnitDisplaySettings.NotifyPolarityChange -= HandleOnPolarityChange;

            _dataSystemFacade.ActiveManager.OnActive -= HandleOnActiveManagerChange;

            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= SetupColors;
            mouseInputHandler.OnLeftClick -= HandleLeftClick;
            mouseInputHandler.OnLeftClickReleased -= HandleLeftClickReleased;
            mouseInputHandler.OnRightClick -= HandleRightClick;
        }

        /// <summary>
        /// Applies the theme colors and schedules the first background resize once the node is
        /// live.
        /// </summary>
        void Start ()
        {
            SetupColors();
            StartCoroutine(ResizeChildBackground());

        }

        /// <summary>
        /// Chooses which club the heatmap shows. An active shot's own club wins, then the club of
        /// that shot's group, then the club of the active group when no shot is active. If the
        /// active shot and its group both lack a club, the heatmap is left unchanged.
        /// </summary>
        private void HandleOnActiveManagerChange(PerformanceAppActiveArgs args)
        {
            PerformanceShot activeShot = _dataSystemFacade.GetActiveShot();
            ShotGroup activeGroup = _dataSystemFacade.GetActiveShotGroup();

            if (activeShot != null)
            {
                if (activeShot.Club == null)
                {
                    if (activeShot.ShotGroup.Club != null)
                    {
                        _heatmapController.UpdateClub(activeShot.ShotGroup.Club.ClubType, activeShot.ShotGroup.Club.ClubName);
                    }
                }
                else
                {
                    // When the shot has its own club, its club name and club type are used.
                    _heatmapController.UpdateClub(activeShot.Club.ClubType, activeShot.ClubName);
                }
            }
            else if (activeGroup != null && activeGroup.Club != null)
            {
                _heatmapController.UpdateClub(activeGroup.Club.ClubType, activeGroup.Club.ClubName);
            }
            // Runs in every case so the average tracks the new active data.
            SetTextAverageParameter(ShotGroup, _shotGroupNodeViewModel.ShotParameter);
        }

        private void HandleLanguageChange(string language)
        {
            SetAllText();
        }

        private void HandleOnSetActive(object sender, bool isActive)
        {
        }

        private void HandleOnShotTreeExpansion(object sender, bool isExpanded)
        {
        }

        /// <summary>
        /// Shows or hides the comparison toggle. The text is shifted only while the tree is
        /// expanded: with the toggle shown the left offsets are x=50, and hidden they move 25 px
        /// left to x=25, closing the gap.
        /// </summary>
        private void HandleOnShowToggle(object sender, bool isShown)
        {
            _toggleComparison.gameObject.SetActive(isShown);

            // If the shot tree is expanded, move the text to accommodate the toggle
            if (_shotGroupNodeViewModel.IsShotTreeExpanded)
            {
                Vector2 offsetDiff = _shotGroupNodeViewModel.IsToggleShown ? Vector2.zero : new Vector2(-25f, 0f);
                _textStamp.rectTransform.offsetMin = new Vector2(50f, -24f) + offsetDiff;
                _textAverageParameter.rectTransform.offsetMin = new Vector2(50f, -37f) + offsetDiff;
            }
        }

        /// <summary>
        /// Resizes after the expansion so the background follows the child container's new height.
        /// </summary>
        private void HandleOnExpand(object sender, EventArgs args)
        {
            StartCoroutine(ResizeChildBackground());
        }

        private void HandleOnQuickSelect(object sender, bool isQuickSelected)
        {
            SetQuickSelection(isQuickSelected);
        }

        private void HandleOnSetShotParameter(object sender, ShotParameter shotParameter)
        {
            SetTextAverageParameter(ShotGroup, shotParameter);
        }

        /// <summary>
        /// Rebuilds the text and color from the changed shot data, then resizes the background.
        /// StartCoroutine is only possible on an active, enabled object, hence the guard.
        /// </summary>
        private void HandleOnShotUpdated(object sender, System.EventArgs e)
        {
            SetAllText();
            SetImageGroupColor(ShotGroup);

            //Added because shot tree nodes sometimes end up with 0 height
            if (isActiveAndEnabled)
            {
                StartCoroutine(ResizeChildBackground());
            }
        }

        private void HandleOnUnitSystemChange(UnitSystem system)
        {
            SetAllText();
        }

        private void HandleOnSpinDisplayChange(SpinDisplay spin)
        {
            SetAllText();
        }

        private void HandleOnPolarityChange(Polarity polarity)
        {
            SetAllText();
        }

        /// <summary>
        /// Copies the group's color straight onto the swatch.
        /// </summary>
        private void SetImageGroupColor(ShotGroup shotGroup)
        {
            _imageGroupColor.color = shotGroup.Color;
        }

        /// <summary>
        /// Rebuilds both text fields. Language, unit and spin or polarity changes all arrive here.
        /// </summary>
        private void SetAllText()
        {
            SetTextStamp(ShotGroup);
            SetTextAverageParameter(ShotGroup, _shotGroupNodeViewModel.ShotParameter);
        }

        /// <summary>
        /// Builds a space-prefixed, comma-separated list of tag names. After each tag is added, the
        /// whole running string is tested, and if it splits into six pieces, pieces 2 and 4 are
        /// reformatted as distances in the current unit. Because ", " adds a space, several tags
        /// change the piece count.
        /// </summary>
        private void SetTextStamp(ShotGroup shotGroup)
        {   
            string tagText = " ";
            bool firstTag = true;

            foreach (Tags.Tag tag in shotGroup.Tags)
            {
                if (!firstTag)
                {
                    tagText += ", ";
                }
                else
                {
                    firstTag = false;
                }
                tagText += tag.name;

                // Trim the target mode tag values
                if (tagText.Split(' ').Length == ShotGroupNameSplitMaxLength)
                {
                    string[] newTags = tagText.Split(' ');
                    // Index 2 and index 4 are the second and fourth words after the empty leading
                    // piece.
                    string newPin = FormatTargetModeTag(newTags[2]);
                    string newToPin = FormatTargetModeTag(newTags[4]);

                    newTags[2] = newPin;
                    newTags[4] = newToPin;

                    tagText = string.Join(" ", newTags);
                }
            }
            // Wraps the tags in TextMeshPro rich text so they render smaller and in a separate
            // font from the name.
            tagText = $"<size=14><font=\"acuminprosemicond-medium SDF\">{tagText}</font></size>";
            // Falls back to the group name when the group has no club or the club has no name.
            string clubName = shotGroup?.Club?.ClubName ?? shotGroup?.Name;
            _textStamp.text = $"{clubName}{tagText}";
            // The tooltip receives the full string, rich-text tags included.
            _settingInfoToolTip.SetTooltip(_textStamp.text);
        }

        /// <summary>
        /// Shows the average of the given parameter across the group's shots. dataInfo is requested
        /// even when the group is empty but is only read when the group has shots; an empty group
        /// shows the lowercased localized placeholder.
        /// </summary>
        private void SetTextAverageParameter(ShotGroup shotGroup, ShotParameter shotParameter)
        {
            var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(shotGroup, shotParameter, CalculationType.Average);
            string averageParameter = null;

            if (shotGroup.Shots.Count < 1)
            {
                averageParameter = LanguageProcessor.GetString("---").ToLower();
            }
            else
            {
                string value = dataInfo.DisplayValue();
                string unit = LanguageProcessor.GetString(dataInfo.GetUnit());
                // The unit is shrunk to size 8 so the number stands out.
                string unitDownsized = $"<size=8>{unit}</size>";
                averageParameter = $"{value} {unitDownsized}";
            }

            _textAverageParameter.text = averageParameter;
        }

        /// <summary>
        /// Syncs the toggle without notification, so its own listeners do not fire again. A group
        /// that becomes quick-selected but is not already active, by the view-model flag or by a
        /// name match with the facade's active group, opens the club-change prompt.
        /// </summary>
        private void SetQuickSelection(bool isQuickSelected)
        {
            if (_toggleQuickSelect.isOn != isQuickSelected)
            {
                _toggleQuickSelect.SetIsOnWithoutNotify(isQuickSelected);
            }

            //don't trigger menu if selected via gatekeeper, or if active already
            if (isQuickSelected && !_shotGroupNodeViewModel.IsActiveGroup)
            {
                // Groups are compared by Name, so a different group with the same name also
                // suppresses the prompt.
                if (_shotGroupNodeViewModel.ShotGroup.Name != _dataSystemFacade.GetActiveShotGroup()?.Name)
                {
                    OpenQuickSelectClubMenu();
                }
            }
        }

        /// <summary>
        /// Asks the user to confirm switching to this group's club. The prompt is skipped entirely
        /// when the group's session is in the loaded-sessions list.
        /// </summary>
        private void OpenQuickSelectClubMenu()
        {
            //Disabling the popup of changing clubs if the active session is partially loaded
            List<PerformanceSession> loadedSessions = ServiceLocator.Instance.SessionCoordinatorLoadingController.LoadedSessions;
            if (loadedSessions != null && loadedSessions.Contains(_shotGroupNodeViewModel.ShotGroup.Session))
                return;

            // On confirm, target mode is stopped first. For a normal group the edit button is
            // hidden; for a target-mode group the data is switched, and the first shot's radius
            // and the group's target position are sent out. The group becomes active only after
            // these events.
            UnityEngine.Events.UnityAction YesAction = () =>
            {
                EventManager eventManager = EventManager.Instance;
                eventManager.InvokeBool<OnTargetModeStop>(true);
                if (!_shotGroupNodeViewModel.ShotGroup.IsTargetMode)
                {
                    eventManager.Invoke<OnTargetModeHideEditButton>();
                }
                else //if target mode, update target mode data
                {
                    eventManager.Invoke<OnTargetModeSwitchToTargetModeShotGroup>();
                    // An empty target-mode group sends no distance event, but it is still made
                    // active below.
                    PerformanceShot firstShot = _shotGroupNodeViewModel.ShotGroup.Shots.FirstOrDefault();
                    if (firstShot != null)
                    {
                        TargetModeSessionData targetData = new TargetModeSessionData()
                        {
                            targetDistance = _shotGroupNodeViewModel.ShotGroup.TargetPosition,
                            targetRadius = firstShot.TargetRadius,
                            minimumTargetDistance = 0,
                        };
                        eventManager.InvokeObject<OnTargetModeDistanceSet>(targetData);
                    }
                }
                _dataSystemFacade.SetActiveShotGroup(_shotGroupNodeViewModel.ShotGroup, true, false);
            };
            
            // On cancel, quick select is cleared on the view model so the toggle does not stay
            // ticked.
            UnityEngine.Events.UnityAction NoAction = () =>
            {
                _shotGroupNodeViewModel.SetQuickSelect(false);
            };

            // The English prompt is uppercased before lookup, so the localization key is the
            // uppercase form.
            string titleKey = LanguageProcessor.GetString("Do you want to change to this club?".ToUpper());
            string confirmKey = LanguageProcessor.GetString("YES");
            string cancelKey = LanguageProcessor.GetString("NO");

            // The confirm panel lives on the DefaultLayoutPage; that page must carry a
            // ConfirmPanelController.
            _uiManager.GetElement<DefaultLayoutPage>().page.GetComponent<ConfirmPanelController>()
                .CreateConfirmPanel(_shotGroupNodeViewModel.ShotGroup.Name, titleKey, confirmKey, cancelKey, YesAction, NoAction);
        }

        /// <summary>
        /// Called from Start and again on every theme change. Both text fields share one theme
        /// color.
        /// </summary>
        private void SetupColors()
        {
            _textStamp.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.shotGroupText);
            _textAverageParameter.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.shotGroupText);
            _imageBackground.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.shotgroupTabBackground);
            _childBackground.GetComponent<Image>().color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.backgroundShotTreeGroupElement);
        }

        /// <summary>
        /// Turns a tag piece into a rounded distance with a unit suffix. The value is read as
        /// meters and converted with M2YDS only in Imperial mode. For example, a numeric part of
        /// "150" stays 150 in metric mode and gets "m"; in imperial mode it becomes about 164.04,
        /// which rounds to 164 and gets "yds".
        /// </summary>
        private string FormatTargetModeTag(string tag)
        {
            string tagValue = tag.IsolateNumericValueFrontString();      // isolate numeric from string
            float tagValueFloat = tagValue.ConvertStringToFloat();       // convert to float
            tagValueFloat = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial ? 
                FSXMath.UnitConversion.M2YDS(tagValueFloat) : tagValueFloat;     //convert to yards if setting's yards
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4; the int cast
            // drops the fraction before the value is turned back into text.
            tagValue = ((float)(int)Math.Round(tagValueFloat)).ConvertNumericValueToString();    //convert to string
            tagValue = AppendUnitMeasureSuffix(tagValue);           //append suffix of itemized number  
            return tagValue;
        }

        /// <summary>
        /// Picks the suffix from the current distance-unit setting, so it always matches the
        /// conversion in FormatTargetModeTag.
        /// </summary>
        private string AppendUnitMeasureSuffix(string toAppend)
        {
            return ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial ? 
                toAppend.AppendSuffix(ImperialMeasurementSuffix, false) : toAppend.AppendSuffix(MetricMeasurementSuffix, false);
        }

        /// <summary>
        /// Pushes the child background's bottom edge down by the child container's height plus a 5
        /// px margin. It waits until end of frame so the layout has sized the container first. If
        /// the view model or container is missing, it waits one extra frame and then runs anyway,
        /// in which case the offset becomes 0.
        /// </summary>
        private IEnumerator ResizeChildBackground()
        {
            if (_shotGroupNodeViewModel == null || _shotGroupNodeViewModel.childContainerTransform == null)
            {
                yield return null; //Allows being called from inactive gameObject and will try again later
            }

            // Wait for Child Container to resize itself
            yield return new WaitForEndOfFrame();

            _childContainer = _shotGroupNodeViewModel?.childContainerTransform?.GetComponent<RectTransform>();

            // check for unassigned
            float offsetY = 0;
            if (_childContainer != null)
            {
                // A height of 120 gives offsetY 125 and offsetMin.y -125. A height of 0 gives 0,
                // which collapses the background when nothing is expanded.
                offsetY = _childContainer.rect.height == 0 ? 0 : _childContainer.rect.height + 5;
            }

            // child container is the shotgroup's expanded area that is setActive(true/false) by the toggle
            // only change the offset if the the background BG color panel is wider than the child container (only if 
            // we're showing it).  This means that the BG panel is "empty" and should be turned off

            if (_childBackground.offsetMin.y != -offsetY)
            {
                _childBackground.offsetMin = new Vector2(_childBackground.offsetMin.x, -offsetY);
            }
        }

        /// <summary>
        /// Creates a shot menu for this shot group as the last child of this node.
        /// </summary>
        private void OpenShotMenu()
        {
            GameObject newShotMenu = Instantiate(shotMenu, transform);
            newShotMenu.transform.SetAsLastSibling();
            ShotMenu menu = newShotMenu.GetComponent<ShotMenu>();
            menu.Initialize(ShotGroup);
            // The localPosition write overrides the world reset above, so the menu ends up at the
            // node's local origin.
            newShotMenu.transform.position = Vector3.zero;
            newShotMenu.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Starts the long-press timer. This happens only when the remove-shot-group flag is on and
        /// no sessions are selected.
        /// </summary>
        private void HandleLeftClick()
        {
            //Bailout conditions
            if (!FeatureFlagController.RemoveShotGroupFlag ||
                ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count > 0)
            {
                return;
            }

            _checkForMouseHold = true;
            _mouseHoldTimeElapsed = 0;
        }

        /// <summary>
        /// Sets <see cref="_checkForMouseHold"/> to false and resets the hold timer.
        /// </summary>
        private void HandleLeftClickReleased()
        {
            _checkForMouseHold = false;
            _mouseHoldTimeElapsed = 0;
        }

        /// <summary>
        /// With the flag on, a right click opens the shot menu at once, with no hold needed.
        /// </summary>
        private void HandleRightClick()
        {
            //Bailout conditions
            if (!FeatureFlagController.RemoveShotGroupFlag)
            {
                return;
            }
            
            // only show shot menu when nothing is selected, otherwise right click will advance selected shots/sessions
            if (ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count == 0)
            {
                OpenShotMenu();
            }
        }

        /// <summary>
        /// Counts up a timer as long as <see cref="_checkForMouseHold"/> is true. If the timer reaches 
        /// <see cref="HoldToOpenShotMenuDuration"/> then <see cref="_checkForMouseHold"/> is set to false and 
        /// <see cref="OpenShotMenu"/> is called.
        /// </summary>
        private void HandlePanelHoldAction()
        {
            if (_checkForMouseHold)
            {
                // The elapsed time adds up frame by frame; at 60 fps, about 30 frames pass before
                // the menu opens. Clearing the flag first means one hold opens only one menu.
                _mouseHoldTimeElapsed += Time.deltaTime;
                if (_mouseHoldTimeElapsed >= HoldToOpenShotMenuDuration)
                {
                    _checkForMouseHold = false;
                    OpenShotMenu();
                }
            }
        }
        #endregion Class Methods
    }
}
