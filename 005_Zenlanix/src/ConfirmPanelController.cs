using Zenlanix.EventSystem;
using UnityEngine;

public class ConfirmPanelController : MonoBehaviour
{
    [SerializeField]
    private GameObject confirmPanelPrefab;
    [SerializeField]
    private GameObject currentPanel;

    /// <summary>
    /// To initialize the ConfirmChoicePanel
    /// </summary>
    /// <param name="title">The displayed title of the panel</param>
    /// <param name="description">The description of the panel, usually a question</param>
    /// <param name="confirmString">The display confirmation string</param>
    /// <param name="cancelString">The displayed cancelled string</param>
    /// <param name="onConfirm">Event that occurs when confirmed.</param>
    /// <param name="onCancel">Event that occurs when cancelled, will always close the panel.</param>
    public void CreateConfirmPanel(string title, string description, string confirmString, string cancelString, UnityEngine.Events.UnityAction onConfirm, UnityEngine.Events.UnityAction onCancel = null)
    {
        // Reuses the one serialized panel instead of instancing, so a second request overwrites
        // the text and callbacks of the first.
        currentPanel.GetComponent<ConfirmChoicePanel>().Initialize(title, description, confirmString, cancelString, onConfirm, onCancel);
        // Moved last among its siblings so it draws above the other UI under the same parent.
        currentPanel.transform.SetAsLastSibling();
    }
}
