using Zenlanix.UiManagment;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmChoicePanel : MonoBehaviour
{
    [SerializeField]
    private TMP_Text titleText;
    [SerializeField]
    private TMP_Text descriptionText;
    [SerializeField]
    private TMP_Text confirmText;
    [SerializeField]
    private TMP_Text cancelText;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;

    private UnityEngine.Events.UnityAction onConfirmAction;
    private UnityEngine.Events.UnityAction onCancelAction;

    /// <summary>
    /// To Show ConfirmChoicePanel
    /// </summary>
    /// <param name="title">The displayed title of the panel</param>
    /// <param name="description">The description of the panel, usually a question</param>
    /// <param name="confirmString">The display confirmation string</param>
    /// <param name="cancelString">The displayed cancelled string</param>
    /// <param name="onConfirm">Event that occurs when confirmed.</param>
    /// <param name="onCancel">Event that occurs when cancelled, will always close the panel.</param>
    public void Initialize(string title, string description, string confirmString, string cancelString, UnityEngine.Events.UnityAction onConfirm, UnityEngine.Events.UnityAction onCancel = null)
    {
        // Reusable: each call shows the panel and replaces all button listeners, so callbacks from
        // an earlier call never fire.
        gameObject.SetActive(true);
        titleText.text = title;
        descriptionText.text = description;
        confirmText.text = confirmString;
        cancelText.text = cancelString;
        onConfirmAction = onConfirm;
        onCancelAction = onCancel;
        
        // Confirm runs the callback and then closes. Cancel runs onCancel, if given, and then
        // closes. Either button always hides the panel.
        confirmButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(InvokeConfirm);
        confirmButton.onClick.AddListener(Close);
        if (onCancelAction != null)
        {
            cancelButton.onClick.AddListener(onCancelAction);
        }

        cancelButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Keeps the confirm callback optional: with a null onConfirm, the confirm button only closes
    /// the panel.
    /// </summary>
    private void InvokeConfirm()
    {
        onConfirmAction?.Invoke();
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
