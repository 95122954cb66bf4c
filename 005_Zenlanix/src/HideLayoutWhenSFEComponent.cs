using Zenlanix.EventSystem;
using UnityEngine;

/// <summary>
/// Flips its own active state every time the event fires, whatever that state was before.
/// </summary>
public class HideLayoutWhenSFEComponent : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().simpleEvent -= ToggleDisplay;
        EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().simpleEvent += ToggleDisplay;
    }

    private void OnDisable()
    {
        // The handler stays subscribed while the object is hidden, so it still
        // receives the event that would show it again.
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnShowHideDefaultLayoutUI>().simpleEvent -= ToggleDisplay;
    }

    private void ToggleDisplay()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
