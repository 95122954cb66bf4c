/*
 * Implements IView for a GameObject. It hides and shows the object through an injected IUiManager,
 * or, when IsUseNewUiManager is off, by setting its CanvasGroup's alpha, interactable flag and
 * raycast blocking. Initialize runs from Awake and has an effect only once, hiding the view first
 * when HideOnStart is set. Show invokes onShowEvent after either path.
 */
using UnityEngine;
using UnityEngine.Events;
using Zenlanix.UiManagment;
using Zenlanix.UI;

public class ViewComponent : MonoBehaviour, IView
{
    [SerializeField]
    private bool IsUseNewUiManager;
    [SerializeField]
    private bool HideOnStart = true;
    [SerializeField]
    private UnityEvent onShowEvent;
    private bool initialized = false;
    private IUiManager _uiManager;

    /// <summary>
    /// Fetched with GetComponent on every access; with no CanvasGroup, the non-manager path does
    /// nothing.
    /// </summary>
    private CanvasGroup canvasGroup
    {
        get
        {
            return GetComponent<CanvasGroup>();
        }
    }

    /// <summary>
    /// Zenject calls this method to supply the UI manager.
    /// </summary>
    [Zenject.Inject]
    void Constructor(IUiManager uiManager)
    {
        _uiManager = uiManager;
    }

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        if (HideOnStart)
        {
            Hide();
        }
        initialized = true;
    }

    public void Hide(bool isInstant = false)
    {
        // With no manager injected, Hide falls back to deactivating the whole object.
        if (IsUseNewUiManager)
        {
            if(_uiManager != null)
            {
                _uiManager?.HidePopup(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (canvasGroup)
        {
            //this is here for reference. You should always use the UiManager.
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    public void Show(bool isInstant = false)
    {
        if (IsUseNewUiManager)
        {
            _uiManager.ShowPopup(gameObject);
        }
        else if (canvasGroup)
        {
            //this is here for reference. You should always use the UiManager.
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        onShowEvent.Invoke();
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
