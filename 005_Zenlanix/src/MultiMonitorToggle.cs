/*
 * Builds a two-option control for choosing one screen or multiple screens. Awake attaches
 * EventTrigger entries to both option areas: pointer enter and exit show and hide a hover
 * background, and a click raises OnMultiMonitorSwitch with false for one screen or true for
 * multiple. A click does not change the visuals itself; the listener is expected to call
 * SetActiveToggleState. That method shows the matching active background, colours the
 * single-screen icon and the icons under _screenHolder in opposite ways, and numbers those icons
 * by position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class MultiMonitorToggle : MonoBehaviour
{
    [SerializeField] EventTrigger _oneScreenEventTrigger, _multiScreenEventTrigger;
    [SerializeField] GameObject _oneScreenActiveBG;
    [SerializeField] GameObject _oneScreenHoverBG;
    [SerializeField] GameObject _multiScreenActiveBG;
    [SerializeField] GameObject _multiScreenHoverBG;
    [SerializeField] GameObject _screen;
    [SerializeField] GameObject _screenHolder;

    EventTrigger.Entry _oneScreenPointerEnterEntry;
    EventTrigger.Entry _oneScreenPointerExitEntry;
    EventTrigger.Entry _oneScreenPointerClick;
    EventTrigger.Entry _multiScreenPointerEnterEntry;
    EventTrigger.Entry _multiScreenPointerExitEntry;
    EventTrigger.Entry _multiScreenPointerClick;

    /// <summary>
    /// _screen gets the active colour when one screen is chosen, and the icons under _screenHolder
    /// get it when multiple screens are chosen.
    /// </summary>
    Color32 _screenDefaultColor = new Color32(96, 131, 151, 255);
    Color32 _screenActiveColor = new Color32(32, 116, 171, 255);

    /// <summary>
    /// Public field that the settings controller adds its handler to and removes it from as it is
    /// enabled and disabled.
    /// </summary>
    public UnityAction<bool> OnMultiMonitorSwitch;

    void Awake()
    {
        //One Screen
        _oneScreenPointerEnterEntry = new EventTrigger.Entry();
        _oneScreenPointerEnterEntry.eventID = EventTriggerType.PointerEnter;
        _oneScreenPointerEnterEntry.callback.AddListener((eventData) => { EnableHover(_oneScreenHoverBG, true); });
        _oneScreenEventTrigger.triggers.Add(_oneScreenPointerEnterEntry);

        _oneScreenPointerExitEntry = new EventTrigger.Entry();
        _oneScreenPointerExitEntry.eventID = EventTriggerType.PointerExit;
        _oneScreenPointerExitEntry.callback.AddListener((eventData) => { EnableHover(_oneScreenHoverBG, false); });
        _oneScreenEventTrigger.triggers.Add(_oneScreenPointerExitEntry);

        _oneScreenPointerClick = new EventTrigger.Entry();
        _oneScreenPointerClick.eventID = EventTriggerType.PointerClick;
        // Clicking raises the event even when that option is already selected, so listeners see
        // repeated values.
        _oneScreenPointerClick.callback.AddListener((eventData) => { ToggleOnMultiMonitorSwitch(false); });
        _oneScreenEventTrigger.triggers.Add(_oneScreenPointerClick);

        //Multi-Screen
        _multiScreenPointerEnterEntry = new EventTrigger.Entry();
        _multiScreenPointerEnterEntry.eventID = EventTriggerType.PointerEnter;
        _multiScreenPointerEnterEntry.callback.AddListener((eventData) => { EnableHover(_multiScreenHoverBG, true); });
        _multiScreenEventTrigger.triggers.Add(_multiScreenPointerEnterEntry);

        _multiScreenPointerExitEntry = new EventTrigger.Entry();
        _multiScreenPointerExitEntry.eventID = EventTriggerType.PointerExit;
        _multiScreenPointerExitEntry.callback.AddListener((eventData) => { EnableHover(_multiScreenHoverBG, false); });
        _multiScreenEventTrigger.triggers.Add(_multiScreenPointerExitEntry);

        _multiScreenPointerClick = new EventTrigger.Entry();
        _multiScreenPointerClick.eventID = EventTriggerType.PointerClick;
        _multiScreenPointerClick.callback.AddListener((eventData) => { ToggleOnMultiMonitorSwitch(true); });
        _multiScreenEventTrigger.triggers.Add(_multiScreenPointerClick);
    }

    /// <summary>
    /// Only raises the event and changes no visuals, so with no listener attached a click has no
    /// effect.
    /// </summary>
    public void ToggleOnMultiMonitorSwitch(bool enableMultiMonitor)
    {
        OnMultiMonitorSwitch?.Invoke(enableMultiMonitor);
    }

    public void SetActiveToggleState(bool enableMultiMonitor)
    {   // why doesn't toggle have a SetActive function without invoking events?
        // Exactly one active background is shown at a time.
        _oneScreenActiveBG.SetActive(!enableMultiMonitor);
        _multiScreenActiveBG.SetActive(enableMultiMonitor);

        //Toggle the prefab Screens
        _screen.GetComponent<Image>().color = (enableMultiMonitor) ? _screenDefaultColor : _screenActiveColor;

        foreach (Transform screen in _screenHolder.transform)
        {
            screen.gameObject.GetComponent<Image>().color = (enableMultiMonitor) ? _screenActiveColor : _screenDefaultColor;
            // Labels are one-based; for example, the third child, at index 2, shows "3". Each
            // child needs an Image and a TMP_Text beneath it.
            int siblingCount = screen.transform.GetSiblingIndex() + 1;
            screen.gameObject.GetComponentInChildren<TMP_Text>().text = siblingCount.ToString();
        }
    }

    void OnDestroy()
    {
        // Clears the hover callbacks that Awake added to the enter and exit entries.
        _oneScreenPointerEnterEntry.callback.RemoveAllListeners();
        _oneScreenPointerExitEntry.callback.RemoveAllListeners();
        _multiScreenPointerEnterEntry.callback.RemoveAllListeners();
        _multiScreenPointerExitEntry.callback.RemoveAllListeners();
    }

    void EnableHover(GameObject hoverBG, bool enable)
    {
        // Hover is shown as a separate background object, so the active background set by
        // SetActiveToggleState stays as it is.
        hoverBG.SetActive(enable);
    }
}
