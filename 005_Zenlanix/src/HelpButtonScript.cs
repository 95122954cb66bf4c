/*
 * Toggles the assigned object's active state on each ShowHideHelp call.
 */
using UnityEngine;

public class HelpButtonScript : MonoBehaviour
{
    [SerializeField]
    private GameObject toShowHide;

    public void ShowHideHelp()
    {
        toShowHide.SetActive(!toShowHide.activeInHierarchy);
    }
}
