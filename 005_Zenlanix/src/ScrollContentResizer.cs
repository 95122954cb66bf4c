using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Updates the elements inside the scroll rects if the scroll bar is visible or not
/// </summary>
public class ScrollContentResizer : MonoBehaviour
{
    /// <summary>
    /// The scroll bar
    /// </summary>
    [SerializeField] private Scrollbar scrollbar;

    /// <summary>
    /// The width to use if the scroll bar is not showing
    /// </summary>
    [SerializeField] private float preferredWidth;

    /// <summary>
    /// The width to use if the scroll bar is showing
    /// </summary>
    [SerializeField] private float minimumWidth;

    /// <summary>
    /// How long to wait before checking if we need to update
    /// </summary>
    private const float ResizeDelay = 0.15f;

    private void OnEnable()
    {
        ResizeElementWidths();
    }

    /// <summary>
    /// Can be called from outside after rows change; nothing happens while this object is inactive.
    /// </summary>
    public void ResizeElementWidths()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(DelayedResize());
        }
    }

    /// <summary>
    /// Resizes the elements
    /// </summary>
    private IEnumerator DelayedResize()
    {
        // Waits so layout and scrollbar visibility have settled before they are read.
        yield return new WaitForSeconds(ResizeDelay);

        // Every LayoutElement under this object is resized, not only direct rows.
        var rows = 
            GetComponentsInChildren<LayoutElement>();
        
        foreach (var layoutElement in rows)
        {
            // A visible scrollbar takes space, so rows use the narrower width.
            if(scrollbar.isActiveAndEnabled )
            {
                layoutElement.preferredWidth = minimumWidth;
            }
            else
            {
                layoutElement.preferredWidth = preferredWidth; 
            }
        }
    }
}
