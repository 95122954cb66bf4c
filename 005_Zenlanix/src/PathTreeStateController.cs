using System;
using UnityEngine;

/// <summary>
/// Turns the main and secondary tree panels and the optional divider on or off for each screen
/// layout.
/// </summary>
public class PathTreeStateController : MonoBehaviour
{
    [SerializeField] private GameObject parentMainPathTree;

    [SerializeField] private GameObject parentSecondaryPathTree;

    [SerializeField] private GameObject divider;

    [SerializeField] private NodeController mainPathTreeController;

    [SerializeField] private NodeController secondaryPathTreeController;

    private void Awake()
    {
        if (parentMainPathTree == null)
        {
            throw new NullReferenceException("parentMainPathTree was NULL on AWAKE");
        }

        if (parentSecondaryPathTree == null)
        {
            throw new NullReferenceException("parentSecondaryPathTree was NULL on AWAKE");
        }
    }

    public void SetPathTreeState(bool enableMain, bool enableSecond)
    {
        parentMainPathTree.SetActive(enableMain);
        parentSecondaryPathTree.SetActive(enableSecond);


        // Both off is not kept; the secondary panel is shown in its place.
        if (enableMain == false && enableSecond == false)
        {
            // Revert to original
            parentSecondaryPathTree.SetActive(true);
        }

        // hack to get a screen to not look awful when the path tree doesnt draw a child
        if (enableSecond && ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count == 0)
        {
            parentSecondaryPathTree.SetActive(false);
        }


        // hack to avoid errors on each screen.
        // if you dont attach a divider then its fine, else we handle the logic for you.
        if (divider != null)
        {
            // The divider shows only when both panels are requested and at least one session is
            // selected.
            divider.SetActive(enableMain & enableSecond);
            if (ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectedSessionsIds.Count == 0)
            {
                divider.SetActive(false);
            }
        }
    }
}
