/*
 * Shows and hides a dropdown panel in response to global open and close menu events. It also
 * closes the panel on a left click that lands on UI while nothing is selected, or on a selected
 * object whose name contains "Club". The event subscriptions exist only while the component is
 * enabled, and the panel is hidden on both enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Zenlanix.EventSystem;
using UnityEngine.EventSystems;

public class DropDownPanel : MonoBehaviour
{
    public GameObject DropdownPannel;

    public enum DropdownType
    {
        Default, DefaultNoSignOut, Analysis, Back, Exit
    }

    public DropdownType dropdownType;

    void Update()
    {
        DetectClick();
    }

    private void OnEnable()
    {
        DropdownPannel.SetActive(false);
        EventManager.Instance.GetEvent<OnOpenDropDownMenu>().simpleEvent += Show;
        EventManager.Instance.GetEvent<OnCloseDropDownMenu>().simpleEvent += Hide;
    }

    private void OnDisable()
    {
        DropdownPannel.SetActive(false);
        EventManager.Instance.GetEvent<OnOpenDropDownMenu>().simpleEvent -= Show;
        EventManager.Instance.GetEvent<OnCloseDropDownMenu>().simpleEvent -= Hide;
    }

    /// <summary>
    /// Toggles rather than opens, so a second open event closes the menu again.
    /// </summary>
    void Show()
    {
        DropdownPannel.SetActive(!DropdownPannel.activeSelf);
    }

    void Hide()
    {
        DropdownPannel.SetActive(false);
    }

    void DetectClick()
    {
        // Check if the left mouse button is clicked
        if (Input.GetMouseButtonDown(0))
        {
            // The first case is a click on UI with no selected object. The second is a click while
            // a "Club" object is selected. Other clicks leave the panel as it is.
            if ((EventSystem.current.IsPointerOverGameObject() && EventSystem.current.currentSelectedGameObject == null) ||
                (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.name.Contains("Club"))
               )
            {
                if (DropdownPannel.activeSelf)
                {
                    Hide();
                }
            }
        }
    }
}
