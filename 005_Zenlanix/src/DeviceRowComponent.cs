/*
 * Drives one device row that has a hideable delete panel and a selectable background, and reports
 * row actions as events that carry the row's GameObject. Load writes the model, serial and
 * connection type as one concatenated label. ToggleDeletePanel flips a stored flag and shows or
 * hides the panel through DisplayDeletePanel; calling DisplayDeletePanel directly leaves that flag
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceRowComponent : MonoBehaviour
{
    /// <summary>
    /// Tracks panel visibility for ToggleDeletePanel; it starts false, so the first toggle shows
    /// the panel.
    /// </summary>
    private bool isShowingDeletePanel;

    [SerializeField] private CanvasGroup deletePanel;
    [SerializeField] private Button acceptButton;
    [SerializeField] private Button DeleteButton;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button EditButton;
    [SerializeField] public ClickEvent onAcceptEvent;
    [SerializeField] public ClickEvent onDeleteEvent;
    [SerializeField] public ClickEvent onCancelEvent;
    [SerializeField] public ClickEvent onEditEvent;
    [SerializeField] private Text Name;
    [SerializeField] private Text Date;
    [SerializeField] private Text Count;
    [SerializeField] private Color SelectedColor;

    private Image backgroundImage;
    private Image editImage;

    private void Awake()
    {
        backgroundImage = gameObject.GetComponent<Image>();
    }

    private void onEditEventClicked()
    {
        onEditEvent?.Invoke(this.gameObject);
    }

    internal void Load(PRIBEVIO.Device device)
    {
        // The parts are joined with no separator between them.
        Name.text = device.Model + device.Serial + device.ConnectionType.ToString();
    }

    private void OnCancelClicked()
    {
        onCancelEvent?.Invoke(this.gameObject);
    }

    private void OnDeleteClicked()
    {
        onDeleteEvent?.Invoke(this.gameObject);
    }

    /// <summary>
    /// After acceptance is reported, the panel is toggled, which hides it when it was opened
    /// through ToggleDeletePanel.
    /// </summary>
    private void OnAcceptClicked()
    {
        onAcceptEvent.Invoke(this.gameObject);
        ToggleDeletePanel();
    }

    // Use this for initialization
    void Start()
    {
    }

    public void ToggleDeletePanel()
    {
        isShowingDeletePanel = !isShowingDeletePanel;
        DisplayDeletePanel(isShowingDeletePanel);
    }

    internal void ToggleBackground(bool value)
    {
        if (value)
        {
            this.backgroundImage.color = SelectedColor;
        }
        else
        {
            // Deselecting keeps the current RGB and only sets alpha to 0, so the row turns
            // transparent rather than going back to an earlier color.
            Color color = this.backgroundImage.color;
            color.a = 0f;
            this.backgroundImage.color = color;
        }
    }

    public void DisplayDeletePanel(bool isShowingDeletePanel)
    {
        // Alpha, interactable and blocksRaycasts change together; alpha alone would leave
        // invisible buttons that still catch clicks.
        if (isShowingDeletePanel)
        {
            this.deletePanel.alpha = 1;
            this.deletePanel.interactable = true;
            this.deletePanel.blocksRaycasts = true;
        }
        else
        {
            this.deletePanel.alpha = 0;
            this.deletePanel.interactable = false;
            this.deletePanel.blocksRaycasts = false;
        }
    }

    [System.Serializable]
    public class ClickEvent : UnityEngine.Events.UnityEvent<GameObject>
    {

    }
}
