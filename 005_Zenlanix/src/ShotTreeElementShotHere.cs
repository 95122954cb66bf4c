/*
 * Extra shot-tree element that shows or hides itself by resizing two rect transforms: shown, the
 * mask is 440 by 440 and the parent 440 by 880; hidden, the mask height drops to 0 and the parent
 * to 440. The IsShown checks make repeated calls change nothing.
 */
using UnityEngine;

/// <summary>
/// Вспомогательный класс для дополнительного элемента дерева сессий "показать Хит".
/// </summary>
public class ShotTreeElementShotHere : AdditionalShotTreeElement   //Class for Shot Here label
{
    [SerializeField]
    private RectTransform mask;
    [SerializeField]
    private RectTransform parentTransform;

    private const float XSizeValue = 440f;
    private const float YSizeValue = 440f;
    protected override void OnShow()
    {
        if (!IsShown)
        {
            // Without both references no resizing happens, but the shown state still changes.
            if(mask != null && parentTransform !=null)
            {
                mask.sizeDelta = new Vector2(XSizeValue, YSizeValue);
                parentTransform.sizeDelta = new Vector2(XSizeValue, 2 * YSizeValue);
            }
            base.OnShow();
        }
    }
    protected override void OnHide()
    {
        if (IsShown)
        {
            if (mask != null && parentTransform != null)
            {
                mask.sizeDelta = new Vector2(XSizeValue, 0);
                parentTransform.sizeDelta = new Vector2(XSizeValue, YSizeValue);
            }
            base.OnHide();
        }
    }
}
