/*
 * Lays out tag chips across a fixed set of horizontal rows. A chip moves to the next row when its
 * right edge passes a marker transform. ClearAllTags detaches every chip in _tagElementButtons.
 * AddElements then reparents the chips in list order and forces layout rebuilds so positions are
 * current before each overflow check. Update drives this from the A key, adding a chip whose text
 * has up to two leading characters removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TagContainerComponent : MonoBehaviour
{
    [SerializeField]
    private TagElementButton _tagElementButton;
    [SerializeField]
    private List<RectTransform> _horizontalLoyauts;
    [SerializeField]
    private Transform _rightCornter;

    private List<TagElementButton> _tagElementButtons;

    private void Awake()
    {
        _tagElementButtons = new List<TagElementButton>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            ClearAllTags();
            var tags = Instantiate(_tagElementButton);
            tags.SetText("ASDASDASD".Remove(0, UnityEngine.Random.Range(0, 3)));
            _tagElementButtons.Add(tags);
            AddElements();

            // Runs the clear-and-place pass a second time, starting from layouts already rebuilt
            // by the first pass.
            ClearAllTags();
            AddElements();
        }
    }

    private void ClearAllTags()
    {
        foreach (var tagElementButton in _tagElementButtons)
        {
            // Chips are detached but not destroyed, so AddElements can place them again.
            tagElementButton.transform.SetParent(null, false);
        }
    }

    /// <summary>
    /// Places chips in list order; index only grows, so a chip never returns to an earlier row. Once
    /// the last row is reached, any further chips stay in that row.
    /// </summary>
    private void AddElements()
    {
        int index = 0;
        foreach (var tagElementButton in _tagElementButtons)
        {

            // An empty _horizontalLoyauts list throws here as soon as there is any chip.
            var containerParrent = _horizontalLoyauts[index].transform;

            tagElementButton.transform.SetParent(containerParrent, false);
            tagElementButton.GetComponent<RectTransform>().ForceUpdateRectTransforms();
            // Rebuilds the whole container immediately, so the chip's RightSide position reflects
            // its row before the check below.
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
            tagElementButton.GetComponent<RectTransform>().ForceUpdateRectTransforms();


            // Only moves the chip down while another row exists. With three rows, a chip that
            // overflows the third row stays there.
            if (index + 1 < _horizontalLoyauts.Count && tagElementButton.RightSide.position.x > _rightCornter.position.x)
            {
                // The chip leaves and the layout is rebuilt first, so the old row shrinks before
                // the chip joins the next row.
                tagElementButton.transform.SetParent(null, false);
                LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
                index++;
                tagElementButton.transform.SetParent(_horizontalLoyauts[index], false);
                tagElementButton.GetComponent<RectTransform>().ForceUpdateRectTransforms();
                LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());

            }
        }
    }
}
