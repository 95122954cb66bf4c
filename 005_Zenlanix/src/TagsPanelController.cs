/*
 * Builds a tag panel from reusable tab items, one per tag group in the current tag library, and
 * republishes user input as observables. Setup must run first. It subscribes to tag-tree updates
 * and color settings, and it stores the open-panel handler that new tabs need. Each filtered
 * update sorts tags by group name and creates tabs only when more are needed. It then hides spare
 * tabs and refreshes the used ones. Toggle, search and create-button input goes out through
 * subjects. Tabs are given the select and favorite subjects, so their events surface through the
 * same public observables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Extensions;
using Zenlanix.Global.Settings;
using Zenlanix.Tags;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Unit = UniRx.Unit;

public class TagsPanelController : MonoBehaviour
{
    [SerializeField] private GameObject _tabPrefab;
    [SerializeField] private Transform _container;
    [SerializeField] private ToggleGroup _toggleGroup;
    [SerializeField] private TMP_InputField _searchCreateInputField;
    [SerializeField] private Button _createTagButton;        
    [SerializeField] private Toggle _starredToggle;
    [SerializeField] private Toggle _alphabeticToggle;
    [SerializeField] private Toggle _mostUsedToggle;
    [Header("Colors")]
    [SerializeField] private TagsMenuItemHolder _tagsMenuItemHolder;
    
    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;
    
    /// <summary>
    /// Tabs are kept between updates. The list only grows; spare tabs are hidden, never destroyed.
    /// </summary>
    private List<TabItemController> _tabs = new();
    
    /// <summary>
    /// BehaviorSubjects replay their latest value, so a late subscriber at once receives the
    /// current toggle state or search text. The ones created with null replay null until the first
    /// real event.
    /// </summary>
    private readonly BehaviorSubject<bool> _onIsStarredSubject = new(false);
    private readonly BehaviorSubject<bool> _onAlphabeticSubject = new(false);
    private readonly BehaviorSubject<bool> _onMostUsedSubject = new(false);
    private readonly BehaviorSubject<string> _onInputSearchSubject = new(string.Empty);
    private readonly BehaviorSubject<TabItemController> _onCreateTagGroupSubject = new(null);
    private readonly BehaviorSubject<TagSelection> _onSelectTagSubject = new(null);
    private readonly BehaviorSubject<TagSelection> _onSetFavoriteSubject = new(null);
    /// <summary>
    /// A plain Subject, so create clicks are not replayed to later subscribers.
    /// </summary>
    private readonly Subject<Unit> _onCreateTagSubject = new();
    
    private ITagsListUpdateActionHandler _tagsListUpdateDataSource;
    private IOpenClubsAndTagsPanelActionHandler _openClubsAndTagsPanel;

    public IObservable<bool> OnStarredValueChangeObservable
        => _onIsStarredSubject.AsObservable();
    
    public IObservable<bool> OnAlphabeticValueChangeObservable
        => _onAlphabeticSubject.AsObservable();

    public IObservable<bool> OnMostUsedValueChangeObservable
        => _onMostUsedSubject.AsObservable();

    public IObservable<string> OnInputSearchValueChangeObservable
        => _onInputSearchSubject.AsObservable();

    public IObservable<TabItemController> OnCreateTagGroupChangeObservable
        => _onCreateTagGroupSubject.AsObservable();

    public IObservable<TagSelection> OnSelectTagObservable
        => _onSelectTagSubject.AsObservable();

    public IObservable<TagSelection> OnSetFavoriteTagObservable
        => _onSetFavoriteSubject.AsObservable();
    
    public IObservable<Unit> OnCreateTagObservable
        => _onCreateTagSubject.AsObservable();

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Start() 
    {
        _starredToggle.OnValueChangedAsObservable().Subscribe(OnStarredToggleChanged).AddTo(this);
        _alphabeticToggle.OnValueChangedAsObservable().Subscribe(OnAlphabeticToggleChanged).AddTo(this);
        _mostUsedToggle.OnValueChangedAsObservable().Subscribe(OnMostUsedToggleChanged).AddTo(this);    
        // The text is polled every frame rather than hooked to an input event. Changes made in
        // code, including the clear after a create click, are therefore published too.
        _searchCreateInputField.ObserveEveryValueChanged(x => x.text).Subscribe(OnSearchValueChanged).AddTo(this);
        _createTagButton.OnClickAsObservable().Subscribe(OnCreateButtonClicked).AddTo(this);
    }

    private void OnSearchValueChanged(string searchString)
    {
        _onInputSearchSubject.OnNext(searchString);
    }

    private void OnCreateButtonClicked()
    {
        // The search subject still holds the typed text when the create event fires. The clear
        // reaches it on a later poll.
        _onCreateTagSubject.OnNext(Unit.Default);
        _searchCreateInputField.text = string.Empty;
    }

    private void OnMostUsedToggleChanged(bool isMostUsed)
    {
        _onMostUsedSubject.OnNext(isMostUsed);
    }
    
    private void OnAlphabeticToggleChanged(bool isAlphabetic)
    {
        _onAlphabeticSubject.OnNext(isAlphabetic);
    }
    
    private void OnStarredToggleChanged(bool isStarred)
    {
        _onIsStarredSubject.OnNext(isStarred);
    }

    public void Setup(ITagsPanelControllerActionHandler colorDataSource, ITagsListUpdateActionHandler tagsListUpdateDataSource,
        IOpenClubsAndTagsPanelActionHandler openClubsAndTagsPanel)
    {
        _tagsListUpdateDataSource = tagsListUpdateDataSource;
        // Updates are moved onto the main thread before they rebuild Unity objects.
        _tagsListUpdateDataSource.OnUpdateTagsTreeChangedObservable.ObserveOnMainThread().Subscribe(UpdateListWithTags).AddTo(this);
        _openClubsAndTagsPanel = openClubsAndTagsPanel;
        colorDataSource.OnColorSettingsChangeObservable.Subscribe(SetColors).AddTo(this);
    }

    private void CreatePanels(int count)
    {
        for (var i = 0; i < count; i++) {
            // Passing false keeps the prefab's local layout under the container.
            var tabObject = Instantiate(_tabPrefab, _container, false);
            // Instances without a TabItemController are not added to the tab list.
            if (tabObject.TryGetComponent(out TabItemController tabItemController)) {
                // Listeners hear about the new tab before its behavior and colors are applied.
                _onCreateTagGroupSubject.OnNext(tabItemController);
                tabItemController.SetBehavior(_onSelectTagSubject, _onSetFavoriteSubject, _openClubsAndTagsPanel.OnOpenPanelObservable);
                // _colorSettings stays null until the first non-null color update, so tabs created
                // before that receive null.
                tabItemController.SetColor(_colorSettings);
                _tabs.Add(tabItemController);
            }
        }
    }

    private void BuildTags(List<TagPanelBuildElement> tagConstructionElement)
    {
        // For example, with 3 tabs and 5 groups, 2 tabs are created. With 5 tabs and 3 groups none
        // are created, and the last 2 tabs are hidden below.
        CheckPanelsCount(tagConstructionElement.Count);
        
        // Spare tabs beyond the list are hidden; each used tab is shown only if its group has tags.
        var count = tagConstructionElement.Count;
        SetEnabledPanels(count);
        
        for (var i = 0; i < tagConstructionElement.Count; i++)
        {
            _tabs[i].SetActive(tagConstructionElement[i].Tags != null && tagConstructionElement[i].Tags.Count > 0);
            // Every used tab is updated even when hidden, and all tabs share one toggle group.
            _tabs[i].UpdateTags(tagConstructionElement[i], _toggleGroup);
        }
    }

    private void CheckPanelsCount(int itemsNeeded)
    {
        // Zero or negative means enough tabs already exist.
        var panelsNeeded = itemsNeeded - _tabs.Count;
        if (panelsNeeded > 0) 
            CreatePanels(panelsNeeded);
    }

    private void SetEnabledPanels(int count)
    {
        for (var i = 0; i < _tabs.Count; i++)
            _tabs[i].SetActive(i < count);
    }

    private void UpdateListWithTags(FiltrationModel filtrationModel)
    {
        // A null update or a null filtered list is ignored, leaving the current tabs as they are.
        if (filtrationModel == null || filtrationModel.filteredTags == null)
        {
            return;
        }
        
        // Groups come from the library, not from the update, so every group gets a build element
        // even when none of its tags passed the filter.
        var tagLibrary = TagManager.CurrentLibrary;

        var tags = new List<TagPanelBuildElement>();

        for (var i = 0; i < tagLibrary.tagGroups.Count; i++)
        {
            tags.Add(new TagPanelBuildElement(
                tagLibrary.tagGroups[i], 
                filtrationModel.filteredTags.Where(x => x.tagGroup.tagGroupName == tagLibrary.tagGroups[i].GetName())
                    .ToList(), 
                filtrationModel.selectedTags, 
                filtrationModel.isAnimated));
        }
        
        BuildTags(tags);
    }
    
    private void SetColors(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        // A null value keeps the previous colors.
        if (colorSettings == null)
        {
            return;
        }
        _colorSettings = colorSettings;
        _tagsMenuItemHolder.SetColors(_colorSettings);
        _tabs.ForEach( tabItemController => tabItemController.SetColor(colorSettings));
    }
}
