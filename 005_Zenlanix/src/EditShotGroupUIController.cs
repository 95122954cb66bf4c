/*
 * Drives the shot-group editor panel. It reads the club, ball and tag toggles and the color swatch
 * of a UI component into a shot-group configuration, and it writes an existing group back into
 * those widgets. FillShotDataFields or the SetupNewShotGroup variants fill the panel.
 * MakeConfigurationFromUI then builds the configuration that SaveShotDataFieldsToCurrent or
 * CreateShotGroup hands to the configuration's OnEdit callback. The view model's edit mode decides
 * whether a newly created group also receives the shot being edited, and Dispose removes the
 * language-change handler that Initialize adds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DataSystem;
using Zenlanix;
using Zenlanix.DataStructures.Ball;
using Zenlanix.DataStructures.Club;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Repositories;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

[Serializable]
public class EditShotGroupUIController
{
    /// <summary>
    /// Created on the first Initialize call and kept on later calls, so the edit mode and
    /// target-mode flags survive a rebind to another component.
    /// </summary>
    private EditShotGroupUIViewModel _viewModel;

    private EditShotGroupUIComponent _component;
    
    private TagFilteringController _tagFilteringController;
    private ClubTypeVisualizer _clubTypeVisualizer;
    private TMPro.TMP_Text _tagsText;
    private TMPro.TMP_Text _clubTypeText;
    private TMPro.TMP_Text _dateText;
    private Image _groupColor;
    private ToggleGroupEx _ballTypes;
    /// <summary>
    /// The group the panel is editing, or the one CreateShotGroup just created. It is the group
    /// passed to OnEdit and the destination of the edited shot.
    /// </summary>
    private ShotGroup _currentShotGroup;

    private DataSystemFacade _dataSystemFacade;
    
    private const string Target = "target";
    private const string Radius = "radius";
    private const string Carry = "carry";
    private const string Total = "total";
    
    private UnityEngine.Color SetGroupColor()
    {
        int totalShotGroupsInSession = _dataSource.GetActiveSession().ShotGroups.Count;
        bool currentGroupHasNoShots = _dataSystemFacade.GetActiveShotGroup().Shots.Count == 0;
        if (totalShotGroupsInSession > 1)
        {
            if (currentGroupHasNoShots)
            {
                return _shotGroupColorRotator.NewShotGroupColor(totalShotGroupsInSession - 1);
            }
            return _shotGroupColorRotator.NewShotGroupColor(totalShotGroupsInSession);
        }
        else
        {
            if (currentGroupHasNoShots)
            {
                return _shotGroupColorRotator.NewShotGroupColor(0);
            }
            return _shotGroupColorRotator.NewShotGroupColor(totalShotGroupsInSession);
        }
    }
    
    private (int, Ball) BallTypeFromToggles()
    {
        int ballType = (int)Zenlanix.DataStructures.Ball.Ball.BallTypes.TOUR;
        Ball ball = null;
        var component = _component.BallTypes?.AllToggles()?.FirstOrDefault(x => x.isOn);
        if (component != null)
        {
            BallComponent ballComponent = component.GetComponent<BallComponent>();
            return ((int)ballComponent.BallSO.Ball.BallType, ballComponent.BallSO.Ball);
        }
        return (ballType, ball);
    }
    
    /// <summary>
    /// Gold-or-better accounts may always add a group. Others may add one only while the active
    /// session holds fewer than 14 groups, counted before the new one exists: with 13 groups
    /// creation proceeds, and with 14 it is refused.
    /// </summary>
    private bool CheckSubscriptionAllowance()
    {
        int totalShotGroupsInSession = _dataSource.GetActiveSession().ShotGroups.Count;
        bool gold_or_better = ServiceLocator.Instance.SubscriptionManager.IsGoldOrBetter();
        
        if (gold_or_better)
            return true;
        else if (!gold_or_better && totalShotGroupsInSession < 14)
            return true;

        return false;
    }
    
    /// <summary>
    /// Adds the shot open in ShotMenu to _currentShotGroup and awaits the data layer before
    /// switching back to group mode. It closes the new-group popup with the same close event that
    /// the group-only path fires.
    /// </summary>
    private async Task<PerformanceShot> InsertShotIntoActiveGroup(ShotGroup active)
    {
        await _dataSystemFacade.AddShotToShotGroup(ShotMenu.CurrentlyEditedShot, _currentShotGroup);
        
        //Update Visual Element
        _viewModel.editMode = EditShotGroupUIViewModel.EditMode.EditingGroup;
        
        _uiManager.HidePopup<NewShotGroupPage>();
        EventManager.Instance.Invoke<OnNewShotGroupCloseEvent>();

        return ShotMenu.CurrentlyEditedShot;
    }
    
    private readonly List<string> _targetModeTagKeyWords = new List<string> {Target, Radius, Carry, Total};

    private IGenericSessionDataSource _dataSource;
    
    private IUiManager _uiManager;
    private EnvironmentController _environmentController;
    private ShotGroupColorRotator _shotGroupColorRotator;

    public EditShotGroupUIController(EditShotGroupUIComponent component, IGenericSessionDataSource dataSource, 
        IUiManager uiManager, EnvironmentController environmentController,
        ShotGroupColorRotator shotGroupColorRotator, DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
        _dataSource = dataSource;
        _uiManager = uiManager;
        _environmentController = environmentController;
        _shotGroupColorRotator = shotGroupColorRotator;
        
        Initialize(component);
    }
    
    private const string NoTagsSignature = "NO TAGS";
    const string BaseLanguage = "English";
    const string BaseTagName = "tag_";
    private const string SubscriptionsLimitsMessage = "You have exceeded the limit of groups that can be created within this session. Would you like to upgrade your subscription?";
    
    /// <summary>
    /// Only the empty-tag placeholder depends on the language, so a language change re-renders just
    /// that text and leaves a filled tag label as it is.
    /// </summary>
    private void TranslateTextsHandler(string language)
    {
        if (string.IsNullOrEmpty(GetGroupNameFromConfiguration().Item2))
            _component.TagsText.text = "[" + LanguageProcessor.GetString(NoTagsSignature) + "]";
    }

    protected internal void Initialize(EditShotGroupUIComponent component)
    {
        // The existing view model is reused, so re-initializing does not reset its state.
        if (_viewModel == null)
            _viewModel = new EditShotGroupUIViewModel();

        _component = component;
        _tagFilteringController = _component.TagFilteringController;
        _clubTypeVisualizer = _component.ClubTypeVisualizer;
        _tagsText = _component.TagsText;
        _clubTypeText = _component.ClubType;
        _dateText = _component.DateText;
        _groupColor = _component.GroupColor;
        _ballTypes = _component.BallTypes;
        
        ExtensionMethods.HandleNullChecks(_tagFilteringController, _clubTypeVisualizer, 
                              _tagsText, _clubTypeText, _dateText, _groupColor, _ballTypes);
        
        _viewModel.currentConfiguration = ServiceLocator.Instance.ShotGroupConfiguration;

        // Paired with the removal in Dispose. Until Dispose runs, the language model's delegate
        // keeps this controller referenced and keeps calling it.
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += TranslateTextsHandler;
    }

    protected internal void UpdateName()
    {
        // The club name goes to the club label. An empty tag string shows the localized
        // placeholder in brackets instead of a blank label.
        var (clubName, tagsString) = GetGroupNameFromConfiguration();

        if (_component.ClubType != null)
        {
            _component.ClubType.text = clubName;
        }

        if (_component.TagsText != null)
        {
            if (tagsString != string.Empty)
            {
                _component.TagsText.text = tagsString;
                Logger.Log($"Tag Order UpdateName: {tagsString}");
            }
            else
            {
                _component.TagsText.text = "[" + LanguageProcessor.GetString(NoTagsSignature) + "]";
            }
        }
    }

    /// <summary>
    /// Grabs the name from the club and the tags from the current tagfiltering controller active toggles.
    /// </summary>
    /// <returns>A tuple with the club name and parsed tags names built for a shot group.</returns>
    protected internal (string, string) GetGroupNameFromConfiguration()
    {
        // The club name is null when no club toggle is on. Tags are ordered by SortListByHierarchy
        // and joined with ", ", and the counter i leaves the separator off after the last tag; for
        // example, Wind and Rain give "Wind, Rain".
        var clubName = ClubTypeFromToggles().Item2?.ClubName;
        string tagsString = string.Empty;
        int i = 0;

        // The tag controller is tested with Unity's object truthiness, which is false for a
        // destroyed component as well as for null.
        if (_component.TagFilteringController && _component.TagFilteringController.TagsToAdd != null)
        {
            List<Tag> tagList = new List<Tag>(_component.TagFilteringController.TagsToAdd);
            tagList = SortListByHierarchy(tagList);
            for (int x = 0; x < tagList.Count; x++)
            {
                Logger.Log($"Tag Order taglist: {tagList[x].name}");
                i++;
                tagsString = tagsString + tagList[x].name + ((i == tagList.Count) ? "" : ", ");
            }
        }

        return (clubName, tagsString);
    }

    /// <summary>
    /// Grabs the club type from the toggles.
    /// </summary>
    /// <returns>Returns values as a tuple with ClubType and Club.</returns>
    protected internal (int, Club) ClubTypeFromToggles()
    {
        // Defaults are DRIVER with a null club when the visualizer or its club list is missing or
        // no toggle is on. Otherwise the first club whose toggle is on wins.
        int clubType = (int)Club.ClubTypes.DRIVER;
        Club club = null;
        List<ClubComponent> clubComponents = _component.ClubTypeVisualizer?.ClubComponents;
        if (clubComponents == null)
            return (clubType, club);

        for (int i = 0; i < clubComponents.Count; i++)
        {
            var clubComponent = clubComponents[i];

            if (clubComponent.GetComponent<Toggle>().isOn)
            {
                clubType = clubComponent.Club.ClubType;
                club = clubComponent.Club;
                break;
            }
        }

        return (clubType, club);
    }

    /// <summary>
    /// Turns on the toggle of the given ball type only
    /// </summary>
    /// <param name="ballType"></param>
    protected internal void SetBallToggles(int ballType)
    {
        // Everything is switched off first so that only the matching ball stays selected. If no
        // toggle matches, none is on, and BallTypeFromToggles then falls back to TOUR with a null
        // ball.
        _component.BallTypes.SetAllTogglesOff();

        var toggles = _component.BallTypes.AllToggles();

        for (int i = 0; i < toggles.Count; i++)
        {
            if ((int)toggles[i].GetComponent<BallComponent>().BallSO.Ball.BallType == ballType)
            {
                toggles[i].isOn = true;
                return;
            }
        }
    }

    /// <summary>
    /// Passes the given tags to the tag filtering controller
    /// </summary>
    /// <param name="tags"></param>
    protected internal void SetTagToggles(List<Tag> tags)
    {
        if (_component.TagFilteringController)
        {
            for (int i = 0; i < tags.Count; i++)
            {
                _component.TagFilteringController.UpdateTags(tags[i]);
            }
        }
    }

    protected internal void SetClubToggles(int clubType, Club club)
    {
        List<ClubComponent> clubComponents = _component.ClubTypeVisualizer.ClubComponents;

        if (clubComponents != null)
        {
            // Without a club, the first listed component's club is selected. Matching is by
            // ClubName, so among clubs with equal names the first toggle is turned on.
            if (club == null)
                club = clubComponents[0].Club;

            for (int i = 0; i < clubComponents.Count; i++)
            {
                if (clubComponents[i].Club.ClubName == club.ClubName)
                {
                    clubComponents[i].GetComponent<Toggle>().isOn = true;
                    break;
                }
            }
        }
    }

    protected internal void FillUIFromShotGroup(ShotGroup shotGroup)
    {
        SetClubToggles(shotGroup.Club.ClubType, shotGroup.Club);
        SetBallToggles(shotGroup.BallType);
        SetTagToggles(shotGroup.Tags);

        if (shotGroup.Name != null)
        {
            // A stored name is split at ':' into the club label and the tag label, the inverse of
            // the name MakeConfigurationFromUI builds. For example, "7i:Wind, Rain" shows "7i" and
            // "Wind, Rain", while a name without ':' shows the tag placeholder.
            string[] parts = shotGroup.Name.Split(':');
            _component.ClubType.text = parts[0];

            if (parts.Length > 1)
            {
                _component.TagsText.text = parts[1];
            }
            else
            {
                _component.TagsText.text = "[" + LanguageProcessor.GetString(NoTagsSignature) + "]";
            }
        }
        else
        {
            // With no stored name, the club label comes from the toggles set just above and falls
            // back to "Dr".
            var clubNameFromToggles = ClubTypeFromToggles().Item2;
            _component.ClubType.text = clubNameFromToggles != null ? clubNameFromToggles.ClubName : "Dr";
            _component.TagsText.text = "[" + LanguageProcessor.GetString(NoTagsSignature) + "]";
        }

        _component.GroupColor.color = shotGroup.Color;
        // The date label is built from the current local time: GetMonth's month text, the day and
        // the year, then a time in en-US "h:mm tt" form such as "3:07 PM".
        var date = DateTime.Now;

        if (_component.DateText)
        {
            _component.DateText.text = string.Format("{0} {1}, {2} - ", GetMonth(date.Month.ToString()), date.Day,
                date.Year);
            _component.DateText.text += date.ToString("h:mm tt",
                CultureInfo.CreateSpecificCulture("en-US"));
        }
    }

    private const string ConsumerBallName = "Consumer";
    private const string ClubNameDriver = "Driver";
    private const string ClubNameFairwayWood = "Fairway Wood";
    private const string ClubNameHybrid = "Hybrid";
    private const string ClubNameIron = "Iron";
    private const string ClubNamePutter = "Putter";
    private const string ClubNameWedge = "Wedge";

    /// <summary>
    /// Reads every widget into a new configuration. Order matters: the name is built from TagsToAdd
    /// before that set is copied and cleared at the end, so a second call sees no tags until the
    /// user picks them again.
    /// </summary>
    protected internal ShotGroupConfiguration.Configuration MakeConfigurationFromUI()
    {
        ShotGroupConfiguration.Configuration configuration = new ShotGroupConfiguration.Configuration();

        var (clubName, tagsString) = GetGroupNameFromConfiguration();
        // The name is the club name, plus ':' and the tags only when tags exist, for example "7i"
        // alone or "7i:Wind, Rain". FillUIFromShotGroup splits on that ':'.
        configuration.ShotGroupName = clubName + ((tagsString != string.Empty) ? ":" : "") + tagsString;

        (configuration.ClubType, configuration.Club) = ClubTypeFromToggles();
        (configuration.BallType, configuration.Ball) = BallTypeFromToggles();
        string clubTypeName = string.Empty;

        // ClubTypeName holds the selected club's own name, while ClubName below receives the
        // category label from the switch. Unknown club types fall into the default case and are
        // labelled Driver.
        configuration.ClubTypeName = configuration.Club.ClubName;
        switch (configuration.ClubType)
        {
            case (int)Club.ClubTypes.DRIVER:
            default:
            {
                clubTypeName = ClubNameDriver;
                break;
            }
            case (int)Club.ClubTypes.FAIRWAY_WOOD:
            {
                clubTypeName = ClubNameFairwayWood;
                // A fairway-wood club named "dr", in any letter case, is relabelled and retyped as
                // a driver, so the stored ClubType changes too.
                if (configuration.Club.ClubName.ToLower() == "dr")
                {
                    clubTypeName = ClubNameDriver;
                    configuration.ClubType = (int)Club.ClubTypes.DRIVER;
                }

                break;
            }
            case (int)Club.ClubTypes.HYBRID:
            {
                clubTypeName = ClubNameHybrid;
                break;
            }
            case (int)Club.ClubTypes.IRON:
            {
                clubTypeName = ClubNameIron;
                break;
            }
            case (int)Club.ClubTypes.PUTTER:
            {
                clubTypeName = ClubNamePutter;
                break;
            }
            case (int)Club.ClubTypes.WEDGE:
            {
                clubTypeName = ClubNameWedge;
                break;
            }
        }

        configuration.ClubName = clubTypeName;

        // Consumer balls get a fixed display name. Any other ball type uses its enum member name,
        // so TOUR becomes "TOUR".
        if (configuration.BallType == (int)Zenlanix.DataStructures.Ball.Ball.BallTypes.CONSUMER)
        {
            configuration.BallName = ConsumerBallName;
        }
        else
        {
            configuration.BallName = ((Zenlanix.DataStructures.Ball.Ball.BallTypes)configuration.BallType).ToString();
        }

        // The color is taken from the swatch, which UpdateGroupColor, SetActiveColor or the color
        // picker may have changed.
        configuration.Color = _component.GroupColor.color;

        List<Tag> tagList = new List<Tag>();
        if (_component.TagFilteringController)
        {
            tagList = new List<Tag>(_component.TagFilteringController.TagsToAdd);

            // Clearing here resets the tag selection for the next group, while the copy made just
            // above keeps this configuration's tags.
            _component.TagFilteringController.TagsToAdd.Clear(); 
        }

        configuration.Tags = SortListByHierarchy(tagList);

        return configuration;
    }

    /// <summary>
    /// Takes the month number as text, "1" to "12". With English active it returns fixed
    /// abbreviations such as "Sept." for "9"; otherwise it returns the localized full-name key. Any
    /// other text is returned unchanged, so "13" stays "13".
    /// </summary>
    protected internal string GetMonth(string month)
    {
        bool basicLanguageUsed = false;

        if (LanguageProcessor.CurrentLanguage == BaseLanguage)
        {
            basicLanguageUsed = true;
        }

        switch (month)
        {
            case "1":
                month = basicLanguageUsed ? "Jan." : LanguageProcessor.GetString("JANUARY");
                break;
            case "2":
                month = basicLanguageUsed ? "Feb." : LanguageProcessor.GetString("FEBRUARY");
                break;
            case "3":
                month = basicLanguageUsed ? "Mar." : LanguageProcessor.GetString("MARCH");
                break;
            case "4":
                month = basicLanguageUsed ? "Apr." : LanguageProcessor.GetString("APRIL");
                break;
            case "5":
                month = basicLanguageUsed ? "May" : LanguageProcessor.GetString("MAY");
                break;
            case "6":
                month = basicLanguageUsed ? "Jun." : LanguageProcessor.GetString("JUNE");
                break;
            case "7":
                month = basicLanguageUsed ? "Jul." : LanguageProcessor.GetString("JULY");
                break;
            case "8":
                month = basicLanguageUsed ? "Aug." : LanguageProcessor.GetString("AUGUST");
                break;
            case "9":
                month = basicLanguageUsed ? "Sept." : LanguageProcessor.GetString("SEPTEMBER");
                break;
            case "10":
                month = basicLanguageUsed ? "Oct." : LanguageProcessor.GetString("OCTOBER");
                break;
            case "11":
                month = basicLanguageUsed ? "Nov." : LanguageProcessor.GetString("NOVEMBER");
                break;
            case "12":
                month = basicLanguageUsed ? "Dec." : LanguageProcessor.GetString("DECEMBER");
                break;
        }

        return month;
    }


    /// <summary>
    /// Sorts the tags in the order of the active tag toggles.
    /// </summary>
    /// <param name="tagList">The list of tags to sort.</param>
    /// <returns>The sorted list as a new object.</returns>
    protected internal List<Tag> SortListByHierarchy(List<Tag> tagList)
    {
        // The order comes from the children of ActiveParent, not from the input. Each child's name
        // without "tag_" is matched against the input tag names, and the Tag of that child's
        // toggle is added. With children tag_Wind and tag_Rain, input [Rain, Wind] gives [Wind,
        // Rain], and input tags with no such child are dropped.
        List<string> tempList = new List<string>();
        List<Tag> resultList = new List<Tag>();

        //Dump the list into a string list
        for (int x = 0; x < tagList.Count; x++)
        {
            tempList.Add(tagList[x].name);
        }

        //Find the tags that reference this, and dump it into the results list
        for (int x = 0; x < _component.TagFilteringController.ActiveParent.childCount; x++)
        {
            var slot = _component.TagFilteringController.ActiveParent.GetChild(x).name.Replace(BaseTagName, string.Empty);

            if (tempList.Contains(slot))
                resultList.Add(_component.TagFilteringController.ActiveParent.GetChild(x).gameObject.GetComponent<TagToggleComponent>().Tag);
        }

        return resultList;
    }

    protected internal void HandleTargetModeCarryTotalChange(bool usesCarry)
    {
        _viewModel.useCarryTargetMode = usesCarry;
    }

    protected internal void HandleTargetModeStaticRandomChange(bool usesStatic)
    {
        _viewModel.useStaticTargetMode = usesStatic;
    }

    protected internal void SetColorFromColorPicker(UnityEngine.Color newColor)
    {
        _component.GroupColor.color = newColor;
    }

    /// <summary>
    /// This just checks the group colors so that each of them is also unique.
    /// </summary>
    public void UpdateGroupColor()
    {
        // Builds a throwaway group from the current toggles and compares its stamp with each group
        // in the active session. A match reuses that group's color, so the same club, ball and
        // tags keep one color. Otherwise the swatch gets the first library color not used by
        // groups that already hold shots.
        ShotGroupConfiguration.Configuration tempConfiguration = new ShotGroupConfiguration.Configuration();

        (tempConfiguration.ClubType, tempConfiguration.Club) = ClubTypeFromToggles();
        (tempConfiguration.BallType, tempConfiguration.Ball) = BallTypeFromToggles();

        List<Tag> tagList = new List<Tag>();
        if (_component.TagFilteringController)
        {
            tagList = new List<Tag>(_component.TagFilteringController.TagsToAdd);
        }

        tempConfiguration.Tags = tagList;

        var tempShotGroup = ServiceLocator.Instance.ShotGroupConfiguration.ShotFromConfig(tempConfiguration);
        var currentSession = _dataSystemFacade.GetActiveSession();
        // Without an active session, the swatch keeps its current color.
        if (currentSession == null)
            return;

        UnityEngine.Color32 existingStamp = new UnityEngine.Color32();
        bool useExistingStamp = false;

        // Any exception while comparing stamps is logged and treated as no match, so the
        // unused-color path runs.
        try
        {
            for (int i = 0; i < currentSession.ShotGroups.Count; i++)
            {
                if (tempShotGroup.GetStamp().Equals(currentSession.ShotGroups[i].GetStamp()))
                {
                    existingStamp = currentSession.ShotGroups[i].Color;
                    useExistingStamp = true;
                    break;
                }
            }
        }
        catch (Exception e)
        {
            Logger.Log($"Shot group error {e}");
        }

        if (!useExistingStamp)
        {
            if (_component.GroupColor)
            {
                // Empty groups don't reserve a color.
                List<ShotGroup> sessionsWithActualShots =
                    currentSession.ShotGroups.Where(x => x.Shots.Count > 0).ToList();

                // When a shot is being edited and its group holds fewer than two shots, that group
                // is left out, so its color counts as free; a group holding only the edited shot
                // can pass its color on.
                if (_viewModel.editMode == EditShotGroupUIViewModel.EditMode.EditingShot &&
                    ShotMenu.CurrentlyEditedShot.ShotGroup.Shots.Count < 2)
                {
                    sessionsWithActualShots.Remove(ShotMenu.CurrentlyEditedShot.ShotGroup);
                }

                //Select only the shot group colors not the full class
                List<UnityEngine.Color32> existingStampList = sessionsWithActualShots.Select(x => x.Color).ToList();

                // If every library color is taken, the rotator falls back to indexing by the
                // number of groups with shots, wrapping around the library.
                _component.GroupColor.color =
                    _shotGroupColorRotator.GetFirstUnusedColor(existingStampList, sessionsWithActualShots.Count);
            }
        }
        else
        {
            if (_component.GroupColor)
            {
                _component.GroupColor.color = existingStamp;
            }
        }
    }

    /// <summary>
    /// Object overload for untyped callers. An argument that is not a ShotGroup throws
    /// InvalidCastException.
    /// </summary>
    public void FillShotDataFields(object shotGroup) => FillShotDataFields((ShotGroup)shotGroup);

    public void FillShotDataFields(ShotGroup shotGroup)
    {
        _component.name = _component.name + _component.GetInstanceID().ToString();

        // Cached so that SaveShotDataFieldsToCurrent later reports edits against this group.
        _currentShotGroup = shotGroup;

        FillUIFromShotGroup(_currentShotGroup);
    }

    public void SaveShotDataFieldsToCurrent()
    {
        var editedGroup = MakeConfigurationFromUI();
        // OnEdit receives the original group and the new configuration. With no handler nothing is
        // saved, but MakeConfigurationFromUI has still cleared the tag selection.
        _viewModel.currentConfiguration.OnEdit?.Invoke(_currentShotGroup, editedGroup);
    }

    public void SaveShotDataFieldsToCurrent(ShotGroup group)
    {
        var editedGroup = MakeConfigurationFromUI();
        _viewModel.currentConfiguration.OnEdit?.Invoke(group, editedGroup);
    }

    public void ShowHideSecondDisplayDrivingRange(bool isShown)
    {
        _environmentController.ShowHideForSecondDisplayDrivingRange(isShown);
    }

    public void ClearTagAddField()
    {
        _component.AddTagInputField.text = string.Empty;
    }

    /// <summary>
    /// Accepts a ColorLibraryItem or a plain Color. The Color branch also needs the swatch to
    /// exist, and anything else is logged as an error without changing the swatch.
    /// </summary>
    public void SetActiveColor(object colorObject)
    {
        if (colorObject is ColorLibraryItem)
        {
            ColorLibraryItem colorLibraryItem = colorObject as ColorLibraryItem;
            _component.GroupColor.color = colorLibraryItem.GetColor();
            return;
        }

        if (colorObject is UnityEngine.Color && _component.GroupColor != null)
        {
            _component.GroupColor.color = (UnityEngine.Color)colorObject;
            return;
        }

        Zenlanix.Tools.Logger.LogError($"Could not cast colorObject to ColorLibraryItem");
    }

    /// <summary>
    /// Because this method is async void, callers cannot await it and exceptions are not returned
    /// to them. The configuration, and with it the cleared tag selection, is made before the
    /// subscription check, so a refused creation still resets the chosen tags.
    /// </summary>
    public async void CreateShotGroup()
    {
        ShowHideSecondDisplayDrivingRange(true);
        var editedGroup = MakeConfigurationFromUI();
        editedGroup.Color = _component.GroupColor.color;
        
        if (!CheckSubscriptionAllowance())
        {
            _uiManager.ShowPage<SubscriptionOptionsPage>();
            string limitsMessage = SubscriptionsLimitsMessage;
            var s = _component.SubscriptionOptionsPageComponent;
            s.SetDescriptionText(s.GetTextDescription(limitsMessage));
            return; //Breaks out of the method if the user is not subscribed to a plan that allows for the creation of shot groups.
        }

        // Creation is awaited before the popup closes. In shot-editing mode, the edited shot is
        // added to the new group, which also switches back to group mode.
        _currentShotGroup = await _dataSystemFacade.CreateShotGroup(editedGroup);
        
        if (_viewModel.editMode == EditShotGroupUIViewModel.EditMode.EditingShot)
        {
            //Update Visual Element
            await InsertShotIntoActiveGroup(_currentShotGroup);
        }
        else
        {
            _uiManager.HidePopup<NewShotGroupPage>();
            EventManager.Instance.Invoke<OnNewShotGroupCloseEvent>();
        }

        // After creation, the group's color is set from the swatch, OnEdit receives the new group
        // with its configuration, and each of its tags has its use count raised by one.
        _currentShotGroup.Color = _component.GroupColor.color;
        _viewModel.currentConfiguration.OnEdit?.Invoke(_currentShotGroup, editedGroup);
        foreach (var t in _currentShotGroup.Tags)
        {
            t.UsedTimes++;
        }
    }

    /// <summary>
    /// Overload for callers without a session. It fills the panel from the default configuration
    /// alone.
    /// </summary>
    public void SetupNewShotGroup() => SetupNewShotGroup(null);

    public void SetupNewShotGroup (PerformanceSession activeSession = null)
    {
        // Starts from the default configuration. Given a session, that configuration is replaced
        // by the one of the data source's active shot group, and that group is added to the active
        // session; the panel is then filled from a group built by ShotFromConfig.
        _viewModel.currentConfiguration.Current = ShotGroupConfiguration.GenerateDefault(activeSession);
        if (activeSession != null)
        {
            var activeShotGroup = _dataSource.GetActiveShotGroup();
            PerformanceSession activeSesh = _dataSource.GetActiveSession();
            _viewModel.currentConfiguration.Current = _viewModel.currentConfiguration.ConfigFromShot(activeShotGroup);
            _dataSystemFacade.AddShotGroupToSession(activeShotGroup, activeSesh);
        }
        FillUIFromShotGroup(_viewModel.currentConfiguration.ShotFromConfig(_viewModel.currentConfiguration.Current));
    }

    //configure as editing group
    public void SetupNewShotGroupInActiveSession()
    {
        // Group mode hides the second-display driving range, which CreateShotGroup shows again.
        ShowHideSecondDisplayDrivingRange(false);
        _viewModel.editMode = EditShotGroupUIViewModel.EditMode.EditingGroup;
        SetupNewShotGroup(_dataSource.GetActiveSession());
    }

    //configure as editing shot
    public void SetupShotEditing()
    {
        // Shot mode makes CreateShotGroup add the shot open in ShotMenu to the group it creates.
        _viewModel.editMode = EditShotGroupUIViewModel.EditMode.EditingShot;
        SetupNewShotGroup(_dataSource.GetActiveSession());
    }

    public void Dispose()
    {
        // Removes the handler added in Initialize. Call this when the panel is discarded.
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= TranslateTextsHandler;
    }
}
