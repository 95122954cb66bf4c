/*
 * Runs one row of tab buttons. Selecting a tab restyles every button for the current color theme,
 * slides an optional indicator under the chosen button, opens the matching subpage and raises
 * ChangeTabSelection with the button's label. A tab's index is its sibling index in the hierarchy,
 * and tabTypes decides which page or view list that index opens. Buttons join the tabButtons list
 * through Subscribe, which ResetTabs and index lookup rely on. Key navigation, theme changes and
 * the locked-tab fallback read the serialized allTabButtons instead. Initialize runs in Awake so
 * buttons can register, then OnEnable selects a tab and listens for theme changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.SubPages;
using SegmentAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TabGroup : MonoBehaviour
{
    /// <summary>
    /// Raised as the last step of every selection whose button is not null, with that button's
    /// labelName.
    /// </summary>
    public event TabSelection ChangeTabSelection;
    
    /// <summary>
    /// SetSubpage casts a Settings tab's sibling index to this enum, so the members must keep the
    /// same order as the Settings tab buttons; for example, index 4 becomes DEVICE_CONNECTION. The
    /// member names are also sent as the settings_tab analytics value.
    /// </summary>
    public enum SettingsTabName
    {
        DISPLAY,
        LANGUAGE,
        UNITS,
        TAGS,
        DEVICE_CONNECTION,
        ROOM_CONFIGURATION,
        BRANDING,
        PLAYER_MANAGEMENT,
        BRAND_MANAGEMENT_ADMIN
    }

    public delegate void TabSelection(string name);

    /// <summary>
    /// Chooses which page SetSubpage drives for this group; None shows and hides the viewSwaps list
    /// directly instead of opening a subpage.
    /// </summary>
    public enum TabTypes
    {
        None,
        Settings,
        PerformanceAnalysis,
        ClubForSecondDisplay,
        ClubForFirstDisplay,
        FlightView,
        ViewConfig,
        NewShotGroup
    }
    
    /// <summary>
    /// When false, the group never subscribes to theme changes, so buttons keep their styling until
    /// the next select, hover or reset.
    /// </summary>
    [SerializeField] private bool updateColor = true;

    #region Private Variables
    /// <summary>
    /// Filled only through Subscribe or created empty by ButtonFromViewIndex; ResetTabs treats null
    /// as nothing to reset.
    /// </summary>
    private List<TabButton> tabButtons;
    /// <summary>
    /// Set by OnTabSelected; ResetTabs skips it, and OnEnable reselects it when the license pref is
    /// set.
    /// </summary>
    private TabButton selectedTab;
    private IUiManager _uiManager;
    private AnalyticsCoordinator _analyticsCoordinator;

    /// <summary>
    /// Used only when tabTypes is None and indexed by loop position over tabButtons, so it needs at
    /// least as many entries as there are registered buttons; null entries are skipped.
    /// </summary>
    [SerializeField]
    [Tooltip("The order of views in the list NEEDS to match the order of TagButtons in the hierarchy")]
    public List<ViewComponent> viewSwaps;

    /// <summary>
    /// The full serialized button list. Its order drives key navigation and the ViewConfig
    /// locked-tab fallback, and Initialize hands each entry this group.
    /// </summary>
    [SerializeField] private List<TabButton> allTabButtons;
    
    /// <summary>
    /// Background sprites per state: one set for the dark theme and a HighContrast set for any
    /// other theme. Theme swaps find a button's state by comparing its current sprite with these.
    /// </summary>
    [SerializeField] private Sprite tabSelectedImage;
    [SerializeField] private Sprite tabHoverImage;
    [SerializeField] private Sprite tabIdleImage;
    [SerializeField] private Color tabIdleImageColor;
    [SerializeField] private Sprite tabSelectedImageHighContrast;
    [SerializeField] private Sprite tabHoverImageHighContrast;
    [SerializeField] private Sprite tabIdleImageHighContrast;
    [SerializeField] private Color tabIdleImageColorHighContrast;
    
    /// <summary>
    /// Color-label sprites. Idle and hover share one sprite, so a theme change can only tell
    /// selected from not selected.
    /// </summary>
    [SerializeField] private Sprite colorIdleHover;
    [SerializeField] private Sprite colorIdleHoverHighContrast;
    [SerializeField] private Sprite colorSelected;
    [SerializeField] private Sprite colorSelectedHighContrast;
    /// <summary>
    /// Text colors per theme. UpdateSelectedColor picks between the two selected colors through
    /// IsDefaultMode, while the rest of the code picks by theme type.
    /// </summary>
    [SerializeField] private Color StudioSelectedColor;
    [SerializeField] private Color StudioIdleColor;
    [SerializeField] private Color HighContrastSelectedColor;
    [SerializeField] private Color HighContrastIdleColor;
    
    /// <summary>
    /// When true, hovering a non-selected tab also sets its text to _textColorOnHover; ResetTabs
    /// later restores the idle color.
    /// </summary>
    public bool OverrideTextColorOnHover = false;
    [SerializeField] private Color _textColorOnHover;

    /// <summary>
    /// Optional indicator moved under the selected tab; if it is unassigned, no animation runs.
    /// </summary>
    [SerializeField] private RectTransform slider;
    [SerializeField] private TabTypes tabTypes;
    #endregion

    /// <summary>
    /// Guards Initialize so that Awake and GetTabButtons can both call it without initializing the
    /// buttons twice.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Cached on the first ViewConfig selection from the page component of DefaultLayoutPage.
    /// </summary>
    private DefaultLayoutPageComponent defaultLayoutPageComponent;

    /// <summary>
    /// Zenject injection. Until it happens, _uiManager is null and SetSubpage returns without
    /// opening anything.
    /// </summary>
    [Inject]
    private void Constructor(IUiManager uiManager, AnalyticsCoordinator analyticsCoordinator) {
        _uiManager = uiManager;
        _analyticsCoordinator = analyticsCoordinator;
    }

    private void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Hands each button in allTabButtons this group and initializes each non-null view swap; later
    /// calls return at once.
    /// </summary>
    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        allTabButtons.ForEach(x => x.Initialize(this));
        viewSwaps.ForEach(x => x?.Initialize());
        initialized = true;
    }

    /// <summary>
    /// The previous tab is reselected only when a selection exists and the PlayerPrefs string under
    /// PlayerPrefsKeys.PFELicenseKeyKey is non-empty. Otherwise the tab at sibling index 0 is
    /// selected, and if no registered button has that index, OnTabSelected returns without change.
    /// </summary>
    private void OnEnable()
    {
        if (selectedTab != null && !string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey))) {
            OnTabSelected(selectedTab);
        } else {
            OnTabSelected(ButtonFromViewIndex(0));
        }
        // Subscribes only when a ServiceLocator exists and updateColor is set; OnDisable removes
        // the handler under the same test, so enable and disable stay paired.
        if (ServiceLocator.Instance != null&& updateColor) {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += HandleOnColorChanged;
        }
    }

    protected void OnDisable() {
        if (ServiceLocator.Instance != null && updateColor) {
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= HandleOnColorChanged;
        }
    }

    /// <summary>
    /// Registers a button for reset and index lookup. There is no duplicate check, so a button that
    /// subscribes twice appears twice.
    /// </summary>
    public void Subscribe(TabButton button)
    {
        tabButtons ??= new List<TabButton>();
        tabButtons.Add(button);
    }

    public TabButton GetSelectedTab() {
        return selectedTab;
    }

    /// <summary>
    /// The index is a sibling index, not a list position; an index with no matching registered
    /// button selects nothing.
    /// </summary>
    public void SelectTab(int index) {
        TabButton tempButton = ButtonFromViewIndex(index);
        OnTabSelected(tempButton);
    }

    /// <summary>
    /// Order matters here. selectedTab is set before ResetTabs, so the reset skips the new
    /// selection and returns the old one to idle. The new button then gets the selected background
    /// and text color for the current theme (the dark set, or high contrast for any other theme),
    /// then its icon, its subpage, the slider move and finally the event. The log runs before the
    /// null check, so a null request is still logged.
    /// </summary>
    public void OnTabSelected(TabButton button)
    {
        Zenlanix.Tools.Logger.Log($"{button} is being selected in {gameObject.name}");
        if (button == null)
        {
            return;
        }

        selectedTab = button;
        ResetTabs();
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
            button.SetBackground(tabSelectedImage, colorSelected);
            button.SetTextColor(StudioSelectedColor);
        } else {
            button.SetBackground(tabSelectedImageHighContrast, colorSelectedHighContrast);
            button.SetTextColor(HighContrastSelectedColor);
        }
        button.SetIcon(true);
        ShowSelectedGroup(button.transform.GetSiblingIndex());
        AnimateSlideTabSelection(button);
        ChangeTabSelection?.Invoke(button.labelName);
    }

    /// <summary>
    /// Moves to the next interactable tab in allTabButtons order and clicks it, so the button's own
    /// click handling runs. With three interactable tabs and the selected one at position 2, (2 +
    /// 1) % 3 = 0 wraps to the first. A selected tab not in the list gives IndexOf -1 and so
    /// position 0. With no interactable tabs, the modulo by zero throws.
    /// </summary>
    public void OnKeyNavigation()
    {
        List<TabButton> availableTabButtons = allTabButtons.Where(tab => tab.interactable).ToList();
        int currentIndex = availableTabButtons.IndexOf(selectedTab);
        int nextIndex = currentIndex + 1;
        nextIndex %= availableTabButtons.Count;
        availableTabButtons[nextIndex].onClick.Invoke();
    }

    /// <summary>
    /// Runs Initialize first so that buttons initialized from it get the chance to register; still
    /// returns null if none has subscribed.
    /// </summary>
    public List<TabButton> GetTabButtons()
    {
        if (!initialized) {
            Initialize();
        }
        return tabButtons;
    }
    
    /// <summary>
    /// Reads each button's state from its color label sprite, matching either theme's version, and
    /// converts its background and text to the active theme. Buttons whose label matches neither
    /// sprite are left alone. The selected tab's text color is then set again, so a selected tab
    /// must exist when the theme changes.
    /// </summary>
    private void HandleOnColorChanged() {
        foreach (TabButton button in allTabButtons) {
            if (button.GetColorLabel().sprite == colorIdleHover||button.GetColorLabel().sprite == colorIdleHoverHighContrast) {
                if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
                    SetButtonStateDark(button, false);
                } else {
                    SetButtonStateWhite(button, false);
                }
            } else if (button.GetColorLabel().sprite == colorSelected || button.GetColorLabel().sprite == colorSelectedHighContrast) {
                if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
                    SetButtonStateDark(button, true);
                } else {
                    SetButtonStateWhite(button, true);
                }
            }
        }
        UpdateSelectedColor();
    }

    private void ShowSelectedGroup(int index)
    {
        SetSubpage(index);
    }

    /// <summary>
    /// The button's local x becomes the slider's local x target over 0.5 seconds, which assumes
    /// both sit in the same parent space.
    /// </summary>
    private void AnimateSlideTabSelection(TabButton button)
    {
        if (slider)
        {
            slider.DOLocalMoveX(button.transform.localPosition.x, 0.5f);
        }
    }
    
    /// <summary>
    /// Maps a tab index to a subpage according to tabTypes; nothing happens while _uiManager is
    /// null.
    /// </summary>
    private void SetSubpage(int index) {
        SettingsTabName settingTab = (SettingsTabName)index;
        if (_uiManager == null) {
            return;
        }
        // The index is cast to SettingsTabName, a Screen analytics event named "Settings - Pro"
        // carries the tab name, and the matching MainSettingsPage subpage opens. An index past the
        // enum, such as 9, is sent as "9" and falls to the default PlayerManagement subpage.
        if (TabTypes.Settings == tabTypes) {
            if (!string.IsNullOrEmpty(settingTab.ToString())) {
                AnalyticsScreenSettingsData segmentData = new AnalyticsScreenSettingsData
                {
                    settings_tab = settingTab.ToString()
                };

                _analyticsCoordinator.TrackAnalytics(AnalyticsCoordinator.TrackingMethod.Screen, "Settings - Pro",
                    segmentData);
            }
            switch (settingTab)
            {
                case SettingsTabName.DISPLAY:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<DisplaySettingsSubpage>(true);
                    break;
                case SettingsTabName.LANGUAGE:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<LanguageSettingsSubpage>(true);
                    break;
                case SettingsTabName.UNITS: 
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<UnitsContentSettingsSubpage>(true);
                    break;
                case SettingsTabName.TAGS:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<TagsContentSettingsSubpage>(true);
                    break;
                case SettingsTabName.DEVICE_CONNECTION:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<DeviceConnectionSettingsSubpage>(true);
                    break;
                case SettingsTabName.ROOM_CONFIGURATION:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<RoomConfigSettingsSubpage>(true);
                    break;
                case SettingsTabName.BRANDING:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<BrandingContentSettingsSubpage>(true);
                    break;
                case SettingsTabName.PLAYER_MANAGEMENT:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<PlayerManagementSettingsSubpage>(true);
                    break;
                // The admin subpage opens in every case; without a stored license key, a
                // PFELicensePopup page is also created and shown first.
                case SettingsTabName.BRAND_MANAGEMENT_ADMIN:
                    if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsKeys.PFELicenseKeyKey))) {
                        
                        _uiManager.CreatePage<PFELicensePopup>(null).SetActive(true);
                    }
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<BrandManagementAdminSubpage>(true);
                    break;
                default:
                    _uiManager.GetElement<MainSettingsPage>().SetActiveSubpage<PlayerManagementSettingsSubpage>(true);
                    break;
            }
        } else if (tabTypes == TabTypes.PerformanceAnalysis) {
            // Indices 0, 1 and 2 open clubs, tags and balls; any other index falls back to clubs.
            switch (index) {
                case 0:
                    _uiManager.GetElement<AnalysisConfigurationPage>().SetActiveSubpage<ClubsSubpage>(true);
                    break;
                case 1:
                    _uiManager.GetElement<AnalysisConfigurationPage>().SetActiveSubpage<TagsSubpage>(true);
                    break;
                case 2:
                    _uiManager.GetElement<AnalysisConfigurationPage>().SetActiveSubpage<BallsSubpage>(true);
                    break;
                default:
                    _uiManager.GetElement<AnalysisConfigurationPage>().SetActiveSubpage<ClubsSubpage>(true);
                    break;
            }
        }
        else if (tabTypes == TabTypes.ClubForSecondDisplay) {
            
        }
        else if (tabTypes == TabTypes.ClubForFirstDisplay) {
            // Indices 0 to 4 open the all, top, side, spin and impact club views on
            // DefaultLayoutPage; unknown indices fall back to the all view.
            switch (index) {
                case 0:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewAllSubpage, IClubSettingsSubpageType>(true);
                    break;
                case 1:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewTopSubpage, IClubSettingsSubpageType>(true);
                    break;
                case 2:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewSideSubpage, IClubSettingsSubpageType>(true);
                    break;
                case 3:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewSpinSubpage, IClubSettingsSubpageType>(true);
                    break;
                case 4:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewImpactSubpage, IClubSettingsSubpageType>(true);
                    break;
                default:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubViewAllSubpage, IClubSettingsSubpageType>(true);
                    break;
            }
        } else if (tabTypes == TabTypes.FlightView) {
            // Here 0 is all, 1 is side and 2 is top, so side comes before top, unlike the club
            // views; unknown indices fall back to all.
            switch (index) {
                case 0:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<FlightViewAllSubpage, IFlightSettingsSubpageType>(true);
                    break;
                case 1:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<FlightViewSideSubpage, IFlightSettingsSubpageType>(true);
                    break;
                case 2:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<FlightViewTopSubpage, IFlightSettingsSubpageType>(true);
                    break;
                default:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<FlightViewAllSubpage, IFlightSettingsSubpageType>(true);
                    break;
            }
        }
        else if (tabTypes == TabTypes.NewShotGroup) {
            // Same mapping as PerformanceAnalysis, on NewShotGroupPage: 0 clubs, 1 tags, 2 balls,
            // anything else clubs.
            switch (index) {
                case 0:
                    _uiManager.GetElement<NewShotGroupPage>().SetActiveSubpage<NewShotGroupClubsSubp>(true);
                    break;
                case 1:
                    _uiManager.GetElement<NewShotGroupPage>().SetActiveSubpage<NewShotGroupTagsSubpage>(true);
                    break;
                case 2:
                    _uiManager.GetElement<NewShotGroupPage>().SetActiveSubpage<NewShotGroupBallsSubpage>(true);
                    break;
                default:
                    _uiManager.GetElement<NewShotGroupPage>().SetActiveSubpage<NewShotGroupClubsSubp>(true);
                    break;
            }
        }
        else if (tabTypes == TabTypes.ViewConfig)
        {
            // The page component is fetched once and cast to DefaultLayoutPageComponent; a
            // component of another type makes the cast throw.
            if (defaultLayoutPageComponent == null) {
                defaultLayoutPageComponent = (DefaultLayoutPageComponent)_uiManager.GetElement<DefaultLayoutPage>().GetPageComponent();
            }
            
            // The index is used both as an allTabButtons position and, after the fallback, as a
            // sibling index, so the list order needs to match the hierarchy. Every button here
            // must carry a LockableUiComponent.
            TabButton requestedButton = allTabButtons[index];
            bool requestedButtonIsLocked = requestedButton.GetComponent<LockableUiComponent>().IsLocked; 

            // Fallback to an unlocked button, if we were trying to click a locked one
            if (requestedButtonIsLocked) {
                // Takes the first unlocked button in allTabButtons order; if all are locked, the
                // original index is kept and the locked view still opens.
                foreach (TabButton tab in allTabButtons) {
                    bool tabButtonIsLocked = tab.GetComponent<LockableUiComponent>().IsLocked; 
                    if(!tabButtonIsLocked) {
                        index = tab.transform.GetSiblingIndex();
                        break;
                    }
                }
            }
            
            // Each case opens the config subpage and also calls the matching handler on the layout
            // component: 0 isometric, 1 flight, 2 club, 3 table, and any other index isometric.
            switch (index) {
                case 0:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<IsoViewConfigSubpage, IViewConfigSubpageType>(true);
                    defaultLayoutPageComponent.IsometricViewButtonHandler();
                    break;
                case 1:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<FlightConfigSubpage, IViewConfigSubpageType>(true);
                    defaultLayoutPageComponent.FlightViewButtonHandler();
                    break;
                case 2:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<ClubConfigSubpage, IViewConfigSubpageType>(true);
                    defaultLayoutPageComponent.ClubViewButtonHandler();
                    break;
                case 3:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<TableConfigSubpage, IViewConfigSubpageType>(true);
                    defaultLayoutPageComponent.TableViewButtonHandler();
                    break;
                default:
                    _uiManager.GetElement<DefaultLayoutPage>().SetActiveSubpage<IsoViewConfigSubpage, IViewConfigSubpageType>(true);
                    defaultLayoutPageComponent.IsometricViewButtonHandler();
                    break;
            }
        }
        else if (tabTypes == TabTypes.None)
        {
            // Shows the view at the selected index and hides every other one, bounded by the
            // registered button count. With three buttons and index 1, views 0 and 2 hide and view
            // 1 shows.
            for (int i = 0; i < tabButtons.Count; i++)
            {
                if (i == index)
                {
                    viewSwaps[i]?.Show(true);
                }
                else
                {
                    viewSwaps[i]?.Hide(true);
                }
            }
        }
    }

    /// <summary>
    /// ResetTabs runs first so only the hovered tab looks hovered; hovering the selected tab just
    /// resets the others. Both branches set the same theme-based hover backgrounds and differ only
    /// in the icon, which is shown when no hover sprite is assigned and hidden otherwise.
    /// </summary>
    public void OnTabHover(TabButton button)
    {
        ResetTabs();
        if (button == selectedTab)
        {
            return;
        }
        if (tabHoverImage == null) {
            if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
                button.SetBackground(tabHoverImage, colorIdleHover);
            } else {
                button.SetBackground(tabHoverImageHighContrast, colorIdleHoverHighContrast);
            }
            button.SetIcon(true);
        } else {
            if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
                button.SetBackground(tabHoverImage, colorIdleHover);
            } else {
                button.SetBackground(tabHoverImageHighContrast, colorIdleHoverHighContrast);
            }
            button.SetIcon(false);
        }

        if (OverrideTextColorOnHover) button.SetTextColor(_textColorOnHover);
    }

    /// <summary>
    /// Returns every non-selected tab to idle, whichever button is passed.
    /// </summary>
    public void OnTabExitHover(TabButton button)
    {
        ResetTabs();
    }

    /// <summary>
    /// Styles every registered non-selected button as idle for the current theme: idle background,
    /// idle color label, idle text color and no icon.
    /// </summary>
    private void ResetTabs()
    {
        if (tabButtons == null) { return; }
        foreach (TabButton button in tabButtons)
        {
            if (button == selectedTab) { continue; }
            if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(DarkColorTheme)) {
                button.SetBackground(tabIdleImage, colorIdleHover);
                button.SetTextColor(StudioIdleColor);
            } else {
                button.SetBackground(tabIdleImageHighContrast, colorIdleHoverHighContrast);
                button.SetTextColor(HighContrastIdleColor);
            }
            button.SetIcon(false);
        }
    }

    /// <summary>
    /// Returns the registered button whose sibling index equals index, or null when none does.
    /// Creating the list when it is missing lets lookups before any registration return null
    /// instead of throwing.
    /// </summary>
    private TabButton ButtonFromViewIndex(int index) {
        if (tabButtons == null) { tabButtons = new List<TabButton>(); }
        foreach (TabButton button in tabButtons) {
            if(button.transform.GetSiblingIndex()==index) {
                return button;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Converts a dark-theme background to its high-contrast match of the same state (idle, hover
    /// or selected), choosing the selected or idle color label by the flag. A background already in
    /// high contrast keeps its sprite and only gets the text color.
    /// </summary>
    private void SetButtonStateWhite(TabButton button, bool selected) {
        if (selected) {
            button.SetTextColor(HighContrastSelectedColor);
        } else {
            button.SetTextColor(HighContrastIdleColor);
        }
        if (button.GetBackground().sprite == tabIdleImage) {
            if (!selected) {
                button.SetBackground(tabIdleImageHighContrast, colorIdleHoverHighContrast);
            } else {
                button.SetBackground(tabIdleImageHighContrast, colorSelectedHighContrast);
            }
        }
        if (button.GetBackground().sprite == tabHoverImage) {
            if (!selected) {
                button.SetBackground(tabHoverImageHighContrast, colorIdleHoverHighContrast);
            } else {
                button.SetBackground(tabHoverImageHighContrast, colorSelectedHighContrast);
            }
        }
        if (button.GetBackground().sprite == tabSelectedImage) {
            if (!selected) {
                button.SetBackground(tabSelectedImageHighContrast, colorIdleHoverHighContrast);
            } else {
                button.SetBackground(tabSelectedImageHighContrast, colorSelectedHighContrast);
            }
        }
    }
    
    /// <summary>
    /// Mirror of SetButtonStateWhite: high-contrast backgrounds become their dark-theme match, with
    /// the color label chosen by the flag.
    /// </summary>
    private void SetButtonStateDark(TabButton button, bool selected) {
        if (selected) {
            button.SetTextColor(StudioSelectedColor);
        } else {
            button.SetTextColor(StudioIdleColor); 
        }
        if (button.GetBackground().sprite == tabIdleImageHighContrast) {
            if (!selected) {
                button.SetBackground(tabIdleImage,colorIdleHover);
            } else {
                button.SetBackground(tabIdleImage,colorSelected);
            }
        }
        if (button.GetBackground().sprite == tabHoverImageHighContrast) {
            if (!selected) {
                button.SetBackground(tabHoverImage,colorIdleHover);
            } else {
                button.SetBackground(tabHoverImage,colorSelected);
            }
        }
        if (button.GetBackground().sprite == tabSelectedImageHighContrast) {
            if (!selected) {
                button.SetBackground(tabSelectedImage,colorIdleHover);
            } else {
                button.SetBackground(tabSelectedImage,colorSelected);
            }
        }
    }

    /// <summary>
    /// Picks by IsDefaultMode rather than by theme type: true gives the high-contrast selected
    /// color, false the studio one.
    /// </summary>
    private void UpdateSelectedColor() {
        selectedTab.SetTextColor(ServiceLocator.Instance.ColorChangeController.IsDefaultMode()
            ? HighContrastSelectedColor
            : StudioSelectedColor);
    }
}
