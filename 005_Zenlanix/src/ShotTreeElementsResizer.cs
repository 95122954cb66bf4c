using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// This class will make sure that the layout in the Nodes will always have the correct padding based on scrollbar state, when it is being used
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public class ShotTreeElementsResizer : MonoBehaviour
{
    private const int ActivaPadding = 15, UnactivaPadding = 0;
    [SerializeField]private VerticalLayoutGroup verticalLayoutGroup;
    [SerializeField] private ScrollRect scrollRect;
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so session events also arrive while the
        // object is disabled.
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded += HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded += HandleSessionUnloaded;
    }


    private void HandleSessionUnloaded(PerformanceSession session)
    {
        // The size argument is ignored. Every caller just triggers a re-check of the padding.
        OnElementsCountChanged(Vector3.zero);
    }


    private void HandleSessionLoaded(PerformanceSession session)
    {
        OnElementsCountChanged(Vector3.zero);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionLoaded -= HandleSessionLoaded;
        ServiceLocator.Instance.SessionCoordinatorLoadingController.OnSessionUnloaded -= HandleSessionUnloaded;
    }
    void OnEnable()
    {
        OnElementsCountChanged(Vector3.zero);
    }
    /// <summary>
    ///  This method gets called only when the number of items inside a repeater component changes.
    ///  There is no need to fire this repeatedly.
    /// </summary>
    /// <param name="size"></param>
    public void OnElementsCountChanged(Vector2 size)
    {
        // Each call starts its own coroutine, so several calls in one frame each apply the
        // padding. StartCoroutine needs the object to be active.
        StartCoroutine(UpdatePositinOfLayout());
    }
    /// <summary>
    /// We need to wait a frame in order for the scrollbar size and position to initialize.
    /// The Padding for layout will be set based on size of this ScrollBar...
    /// </summary>
    /// <returns></returns>
    private IEnumerator UpdatePositinOfLayout()
    {
        // Waiting until the end of the frame lets the ScrollRect update the scrollbar's visibility
        // for the new content first.
        yield return new WaitForEndOfFrame();
        if (scrollRect.verticalScrollbar.gameObject.activeInHierarchy)
        {
            // 15 px of right padding keeps the rows clear of the visible scrollbar. The padding is
            // 0 when the scrollbar is hidden.
            verticalLayoutGroup.padding.right = ActivaPadding;
        }
        else
        {
            verticalLayoutGroup.padding.right = UnactivaPadding;
        }
    }
}
