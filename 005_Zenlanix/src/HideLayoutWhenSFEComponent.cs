using Zenlanix.EventSystem;
using UnityEngine;

/// <summary>
/// Flips its own active state every time the event fires, whatever that state was before.
/// </summary>
public class HideLayoutWhenSFEComponent : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().simpleEvent += ToggleDisplay;
    }

    private void OnDisable()
    {
        // Because the handler is removed in OnDisable, hiding the object also stops it from
        // receiving the event that would show it again.
        EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().simpleEvent -= ToggleDisplay;
    }

    private void ToggleDisplay()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
