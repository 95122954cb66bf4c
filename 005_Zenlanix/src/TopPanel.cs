/*
 * Hover strip with a button that toggles full-screen mode. The whole panel hides itself when the
 * saved settings have multi-monitor on, and the button shows only while the pointer is over the
 * panel.
 */
using Zenlanix;
using Zenlanix.Saving;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TopPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Button toggleWindowModeButton;

    private void Awake()
    {
        toggleWindowModeButton.onClick.AddListener(ToggleWindowMode);
        CheckMultiMonitorStatus();
    }

    private void CheckMultiMonitorStatus()
    {
        var settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;

        if (settingsDataModel!.multiMonitor)
        {
            gameObject.SetActive(false);
        }
    }

    private void ToggleWindowMode()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Re-reads the settings on each hover, so turning multi-monitor on hides the panel at the
        // next hover.
        CheckMultiMonitorStatus();
        toggleWindowModeButton.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        toggleWindowModeButton.gameObject.SetActive(false);
    }
}
