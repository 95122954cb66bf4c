/*
 * Mirrors selection between dropdown item toggles that share a name. Selecting or deselecting one
 * item forwards the event to every other active object of this component with the same name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helper component for the dropshadow Prefab for Dropdown's Items. It gives Dropdown's Items the ability to become selected by using the Keyboard.
/// </summary>
public class UIDropdownKeyListenerComponent : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	private Toggle toggle;

	private void Awake()
	{
		toggle = GetComponent<Toggle>();
	}

	public void OnDeselect(BaseEventData eventData)
	{
		// Leaving the item with Tab turns its toggle on instead of forwarding the deselect.
		if (Input.GetKeyDown(KeyCode.Tab))
		{
			toggle.isOn = true;
		}
		else
		{
            // Searches the active objects of this component on each call and matches them by name
            // only.
            UIDropdownKeyListenerComponent[] allToggles = FindObjectsOfType<UIDropdownKeyListenerComponent>();
            foreach (var item in allToggles)
            {
                if(item.name == toggle.name)
                {
                    if(item.gameObject != gameObject)
                    {
                        item.GetComponent<Toggle>().OnDeselect(eventData);
                    }
                }
            }
        }
	}

    public void OnSelect(BaseEventData eventData)
    {
        UIDropdownKeyListenerComponent[] allToggles = FindObjectsOfType<UIDropdownKeyListenerComponent>();
        foreach (var item in allToggles)
        {
            // Compares against the newly selected object's name, not this item's.
            if (item.name == eventData.selectedObject.name)
            {
                if (item.gameObject != eventData.selectedObject)
                {
                    item.GetComponent<Toggle>().OnSelect(eventData);
                }
            }
        }
    }
}
