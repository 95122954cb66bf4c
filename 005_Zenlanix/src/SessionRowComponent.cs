/*
 * Drives one session row. Load fills the title, date and count and shows or hides the edit and
 * delete controls, and the row's buttons raise events that carry the row's GameObject. The accept,
 * cancel and edit listeners are added in Awake and the delete listener in Start. The delete panel
 * flag and the background selection work as they do in DeviceRowComponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SessionRowComponent : MonoBehaviour
{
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
        // Awake needs every button assigned and needs an Image on the edit button's first child;
        // editImage is cached here for Load.
        backgroundImage = gameObject.GetComponent<Image>();
        acceptButton.onClick.AddListener(OnAcceptClicked);
        cancelButton.onClick.AddListener(OnCancelClicked);
        EditButton.onClick.AddListener(onEditEventClicked);
        editImage = EditButton.gameObject.transform.GetChild(0).GetComponent<Image>();
    }

    private void onEditEventClicked()
    {
        onEditEvent?.Invoke(this.gameObject);
    }

    internal void Load(SessionRowData session)
    {
        Name.text = session.Title;
        Date.text = session.Date;
        Count.text = session.Count;

        // Disabling the Button component only stops clicks, so the icon Image in its first child
        // is switched too, which hides the control.
        EditButton.enabled = session.Editable;
        editImage.enabled = session.Editable;

        DeleteButton.enabled = session.Deletable;
        // The delete icon is looked up on each Load instead of cached, and it must be the delete
        // button's first child.
        DeleteButton.gameObject.transform.GetChild(0).GetComponent<Image>().enabled = session.Deletable;
    }

    private void OnCancelClicked()
    {
        onCancelEvent?.Invoke(this.gameObject);
    }

    private void OnDeleteClicked()
    {
        onDeleteEvent?.Invoke(this.gameObject);
    }

    private void OnAcceptClicked()
    {
        // After acceptance is reported, the panel is toggled, which closes it when it was opened
        // through ToggleDeletePanel.
        onAcceptEvent.Invoke(this.gameObject);
        ToggleDeletePanel();
    }

    // Use this for initialization
    void Start()
    {
        DeleteButton.onClick.AddListener(delegate {
            OnDeleteClicked();
        });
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
            // Deselecting keeps the RGB and only sets alpha to 0, so the row turns transparent
            // rather than going back to an earlier color.
            Color color = this.backgroundImage.color;
            color.a = 0f;
            this.backgroundImage.color = color;
        }
    }

    public void DisplayDeletePanel(bool isShowingDeletePanel)
    {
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
