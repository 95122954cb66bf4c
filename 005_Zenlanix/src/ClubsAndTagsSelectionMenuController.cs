/*
 * Runs a selection menu with three tabs (clubs, tags and balls), chosen by toggles, plus apply,
 * cancel, close and color-picker buttons whose clicks go to an action handler. Setup wires the
 * incoming events. An open-panel event picks the tab, fades the canvas group in and fills the
 * header with the active shot group's color, name and tags. Close and cancel events fade the menu
 * out. Selected tags appear as pooled chip panels; a frame later their widths are summed, and
 * chips that pass a fixed width move to a separate "more tags" container behind a "+N" button.
 * Injection must come before Setup, because Setup uses the injected coordinator and clubs panel
 * controller, and clicks reach a handler only after SetActionHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DG.Tweening;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.DataStructures.Club;
using Zenlanix.Extensions;
using Zenlanix.Global.Settings;
using Zenlanix.Tags;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Utilities;

public class ClubsAndTagsSelectionMenuController : PrefabControllerBase
{
    [SerializeField] private Toggle _clubsToggle = default;
    [SerializeField] private Toggle _tagsToggle = default;
    [SerializeField] private Toggle _ballsToggle = default;
    [SerializeField] private Toggle _normalizationToggle = default;
    [SerializeField] private Button _applyButton = default;
    [SerializeField] private Button _cancelButton = default;
    [SerializeField] private Button _closeButton = default;
    [SerializeField] private Button _colorPickerButton = default;
    [SerializeField] private Button _backgroundButton = default;
    [SerializeField] private Button _closeAdditionalPanelButton = default;
    [SerializeField] private GameObject _clubsPanel = default;
    [SerializeField] private GameObject _tagsPanel = default;
    [SerializeField] private GameObject _ballsPanel = default;
    [SerializeField] private GameObject _shotGroupHeader = default;
    [SerializeField] private GameObject _moreTagsPanel = default;
    [SerializeField] private BallsPanelController _ballsPanelController = default;
    [SerializeField] private Transform _root = default;
    [SerializeField] private TMP_Text _selectedClub = default;
    [SerializeField] private TMP_Text _cancelButtonText = default;
    [SerializeField] private Image _shotGroupColor = default;
    [SerializeField] private RectTransform _selectedTagsContainer = default;
    [SerializeField] private RectTransform _moreTagsContainer = default;
    [SerializeField] private GameObject _selectedTagPrefab = default;
    [SerializeField] private SelectedTagItem _moreTagsButton = default;

    [Header("Colors")] [SerializeField] private ClubsMenuItemHolder _clubsMenuItemHolder = default;

    /// <summary>
    /// Pool of chip panels, grown by CreatePanels and never shrunk; chip i shows selectedTags[i],
    /// and any chips past the current count stay in the pool hidden.
    /// </summary>
    private List<SelectedTagItem> _selectedTagsPanels = new List<SelectedTagItem>();
    /// <summary>
    /// Starts with null, so a new subscriber to OnRemoveSelectedTagObservable first receives null
    /// and then each tag removed by a chip click.
    /// </summary>
    private readonly BehaviorSubject<TagSelection> _onRemoveSelectedTagSubject = new BehaviorSubject<TagSelection>(null);
    /// <summary>
    /// Kept across calls and passed by ref to every fade, so Show and Hide work on one shared tween
    /// handle.
    /// </summary>
    private Tweener _tweener;
    /// <summary>
    /// The tab last chosen; Cancel reads it to decide whether to leave the balls tab or hide the
    /// menu.
    /// </summary>
    private TabsType _currentTabType;
    private IClubsAndTagsSelectionMenuActionHandler _actionHandler;
    private IClubsAndTagsSelectionMenuDataSource _dataSource;
    private IShotGroupColorChangeActionHandler _shotGroupColorData;
    private IOpenClubsAndTagsPanelActionHandler _openClubsAndTagsPanel;
    private ISelectedTagsUpdateActionHandler _selectedTagsUpdateDataSource;

    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;

    /// <summary>
    /// Injected straight into the field, while the coordinator and data facade arrive through the
    /// Inject method.
    /// </summary>
    [Inject] private ClubsPanelController _clubsPanelController;
    private InjectionCoordinator _injectionCoordinator;
    private DataSystem.DataSystemFacade _dataSystemFacade;
    private UiManager _uiManager;
    public IObservable<TagSelection> OnRemoveSelectedTagObservable => _onRemoveSelectedTagSubject.AsObservable();
    /// <summary>
    /// Fade time for Show and Hide.
    /// </summary>
    private const float Duration = 0.5f;
    /// <summary>
    /// Width budget for the inline tag row, in the same units as SelectedTagItem.GetWidth.
    /// </summary>
    private const float ContainerMaxWidth = 300f;
    /// <summary>
    /// Gap added after each chip when summing widths; with 90-wide chips the sums run 94, 188, 282,
    /// 376.
    /// </summary>
    private const float PanelsOffset = 4f;
    
    [Inject]
    private void Inject(InjectionCoordinator injectionCoordinator, DataSystem.DataSystemFacade dataSystemFacade)
    {
        _injectionCoordinator = injectionCoordinator;
        _dataSystemFacade = dataSystemFacade;
        // UiManager is not taken here; the coordinator hands it to Injection(UiManager), and Show
        // and Hide need it to be set by then.
        _injectionCoordinator.Inject<UiManager>(Injection);
    }

    private void Injection(UiManager uiManager)
    {
        _uiManager = uiManager;
    }

    private void OnValidate()
    {
        // Unity calls OnValidate in the editor when serialized values change, so missing inspector
        // references show up early.
        this.CheckForSerializeFieldNulls();
    }

    private void OnDestroy()
    {
        _actionHandler.Dispose();
    }

    public void Setup(IClubsAndTagsSelectionMenuColorsDataSource colorDataSource, IClubsAndTagsSelectionMenuDataSource dataSource, IShotGroupColorChangeActionHandler shotGroupColorData, IOpenClubsAndTagsPanelActionHandler openClubsAndTagsPanel, ISelectedTagsUpdateActionHandler selectedTagsUpdateDataSource)
    {
        _dataSource = dataSource;
        _shotGroupColorData = shotGroupColorData;
        _openClubsAndTagsPanel = openClubsAndTagsPanel;
        _selectedTagsUpdateDataSource = selectedTagsUpdateDataSource;
        // Every subscription is tied to this GameObject with AddTo, so it ends when the object is
        // destroyed; colorDataSource itself is not stored.
        colorDataSource.OnColorSettingsChangeObservable.Subscribe(OnColorSettingsChange).AddTo(this);
        _dataSource.OnCloseMenuObservable.Subscribe(Hide).AddTo(this);
        _dataSource.OnCancelMenuObservable.Subscribe(Cancel).AddTo(this);
        _shotGroupColorData.OnShotGroupColorChangeObservable.Subscribe(SetShotGroupColor).AddTo(this);
        _openClubsAndTagsPanel.OnOpenPanelObservable.Subscribe(OpenClabsAndTagsPanelHandler).AddTo(this);
        _selectedTagsUpdateDataSource.OnUpdateSelectedTagsObservable.Subscribe(SetSelectedTags).AddTo(this);
        _clubsPanelController.BuildClubToggles();
        _closeAdditionalPanelButton.OnClickAsObservable().Subscribe(_ => HideAdditionalTagsPanel()).AddTo(this);
        _moreTagsButton.GetButton.OnClickAsObservable().Subscribe(_ => OpenAdditionalTagsPanel()).AddTo(this);
        // Asks the coordinator for the color action handler; the callback places it beside the
        // clubs panel.
        _injectionCoordinator.Inject<IClubsAndTagsColorActionHandler>(Injection);
    }

    private void Injection(IClubsAndTagsColorActionHandler controller)
    {
        // A null handler is skipped without positioning anything.
        if (controller == null)
        {
            return;
        }

        this.LogInc(LogColors.BLACK);
        var rect = ((RectTransform)_clubsPanelController.transform).rect;
        // Uses the clubs panel rect's right edge (xMax) and its y, in that panel's local space.
        controller.SetPosition(new Vector2(rect.xMax, rect.y));
    }

    public void SetActionHandler(IClubsAndTagsSelectionMenuActionHandler actionHandler)
    {
        _actionHandler = actionHandler;
        // The lambdas read the _actionHandler field at click time, so they always call the handler
        // set most recently.
        _applyButton.OnClickAsObservable().Subscribe(_ => _actionHandler.OnApplyMenu()).AddTo(this);
        _cancelButton.OnClickAsObservable().Subscribe(_ => _actionHandler.OnCancelMenu()).AddTo(this);
        _closeButton.OnClickAsObservable().Subscribe(_ => _actionHandler.OnCloseMenu()).AddTo(this);
        _colorPickerButton.OnClickAsObservable().Subscribe(_ => _actionHandler.OnOpenColorPickerMenu()).AddTo(this);

        // The clubs toggle feeds three subscribers: the handler, the bool-only SetPanelState that
        // sets the item holder's toggle state, and the typed overload. The tags and balls toggles
        // get only the handler and the typed overload.
        _clubsToggle.OnValueChangedAsObservable().Subscribe(_actionHandler.OnClubToggleSwitched).AddTo(this);
        _clubsToggle.OnValueChangedAsObservable().Subscribe(SetPanelState).AddTo(this);
        _clubsToggle.OnValueChangedAsObservable().Subscribe(x => SetPanelState(x, TabsType.Clubs)).AddTo(this);
        _backgroundButton.OnClickAsObservable().Subscribe(_ => _actionHandler.OnCloseMenu()).AddTo(this);
        _tagsToggle.OnValueChangedAsObservable().Subscribe(_actionHandler.OnTagToggleSwitched).AddTo(this);
        _tagsToggle.OnValueChangedAsObservable().Subscribe(x => SetPanelState(x, TabsType.Tags)).AddTo(this);
        _ballsToggle.OnValueChangedAsObservable().Subscribe(_actionHandler.OnBallToggleSwitched).AddTo(this);
        _ballsToggle.OnValueChangedAsObservable().Subscribe(x => SetPanelState(x, TabsType.Balls)).AddTo(this);
    }

    public void HideMenu()
    {
        Hide();
    }

    public void SetClubName(string clubName)
    {
        _selectedClub.text = clubName;
    }

    /// <summary>
    /// Acts only when isOn is true; a false value changes nothing.
    /// </summary>
    public void SetClubsOrTagsPanel(bool isOn, TabsType type)
    {
        if (isOn)
        {
            var shotGroup = _dataSystemFacade.GetActiveShotGroup();

            switch (type)
            {
                case TabsType.Clubs:
                    _currentTabType = TabsType.Clubs;
                    _clubsPanel.SetActive(true);
                    _tagsPanel.SetActive(false);
                    _ballsPanel.SetActive(false);
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
                case TabsType.Tags:
                    _currentTabType = TabsType.Tags;
                    _clubsPanel.SetActive(false);
                    _tagsPanel.SetActive(true);
                    _ballsPanel.SetActive(false);
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
                case TabsType.Balls:
                    _currentTabType = TabsType.Balls;
                    _clubsPanel.SetActive(false);
                    _tagsPanel.SetActive(false);
                    _ballsPanel.SetActive(true);
                    // On the balls tab the cancel label reads "REMOVE" when the active group is
                    // normalized, and "CANCEL" otherwise.
                    if (shotGroup.IsGroupNormalized())
                    {
                        _cancelButtonText.text = LanguageProcessor.GetString("REMOVE");
                    }
                    else
                    {
                        _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    }

                    break;
                default:
                    // An unknown tab falls back to the clubs layout after logging a warning.
                    Zenlanix.Tools.Logger.LogWarning("Unhandled type of the clubs and tags menu");
                    _currentTabType = TabsType.Clubs;
                    _clubsPanel.SetActive(true);
                    _tagsPanel.SetActive(false);
                    _ballsPanel.SetActive(false);
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
            }

            // The shot group header is hidden only on the balls tab.
            _shotGroupHeader.SetActive(type != TabsType.Balls);
            _clubsPanelController.SetSelected();
        }
    }

    public TabsType GetClubsOrTagsPanel()
    {
        return _currentTabType;
    }

    private void OnColorSettingsChange(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        if (colorSettings == null)
        {
            // A null settings object keeps the colors already applied.
            return;
        }

        _colorSettings = colorSettings;
        _clubsMenuItemHolder.SetColors(_colorSettings);
    }

    private void Hide()
    {
        // Tells UiManager first, then fades alpha to 0 over Duration with interaction turned off.
        _uiManager.OnHideComponentView("ClubsAndTagsSelectionPanel");
        _canvasGroup.FadeToAndSetInteractive(0f, Duration, false, ref _tweener);
    }

    private void Cancel()
    {
        // On the balls tab, Cancel only turns the balls toggle off, which fires that toggle's
        // subscribers; on any other tab it hides the whole menu.
        if (GetClubsOrTagsPanel() == TabsType.Balls)
        {
            _ballsToggle.isOn = false;
        }
        else
        {
            Hide();
        }
    }

    private void Show()
    {
        _uiManager.OnShowComponentView("ClubsAndTagsSelectionPanel");
        _canvasGroup.FadeToAndSetInteractive(1f, Duration, true, ref _tweener);
    }

    private void SetShotGroupColor(Color newColor)
    {
        _shotGroupColor.color = newColor;
    }
    
    private void OpenClabsAndTagsPanelHandler(ClubsAndTagsPanelData panelData)
    {
        // A null event is ignored, so the menu stays as it is.
        if (panelData != null)
        {
            var shotGroup = _dataSystemFacade.GetActiveShotGroup();
            switch (panelData.tabsType)
            {
                case TabsType.Clubs:
                    _currentTabType = TabsType.Clubs;
                    // Setting isOn fires the toggle's value-changed subscribers when the value
                    // actually changes. So the action handler and the item holder see the switch
                    // before Show runs.
                    _clubsToggle.isOn = true;
                    _tagsToggle.isOn = false;
                    _ballsToggle.isOn = false;
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
                case TabsType.Tags:
                    _currentTabType = TabsType.Tags;
                    _clubsToggle.isOn = false;
                    _tagsToggle.isOn = true;
                    _ballsToggle.isOn = false;
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
                case TabsType.Balls:
                    _currentTabType = TabsType.Balls;
                    _clubsToggle.isOn = false;
                    _tagsToggle.isOn = false;
                    _ballsToggle.isOn = true;
                    // Unlike SetClubsOrTagsPanel, this branch checks for a missing active group
                    // and then shows "CANCEL".
                    if (shotGroup != null && shotGroup.IsGroupNormalized())
                    {
                        _cancelButtonText.text = LanguageProcessor.GetString("REMOVE");
                    }
                    else
                    {
                        _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    }

                    break;
                default:
                    _currentTabType = TabsType.Clubs;
                    _clubsToggle.isOn = true;
                    _tagsToggle.isOn = false;
                    _ballsToggle.isOn = false;
                    Zenlanix.Tools.Logger.LogError("Undefind tab type");
                    _cancelButtonText.text = LanguageProcessor.GetString("CANCEL");
                    break;
            }

            // The menu is shown even with no active shot group; in that case the header keeps
            // whatever it last showed.
            Show();
            if (shotGroup != null)
            {
                SetShotGroupColor(shotGroup.Color);
                SetClubName(shotGroup.Name);
                SetSelectedTags(shotGroup.Tags);
            }
        }
    }

    private void SetPanelState(bool isSelected)
    {
        // Sets the item holder's toggle state from the bool alone, with no tab type; only the
        // clubs toggle calls it.
        _clubsMenuItemHolder.SetToggleState(isSelected);
    }

    private void SetPanelState(bool isOn, TabsType type)
    {
        if (isOn)
        {
            // Only turning a tab on changes the holder's tab state. Turning it on or off both
            // reapply the colors for the selected tab.
            _clubsMenuItemHolder.SetToggleState(type);
        }

        _clubsMenuItemHolder.SetColorsForSelectedTab(_colorSettings);
    }

    private void SetSelectedTags(List<Tag> selectedTags)
    {
        // A null list leaves the current chips as they are.
        if (selectedTags == null)
        {
            return;
        }

        CreatePanels(selectedTags.Count);
        for (var i = 0; i < selectedTags.Count; i++)
        {
            // A tag with no tag group is not written to its chip, so that chip keeps its previous
            // data.
            if (selectedTags[i].tagGroup != null)
            {
                _selectedTagsPanels[i].SetData(selectedTags[i].tagGroup.tagGroupColor, selectedTags[i].name, selectedTags[i]);
            }
        }

        _selectedTagsContainer.gameObject.SetActive(false);
        _selectedTagsContainer.gameObject.SetActive(true);
        // Starts the overflow pass without awaiting it, so the pass finishes several frames after
        // this method returns.
        FindOverflowIndexAsync(selectedTags);
    }

    private async Task FindOverflowIndexAsync(List<Tag> selectedTags)
    {
        // Waits a frame so chip widths reflect the text just set, and waits again after each chip.
        // The loop stops at the first chip whose running sum passes 300. Example: with 90-wide
        // chips it stops at i = 3, so overflowIndex is 3. If nothing passes, or the first chip
        // alone passes, overflowIndex stays 0 and all chips stay inline.
        await Observable.NextFrame();
        float summ = 0;
        var overflowIndex = 0;
        for (var i = 0; i < selectedTags.Count; i++)
        {
            summ += _selectedTagsPanels[i].GetWidth + PanelsOffset;
            await Observable.NextFrame();
            if (summ > ContainerMaxWidth)
            {
                overflowIndex = i;
                break;
            }
        }

        // Panels from the overflow index on go to the more-tags container; with no overflow, all
        // panels return to the inline row.
        if (overflowIndex > 0)
        {
            for (var i = 0; i < _selectedTagsPanels.Count; i++)
            {
                _selectedTagsPanels[i].SetParent(i >= overflowIndex ? _moreTagsContainer : _selectedTagsContainer);
            }
        }
        else
        {
            for (var i = 0; i < _selectedTagsPanels.Count; i++)
            {
                _selectedTagsPanels[i].SetParent(_selectedTagsContainer);
            }
        }

        // The button shows how many chips moved: 6 tags with overflowIndex 3 gives "+3". It takes
        // the shot group color and carries the first tag.
        if (selectedTags.Count > overflowIndex && overflowIndex != 0)
        {
            _moreTagsButton.Panel.SetActive(true);
            _moreTagsButton.SetData(_shotGroupColor.color, "+" + (selectedTags.Count - overflowIndex), selectedTags.FirstOrDefault());
        }
        else
        {
            _moreTagsButton.Panel.SetActive(false);
        }

        await Observable.NextFrame();
        // Newly created chips start inactive, so they appear only here, one frame after placement;
        // pool chips past the count are hidden.
        SetEnabledPanels(selectedTags.Count);
    }

    private void CreatePanels(int itemsNeeded)
    {
        // Only the shortfall is created: with a pool of 2 and 5 needed, 3 are added. A smaller
        // request creates nothing.
        var needToCreate = itemsNeeded - _selectedTagsPanels.Count;
        if (needToCreate > 0)
        {
            for (var i = 0; i < needToCreate; i++)
            {
                var panel = Instantiate(_selectedTagPrefab, _selectedTagsContainer).GetComponent<SelectedTagItem>();
                panel.Panel.SetActive(false);
                // A click emits the chip's current tag with IsSelected false. The subscription is
                // tied to the chip, so it lives as long as that chip.
                panel.GetButton.OnClickAsObservable().Subscribe(_ =>
                {
                    _onRemoveSelectedTagSubject?.OnNext(
                        new TagSelection()
                        {
                            TagItem = panel.GetTag,
                            IsSelected = false
                        });
                }).AddTo(panel);
                _selectedTagsPanels.Add(panel);
            }
        }
    }

    private void SetEnabledPanels(int count)
    {
        // Chips below count are shown and the rest hidden; when count is at least the pool size,
        // none are hidden.
        for (var i = 0; i < _selectedTagsPanels.Count; i++)
        {
            if (i >= count)
            {
                _selectedTagsPanels[i].Panel.SetActive(false);
            }
            else
            {
                _selectedTagsPanels[i].Panel.SetActive(true);
            }
        }
    }

    private void OpenAdditionalTagsPanel()
    {
        // Opened by the "+N" more-tags button and closed by the close-additional-panel button.
        _moreTagsPanel.SetActive(true);
    }

    private void HideAdditionalTagsPanel()
    {
        _moreTagsPanel.SetActive(false);
    }
}
