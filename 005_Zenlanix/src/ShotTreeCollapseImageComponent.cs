/*
 * Switches the shot tree splitter's handle graphics between collapsed and expanded looks by
 * following the shot tree expansion event, applying the event's current state on enable.
 */
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.Saving;
using UnityEngine;
using UnityEngine.UI;

public class ShotTreeCollapseImageComponent: MonoBehaviour
{
    [SerializeField] private GameObject objectCollapsedHandle;
    [SerializeField] private Image imageFullHandle;

    public Image GetImage => imageFullHandle2;
    [SerializeField] private Image imageFullHandle2;

    /// <summary>
    /// The current expansion state is applied on enable, so the handles match the shot tree.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += RespondToExpansion;
        RespondToExpansion(EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().Expanded, false);
    }

    private void OnDisable()
    {
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= RespondToExpansion;
    }

    /// <summary>
    /// Expanded hides the collapsed handle and shows the second full handle, and collapsed does the
    /// reverse. The first full handle is made transparent in both cases, and any
    /// LayoutDragComponent on this object gets the matching raw image scale.
    /// </summary>
    private void RespondToExpansion(bool isExpanding, bool inMotion)
    {
        GetComponent<LayoutDragComponent>()?.SetRawImageScale(isExpanding);

        if (isExpanding)
        {
            objectCollapsedHandle.SetActive(false);

            Color alpha = imageFullHandle.color;
            alpha.a = 0;
            imageFullHandle.color = alpha;

            imageFullHandle2.gameObject.SetActive(true);

            return;
        }

        objectCollapsedHandle.SetActive(true);
        Color alphaCol = imageFullHandle.color;
        alphaCol.a = 0;
        imageFullHandle.color = alphaCol;
            
        imageFullHandle2.gameObject.SetActive(false);
    }
}
