/*
 * Moves this RectTransform's anchored Y between two inspector values to show or collapse a footer,
 * keeping X unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TransformFooterStateComponent : MonoBehaviour
{
    [SerializeField] 
    private float footerExpandedPositionY; 
    [SerializeField] 
    private float footerCollapsedPositionY;

    private RectTransform rectTransform;
    
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetFooterVisibility(bool isVisible)
    {
        // The transform is fetched again here when SetFooterVisibility is called before Awake.
        // RequireComponent makes sure one exists.
        if (rectTransform == null)
        {
            TryGetComponent(out rectTransform);
        }
        
        float newYPosition = isVisible ? footerExpandedPositionY : footerCollapsedPositionY;

        Vector2 footerPosition = rectTransform.anchoredPosition;
        footerPosition.y = newYPosition;

        rectTransform.anchoredPosition = footerPosition;
    }
}
