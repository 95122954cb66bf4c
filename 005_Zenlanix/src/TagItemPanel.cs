/*
 * Shows one tag row with a selection toggle and a favorite toggle, and forwards user changes as
 * TagSelection messages to the subjects given in SetData. SetData sets both toggles without
 * notification, so rebinding a pooled row publishes nothing. SetActive shows or hides the row and
 * marks shot-group data dirty through the aggregator from SetDataAggregator. TagSelection pairs a
 * tag with its on/off state.
 */
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.Extensions;
using Zenlanix.Global.Settings;
using Zenlanix.Tags;
using Sirenix.OdinInspector;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class TagItemPanel : MonoBehaviour
{
    [SerializeField] private TMP_Text _tagName;
    [SerializeField] private Toggle _selectionToggle;
    [SerializeField] private Toggle _favoriteToggle;

    private Tag _tag;
    private BehaviorSubject<TagSelection> _onSelectTag;
    private BehaviorSubject<TagSelection> _onSetFavoriteTag;
    private ClubsAndTagsSelectionMenuColorSettings _colorSettings;
    private ClubsAndTagsSelectionMenuDataAggregator _dataAggregator;

    [HeaderAttribute("Colors")]
    [SerializeField] private TagsItemHolder _tagsItemHolder;

    private void Start()
    {
        // Both streams live as long as this object. Before SetData runs, the subjects are null and
        // changes are dropped by the null-conditional calls.
        _selectionToggle.OnValueChangedAsObservable().Subscribe(SetSelected).AddTo(this);
        _favoriteToggle.OnValueChangedAsObservable().Subscribe(SetFavorite).AddTo(this);
    }

    private void SetFavorite(bool isOn)
    {
        _onSetFavoriteTag?.OnNext(new TagSelection { IsSelected = isOn, TagItem = _tag });
    }

    private void SetSelected(bool isOn)
    {
        _onSelectTag?.OnNext(new TagSelection { IsSelected = isOn, TagItem = _tag });
    }

    public void SetData(Tag tag, BehaviorSubject<TagSelection> onSelectTag, BehaviorSubject<TagSelection> onSetFavoriteTag, bool isSelected)
    {
        _tag = tag;
        _onSelectTag = onSelectTag;
        _onSetFavoriteTag = onSetFavoriteTag;
        _tagName.text = tag.name;

        _selectionToggle.SetIsOnWithoutNotify(isSelected);
        _favoriteToggle.SetIsOnWithoutNotify(tag.Favorite);
    }

    public void SetDataAggregator(ClubsAndTagsSelectionMenuDataAggregator dataAggregator)
    {
        _dataAggregator = dataAggregator;
    }

    public void SetActive(bool isActive)
    {
        // Observable.Create runs this body when Subscribe is called, marking the data dirty before
        // the row's active state changes.
        Observable.Create<Unit>(observer =>
        {
            _dataAggregator.MarkShotGroupDataAsDirty(true);
            gameObject.SetActive(isActive);
            observer.OnCompleted();

            return Disposable.Empty;            
        }).ObserveOnMainThread().Subscribe();
    }

    /// <summary>
    /// activeInHierarchy reports false for a row under an inactive parent, even if the row's own
    /// flag is on.
    /// </summary>
    public bool CheckIsActive() => gameObject.activeInHierarchy;

    public void SetColor(ClubsAndTagsSelectionMenuColorSettings colorSettings)
    {
        _colorSettings = colorSettings;
        _tagsItemHolder.SetColors(colorSettings);
    }
}

public class TagSelection
{
    public Tag TagItem {get;set;}
    public bool IsSelected {get;set;}
}
