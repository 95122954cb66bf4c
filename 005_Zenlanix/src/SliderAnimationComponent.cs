/*
 * Slides a highlight rect under whichever button is clicked. Awake wires each button to
 * AnimateSlider, which tweens the rect to the button's local X and to the button's size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SliderAnimationComponent : MonoBehaviour
{
    [SerializeField] private RectTransform rect;
    [SerializeField] private Button[] buttons;

    private const float MoveTime = 0.5f;
    private const float ChangeSizeTime = 0.1f;

    private void Awake()
    {
        foreach (Button button in buttons)
        {
            // Each lambda captures its own button, since a foreach variable is new for every
            // iteration.
            button.onClick.AddListener(() => AnimateSlider(button));
        }
    }

    public void AnimateSlider(Button button)
    {
        rect.DOLocalMoveX(button.transform.localPosition.x, MoveTime);
        // The size tween (0.1 s) ends before the move (0.5 s), so the size settles first.
        rect.DOSizeDelta(button.GetComponent<RectTransform>().sizeDelta, ChangeSizeTime);
    }
}
