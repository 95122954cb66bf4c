/*
 * Reports clicks on a tag manual item to the TagManualController found in its parents. It also
 * lets that controller show or hide the item's tooltip image and label. GetTagManualController
 * must run before the first click, or the click handler has no controller to call.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Extensions;
using UnityEngine.EventSystems;

public class TagManualInformer : EventTrigger
{
    private TagManualController _tagManualController = null;

    [SerializeField]
    private Image _tooltipBox = null;
    [SerializeField]
    private TMP_Text _labelDescription = null;

    public void GetTagManualController()
    {
        _tagManualController = GetComponentInParent<TagManualController>();
        _tagManualController.CompareManualInformers(new TagManualInformer());
    }

    public override void OnPointerClick(PointerEventData data)
    {
        _tagManualController.CompareManualInformers(this);
    }

    /// <summary>
    /// Enables both the tooltip image and the label when value is true, and disables both when it
    /// is false.
    /// </summary>
    public void DeactiveManualToolTipBox(bool value)
    {
        _tooltipBox.enabled = value;
        _labelDescription.enabled = value;
    }

    private void OnValidate()
    {
        this.HandleNullChecks(_tooltipBox, _labelDescription);
    }
}
