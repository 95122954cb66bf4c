/*
 * Animates a TMP dropdown's open list by tweening its vertical scale, and flips a caret arrow by
 * tweening its Y scale between 1 and -1.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Helper component that controls the canvas of a dropdown to make it look like it's animating
/// </summary>
public class DropdownAnimationComponent : MonoBehaviour
{
    private const float AnimationDuration = 0.5f;
    private const float ScaleDuration = 0.25f;
    private const float TimerInterval = 400f;

    [SerializeField] private TMPro.TMP_Dropdown dropdown;
    [SerializeField] private RectTransform caretRect;

    private RectTransform dropdownRect;

    public void HandleOnDropdownSelect(bool expand)
    {
        // Takes the dropdown's last child as the list and fetches it again on every call.
        Transform canvasTransform = dropdown.transform.GetChild(dropdown.transform.childCount - 1);
        dropdownRect = canvasTransform.GetComponent<RectTransform>();
        if (expand)
        {
            Expand();
            return;
        }

        Collapse();
    }

    private void Collapse()
    {
        // Kills any running tween so a collapse started during an expand doesn't fight it.
        dropdownRect.DOKill();
        dropdownRect.DOScaleY(0, AnimationDuration);
        RotateCaret(-1f);
    }

    private void Expand()
    {
        dropdownRect.DOKill();
        dropdownRect.DOScaleY(1, AnimationDuration);
        RotateCaret(1f);
    }

    private void RotateCaret(float y)
    {
        caretRect.DOKill();
        // A Y scale of -1 mirrors the caret vertically.
        caretRect.DOScaleY(y, ScaleDuration);
    }
}
