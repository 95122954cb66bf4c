/*
 * Recolors a header icon from the color theme and the active view. Awake subscribes to the theme
 * change, view selection and report open/close events, and OnDestroy removes the same handlers.
 * Each handler updates the cached view or the reporting flag, then runs SetColor again.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class HeaderIconColorSwapComponent : MonoBehaviour
{
    /// <summary>
    /// Index 0 is used for the white theme and the isometric view, and index 1 for the other
    /// themes, so at least two entries are needed.
    /// </summary>
    [SerializeField] private Color[] colors;
    [SerializeField] private Image image;
    [SerializeField] private bool useTransparency;

    /// <summary>
    /// Stays empty until a view event arrives or SetColor reads the active panel from the layout
    /// page.
    /// </summary>
    private string currentViewString = string.Empty;
    private bool isReporting = false;
    
    private const string ViewName = "ConfiguredView-Isometric";
    private IUiManager _uiManager;
    
    [Inject]
    private void Constructor(IUiManager uiManager)
    {
        _uiManager = uiManager;
    }

    private void Awake()
    {
        IColorThemeController controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme += SetColor;

        OnSelectViewEvent onSelectViewEvent = EventManager.Instance.GetEvent<OnSelectViewEvent>();
        onSelectViewEvent.stringEvent += HandleOnViewSet;

        OnOpenReportsEvent onOpenReportsEvent = EventManager.Instance.GetEvent<OnOpenReportsEvent>();
        onOpenReportsEvent.simpleEvent += HandleOnReporting;
        
        OnCloseReportsEvent onCloseReportsEvent = EventManager.Instance.GetEvent<OnCloseReportsEvent>();
        onCloseReportsEvent.simpleEvent += HandleOnStopReporting;
    }

    private void OnDestroy()
    {
        IColorThemeController controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme -= SetColor;

        OnSelectViewEvent onSelectViewEvent = EventManager.Instance.GetEvent<OnSelectViewEvent>();
        onSelectViewEvent.stringEvent -= HandleOnViewSet;

        OnOpenReportsEvent onOpenReportsEvent = EventManager.Instance.GetEvent<OnOpenReportsEvent>();
        onOpenReportsEvent.simpleEvent -= HandleOnReporting;

        OnCloseReportsEvent onCloseReportsEvent = EventManager.Instance.GetEvent<OnCloseReportsEvent>();
        onCloseReportsEvent.simpleEvent -= HandleOnStopReporting;
    }

    private void OnEnable()
    {
        SetColor();
    }

    private void SetColor()
    {
        IColorThemeController controller = ServiceLocator.Instance.ColorChangeController;
        bool isWhite = controller.CheckTheme<WhiteColorTheme>();
        // Applies the theme color first; while reporting, that is the final result, alpha
        // included.
        image.color = isWhite ? colors[0] : colors[1];
        if (!isReporting)
        {
            if (string.IsNullOrEmpty(currentViewString))
            {
                //Doing it this way because we need to see what view is active before the view is actually switched to.
                currentViewString = _uiManager.GetElement<DefaultLayoutPage>().GetPageComponent<DefaultLayoutPageComponent>().GetLayoutDataModelComponent().ActivePanel;
            }
            // Isometric here means either the isometric view GUID or the configured view name.
            var isShotDispersion = currentViewString == SystemGuids.IsometricViewGuid || currentViewString == ViewName;
        
            // For example, on the isometric view with useTransparency set, colors[0] gets alpha
            // 0.01; on other views the theme color is kept with alpha forced to 1.
            var imageColor = isShotDispersion ? colors[0] : image.color;
            imageColor.a = isShotDispersion && useTransparency ? 0.01f : 1f;
            image.color = imageColor;
        }
    }

    private void HandleOnViewSet(string viewName)
    {
        // Stores the view name before recoloring, so SetColor skips the lazy panel lookup.
        currentViewString = viewName;
        SetColor();
    }

    private void HandleOnReporting()
    {
        isReporting = true;
        SetColor();
    }

    private void HandleOnStopReporting()
    {
        isReporting = false;
        SetColor();
    }
}
