  /*
   * Runs one collapsible tag-group tab that reuses a pool of TagItemPanel rows made from a prefab
   * and animates them with DOTween. UpdateTags first grows the pool to the tag count. SetData then
   * activates only that many rows, binds each to a tag with its selected state, and resizes the
   * container. The expand toggle drives the arrow rotation, the container height and the
   * background fade. Opening the clubs-and-tags panel collapses the tab. New rows receive the
   * aggregator and color settings held when they are created, so SetDataAggregator must come
   * before UpdateTags. TagPanelBuildElement carries a group, its tags, the selected tags and an
   * animation flag into UpdateTags.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DG.Tweening;
  using Zenlanix.Components.ClubsAndTagsSelectionMenu;
  using Zenlanix.Extensions;
  using Zenlanix.Global.Settings;
  using Sirenix.OdinInspector;
  using UniRx;
  using UnityEngine;
  using UnityEngine.UI;
  using Zenlanix.Tags;
  using TMPro;

public class TabItemController : MonoBehaviour
{
    [SerializeField] private Toggle _expendToggle;
    [SerializeField] private RectTransform _expendArrow;
    [SerializeField] private RectTransform _tagsContainer;
    [SerializeField] private GameObject _tagsPanel;
    [SerializeField] private GameObject _tagsPrefab;
    [SerializeField] private TMP_Text _groupName;
    [SerializeField] private Image _groupColorStripe;
    [SerializeField] private Image _groupBackground;
    [SerializeField] private Image _tagsBackground;

    /// <summary>
    /// The pool only grows: surplus rows are deactivated, never destroyed.
    /// </summary>
    private List<TagItemPanel> _tagItems = new ();
    private TagGroup _tagGroup;

    private BehaviorSubject<TagSelection> _onSelectTag;
    private BehaviorSubject<TagSelection> _onSetFavoriteTag;
    private IObservable<ClubsAndTagsPanelData> _onOpenPanelObservable;
    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;
    private ClubsAndTagsSelectionMenuDataAggregator _dataAggregator;

    private const float DurationSeconds = 0.3f;
    /// <summary>
    /// This is the height of one row, so 3 active rows give an expanded height of 3 × 48 = 144.
    /// </summary>
    private const float PanelSizeStep = 48f;
    private const float ArrowRotationAngleDegrees = 90f;

    [HeaderAttribute("Colors")][SerializeField] private TagsTabItemHolder _tagsTabItemHolder;

    public bool IsExpended => _expendToggle.isOn;
    public TagGroup GetTagGroup => _tagGroup;

    private void Awake()
    {
        this.CheckForSerializeFieldNulls();

        // Opening rotates the arrow to 0°, grows the container to active rows × PanelSizeStep and
        // fades the background to the stripe color. Closing rotates to 90°, shrinks the height to
        // 0 and fades the background to the stripe color with alpha 0. Each animation takes 0.3 s.
        _expendToggle.OnValueChangedAsObservable().Subscribe(isOn =>
        {
            _expendArrow.DORotate(new Vector3(0f, 0f, isOn ? 0f : ArrowRotationAngleDegrees), DurationSeconds);

            // activeInHierarchy is false for every row while this tab's own object is inactive,
            // which then gives a height of 0.
            var activeItemsCount = _tagItems.Where(x => x.CheckIsActive()).Count();

            _tagsContainer.DOSizeDelta(new Vector2(_tagsContainer.sizeDelta.x, isOn ? activeItemsCount * PanelSizeStep : 0), DurationSeconds);

            var noAlpha = _groupColorStripe.color;
            noAlpha.a = 0f;
            _groupBackground.DOColor(isOn ? _groupColorStripe.color : noAlpha, DurationSeconds);

            _tagsTabItemHolder.SetToggleState(isOn);
            _tagsTabItemHolder.SetColorsForSelectedTab(_colorSettings);
        }).AddTo(this);
    }

    public void SetDataAggregator(ClubsAndTagsSelectionMenuDataAggregator dataAggregator)
    {
        _dataAggregator = dataAggregator;
    }

    public void SetBehavior(BehaviorSubject<TagSelection> onSelectTag, BehaviorSubject<TagSelection> onSetFavoriteTag, IObservable<ClubsAndTagsPanelData> onOpenPanelObservable)
    {
        _onSelectTag = onSelectTag;
        _onSetFavoriteTag = onSetFavoriteTag;
        _onOpenPanelObservable = onOpenPanelObservable;
        _onOpenPanelObservable.Subscribe(OpenClabsAndTagsPanelHandler).AddTo(this);
    }

    private void OpenClabsAndTagsPanelHandler(ClubsAndTagsPanelData data)
    {
        // Switching the toggle off starts the collapse animations if the tab was open, and the
        // background is then made transparent at once.
        SetExpandToggleState(false);
        SetPanelToDefaultState(false);
    }

    public void UpdateTags(TagPanelBuildElement tagPanelBuildElement, ToggleGroup toggleGroup)
    {
        _tagGroup = tagPanelBuildElement.Group;
        // A null tag list counts as 0, so no rows are created and SetData deactivates them all.
        var count = tagPanelBuildElement.Tags == null ? 0 : tagPanelBuildElement.Tags.Count;
        CheckPanelsCount(count);
        SetData(tagPanelBuildElement.Group, tagPanelBuildElement.Tags, toggleGroup, tagPanelBuildElement.SelectedTags, tagPanelBuildElement.IsAnimated);
    }

     public void SetActive(bool isActive)
    {
      this.gameObject.SetActive(isActive);
    }

    public void SetColor(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        _colorSettings = colorSettings;
        _tagsTabItemHolder.SetColors(colorSettings);

        _tagItems?.ForEach(x =>
        {
            x.SetColor(_colorSettings);
        });
    }

    private void SetData(TagGroup tagGroup, List<Tag> tags, ToggleGroup toggleGroup, List<Tag> selectedTags, bool isAnimated = true)
    {
        _groupName.text = tagGroup.GetName();

        SetColor(tagGroup.tagGroupColor);

        // Joining the shared ToggleGroup keeps at most one tab in the group expanded.
        _expendToggle.group = toggleGroup;

        var count = tags == null ? 0 : tags.Count;
        SetEnabledPanels(count);

        // With no tags, the size and background are still updated before the method returns.
        if (count == 0)
        {
            UpdatePanelSize();
            SetPanelToDefaultState(isAnimated);
            
            return;
        }

        var selectedTag = false;

        for (var i = 0; i < tags.Count; i++)
        {
            var tag = tags[i];
            // A tag counts as selected when a selected tag has the same name and the same group
            // name, so object identity is not required.
            selectedTag = selectedTags is not null && selectedTags.Any(x => x.name == tag.name && x.tagGroup.tagGroupName == tag.tagGroup.tagGroupName);
            _tagItems[i].SetData(tag, _onSelectTag, _onSetFavoriteTag, selectedTag);
        }

        UpdatePanelSize();
        SetPanelToDefaultState(isAnimated);
    }

    private void UpdatePanelSize()
    {
        // Only an open tab is resized, because a closed one stays at height 0. DOKill stops any
        // running size tween first so that two tweens do not compete.
        if (_expendToggle.isOn)
        {
            var activeItemsCount = _tagItems.Where(x => x.CheckIsActive()).Count();
            _tagsContainer.DOKill();
            _tagsContainer.DOSizeDelta(new Vector2(_tagsContainer.sizeDelta.x, activeItemsCount * PanelSizeStep), DurationSeconds);
        }
    }
        
    private void SetExpandToggleState(bool value) => _expendToggle.isOn = value;

    private void SetPanelToDefaultState(bool isAnimated = true)
    {
        // An open tab keeps its colored background. Only a closed tab drops to the stripe color
        // with alpha 0.
        if (_expendToggle.isOn == false)
        {
            var noAlpha = _groupColorStripe.color;
            noAlpha.a = 0f;

            if (isAnimated)
            {
                _groupBackground.DOColor(noAlpha, DurationSeconds);
            }
            else
            {
                _groupBackground.color = noAlpha;
            }
        }
    }

    private void SetEnabledPanels(int count)
    {
        // deactivated not used
        for (var i = 0; i < _tagItems.Count; i++)
        {
            // With 5 pooled rows and count 3, rows 0–2 end active and rows 3–4 inactive. SetActive
            // is called only on a real change, because each call marks shot-group data dirty.
            if (i >= count)
            {
                if (_tagItems[i].CheckIsActive())
                {
                    _tagItems[i].SetActive(false);
                }

                continue;
            }

            if (!_tagItems[i].CheckIsActive())
            {
                _tagItems[i].SetActive(true);
            }
        }
    }

    private void CheckPanelsCount(int itemsNeeded)
    {
        var countToCreate = itemsNeeded - _tagItems.Count;

        // With 4 rows in the pool and 2 needed, countToCreate is -2 and nothing is created.
        if (countToCreate <= 0) { return; }

        CreatePanels(countToCreate);
    }

    private void SetColor(Color groupColor)
    {
        // The stripe and the group background get the full group color, while the tags background
        // gets the same color at alpha 0.25.
        _groupColorStripe.color = groupColor;
        _groupBackground.color = groupColor;

        _tagsBackground.color = groupColor;
        var backgroundColor = _tagsBackground.color;
        backgroundColor.a = 0.25f;
        _tagsBackground.color = backgroundColor;
    }

    private void CreatePanels(int count)
    {
        for (var i = 0; i < count; i++)
        {
            var tagPanel = Instantiate(_tagsPrefab, _tagsContainer);

            // An instance without TagItemPanel stays in the container but is not pooled.
            if (!tagPanel.TryGetComponent(out TagItemPanel tagPanelController))
            {               
                continue;
            }

            // Rows created earlier keep their original aggregator. Colors are different, because
            // SetColor reapplies them to every pooled row.
            tagPanelController.SetDataAggregator(_dataAggregator);
            _tagItems.Add(tagPanelController);
            tagPanelController.SetColor(_colorSettings);
        }
    }
}
/// <summary>
/// Input for UpdateTags: SetTags can replace the tag list, while the group, selected tags and
/// animation flag stay fixed.
/// </summary>
public class TagPanelBuildElement
  {
    public TagGroup Group { get; }
    public List<Tag> Tags { get; private set; }
    public List<Tag> SelectedTags { get; }
    public bool IsAnimated { get; }

    public TagPanelBuildElement(TagGroup tagGroup, List<Tag> tags, List<Tag> selectedTags, bool isAnimated)
    {
      Group = tagGroup;
      Tags = tags;
      SelectedTags = selectedTags;
      IsAnimated = isAnimated;
    }

    public void SetTags(List<Tag> tags)
    {
      Tags = tags;
    }
  }
