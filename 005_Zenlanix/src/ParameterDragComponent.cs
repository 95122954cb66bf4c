/*
 * Draggable tile for one shot parameter, used in the parameter table or in the second-screen list.
 * Initialize sets the label, the parameter and the toggle that created the tile. After that,
 * language and unit change events, subscribed only while the tile is enabled, rebuild the label as
 * "Name (unit)" and reapply the theme colors. Removal destroys the tile, switches its originating
 * toggle off and raises a change event for either the table or the second display. OnDrag is
 * overridden to do nothing, so only the base begin and end drag hooks run.
 */
using Zenlanix;
using Zenlanix.Saving.Components;
using Zenlanix.UnitDisplay;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Zenlanix.EventSystem;
using Zenlanix.ColorChangeSystem;

public class ParameterDragComponent : DragComponent {

    [SerializeField]
    private TMP_Text label;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private ParameterOrigin parameterOrigin;

    public ParameterOrigin ParameterOrigin => parameterOrigin;

    public ShotParameter ShotParameter => shotParameter;

    private Color defaultColor;

    private ShotParameterConfigDataModelComponent shotParameterConfigDataModelComp;
    private ShotParameter shotParameter;
    private GameObject parameterToggle;
    private bool isSecondScreen;

    private Toggle toggle;
    /// <summary>
    /// Looked up on first access and cached after that.
    /// </summary>
    public Toggle Toggle
    {
        get
        {
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }
            return toggle;
        }
    }

    private void Awake()
    {
        shotParameterConfigDataModelComp = GetComponentInParent<ShotParameterConfigDataModelComponent>();
        SetColor();
    }

    private void OnEnable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += RespondToLanguageChange;
        // Refreshes the label once on enable, so a language change made while the tile was
        // disabled still shows.
        RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
        SetColor();
    }

    private void OnDisable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
        ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= RespondToLanguageChange;
    }

    /// <summary>
    /// Both colors are read from the color controller on every call, so repeated calls pick up
    /// theme changes. The background uses the data tile options page's default image color and the
    /// label uses the default layout's simple text color.
    /// </summary>
    private void SetColor()
    {
        defaultColor = ServiceLocator.Instance.ColorChangeController
                    .GetColor<DataTileOptionsPage>(ContentTypes.defaultColorImage);
        
        var simpleTextColor = ServiceLocator.Instance.ColorChangeController
                    .GetColor<DefaultLayoutPage>(ContentTypes.simpleText);

        label.color = simpleTextColor;
        backgroundImage.color = defaultColor;
    }

    private void OnMouseEnter()
    {
    }

    private void OnMouseExit()
    {
        // Restores the default system cursor when the pointer leaves.
        UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    private void RespondToLanguageChange(string language)
    {
        UpdateLabels();
    }

    private void RespondToUnitChange(UnitSystem system)
    {
        UpdateLabels();
    }

    private void UpdateLabels()
    {
        var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(shotParameter);
        string paramName = LanguageProcessor.GetString(displayInfo.Name);
        // The unit is lowercased, and an empty translation is shown as "-". For example, name
        // "Speed" with unit "MPH" gives "Speed (mph)", and with no unit it gives "Speed (-)".
        string paramUnit = LanguageProcessor.GetString(displayInfo.Unit).ToLower();
        if (string.Equals(paramUnit, string.Empty))
        {
            paramUnit = "-";
        }
        string startValue = paramName + " (" + paramUnit + ")";
        label.text = startValue;
        SetColor();
    }

    /// <summary>
    /// Must be called after the tile is instantiated. The passed name is shown as given until the
    /// next language or unit change rebuilds the label from the parameter.
    /// </summary>
    public void Initialize(string name, GameObject toggle, ShotParameter parameter, ParameterOrigin parameterOrigin, bool isSecondScreen = false)
    {
        this.isSecondScreen = isSecondScreen;
        label.text = name;
        shotParameter = parameter;
        parameterToggle = toggle;
        this.parameterOrigin = parameterOrigin;
        SetColor();
    }

    public ShotParameter GetParameter()
    {
        return shotParameter;
    }

    public void RemoveParameter()
    {
        // The tile is destroyed at once, so listeners of the event raised below no longer find it
        // among the container's children.
        DestroyImmediate(gameObject);
        // Unchecks the toggle that created this tile, keeping the toggle list and the table in
        // agreement.
        parameterToggle.GetComponent<Toggle>().isOn = false;
        // The main table gets a general change event, while the second display receives the
        // parameter's enum value as an int.
        if (!isSecondScreen)
        {
            EventManager.Instance.Invoke<OnTableParametersChangedEvent>();
        }
        else
        {
            EventManager.Instance.InvokeInt<OnRemoveSecondDisplayParameter>((int)shotParameter);
        }
    }

    public void RemoveParameterNotImmediate()
    {
        // The destroy is deferred, so the tile still exists until the end of the frame and the
        // listeners below may still see it.
        Destroy(gameObject);
        parameterToggle.GetComponent<Toggle>().isOn = false;
        if (!isSecondScreen)
        {
            EventManager.Instance.Invoke<OnTableParametersChangedEvent>();
        }
        else
        {
            EventManager.Instance.InvokeInt<OnRemoveSecondDisplayParameter>((int)shotParameter);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
    }

    /// <summary>
    /// Left empty without calling base, so the base class's per-frame drag handling never runs for
    /// parameter tiles.
    /// </summary>
    public override void OnDrag(PointerEventData data)
    {
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Resets the background to the default color before the base class completes the drop.
        defaultColor = ServiceLocator.Instance.ColorChangeController
                    .GetColor<DataTileOptionsPage>(ContentTypes.defaultColorImage);
        backgroundImage.color = defaultColor;
        base.OnEndDrag(eventData);
    }
}
