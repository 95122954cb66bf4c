/*
 * Reads and sets the height of this object's RectTransform, returning 0 or doing nothing when
 * there is none. The height is written through sizeDelta.y, which equals the rect height only when
 * the vertical anchors meet.
 */
using UnityEngine;

public class TableViewLoadedSessionsReference : MonoBehaviour
{
    public float CurrentHeight()
    {
        var rect = GetComponent<RectTransform>();
        if (rect == null)
        {
            return 0;
        }

        return rect.rect.height;
    }

    public void SetHeight(float currentHeight)
    {
        var rect = GetComponent<RectTransform>();
        if (rect == null)
        {
            return;
        }

        var sizeDelta = rect.sizeDelta;
        sizeDelta.y = currentHeight;
        rect.sizeDelta = sizeDelta;
    }
}
