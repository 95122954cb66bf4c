/*
 * A Button subclass that acts as one tab of a TabGroup. Initialize registers the tab with the
 * group and sends clicks and hover events to the group. The public setters let outside code
 * restyle its background, label colour and icon. SetIcon picks the normal sprites for the dark
 * theme and the high-contrast pair for any other theme, and settings tabs also tint an SVG icon.
 * While enabled, the tab listens for theme changes and re-applies its last icon state.
 */
using Zenlanix;
using TMPro;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TabButton : Button
{
    /// <summary>
    /// Set by Initialize; until then hover and select calls do nothing because of the
    /// null-conditional checks.
    /// </summary>
    private TabGroup tabGroup;
    
    [SerializeField] private Image background;
    [SerializeField] private Image colorLabel;
    [SerializeField] private Image icon;
    [SerializeField] private Sprite iconSelected;
    [SerializeField] private Sprite iconIdleHover;
    [SerializeField] private Sprite iconSelectedHighContrast;
    [SerializeField] private Sprite iconIdleHoverHighContrast;
    
    /// <summary>
    /// This field hides UnityEngine.Object.name, so inside this class name means the label text and
    /// not the object's name.
    /// </summary>
    [SerializeField] private TMP_Text name;
    [SerializeField] private bool _isSettingsTab;
    [SerializeField] private SVGImage _svgIcon;

    /// <summary>
    /// The last state passed to SetIcon, reused when the theme changes.
    /// </summary>
    private bool iconIsSelected;
    
    [SerializeField] public string labelName;

    /// <summary>
    /// Tints parsed with ColorUtility in SetSettingsTabColor.
    /// </summary>
    private const string HighContrastSelectedHex = "#071B29";
    private const string HighContrastUnselectedHex = "#FFFFFF";
    private const string StudioSelectedHex = "#FFFFFF";
    private const string StudioUnselectedHex = "#CBDAE1";

    private void OnEnable()
    {
        // ServiceLocator.Instance may be null here, and then the subscription is skipped instead
        // of throwing.
        if (ServiceLocator.Instance?.ColorChangeController != null)
        {
            var colorController = ServiceLocator.Instance.ColorChangeController;
            colorController.OnChangeColorTheme += HandleOnColorChanged;
        }
    }

    /// <summary>
    /// Removes the handler added in OnEnable, so a disabled tab ignores theme changes.
    /// </summary>
    protected override void OnDisable()
    {
        if (ServiceLocator.Instance?.ColorChangeController != null)
        {
            var colorController = ServiceLocator.Instance.ColorChangeController;
            colorController.OnChangeColorTheme -= HandleOnColorChanged;
        }
    }

    public void Initialize(TabGroup tabGroup)
    {
        // The target graphic replaces the serialized background, and the as-cast leaves background
        // null if that graphic isn't an Image.
        background = targetGraphic as Image;
        this.tabGroup = tabGroup;
        this.tabGroup.Subscribe(this);

        onClick.AddListener(SelectTab);
        // Takes the first TMP_Text under the button in place of any serialized label.
        name = GetComponentInChildren<TMP_Text>();
    }
    
    /// <summary>
    /// Hover goes to the group in place of the base Selectable handling.
    /// </summary>
    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        tabGroup?.OnTabHover(this);
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        tabGroup?.OnTabExitHover(this);
    }

    public Image GetColorLabel()
    {
        return colorLabel;
    }

    public Image GetBackground()
    {
        return background;
    }

    public void SelectTab()
    {
        tabGroup?.OnTabSelected(this);
    }

    public void SetTextColor(Color color)
    {
        if (name != null) name.color = color;
    }

    /// <summary>
    /// A null sprite makes the background fully clear; otherwise it becomes white with the given
    /// alpha, so 0.5 gives half-opaque white. The colour label sprite is set even when there is no
    /// background.
    /// </summary>
    public void SetBackground(Sprite sprite, Sprite colorSprite, float alpha = 1)
    {
        if (background != null)
        {
            background.sprite = sprite;
            
            Color color = Color.white;
            if (sprite == null)
            {
                background.color = Color.clear;
            }
            else
            {  
                background.color = new Color(color.r, color.g, color.b, alpha);
            }
            
        }

        if (colorLabel != null) colorLabel.sprite = colorSprite;
    }

    public void SetIcon( bool selected )
    {
        iconIsSelected = selected;
        // Settings tabs are tinted before the icon null check, so the tint applies even without an
        // icon image.
        if (_isSettingsTab)
        {
            SetSettingsTabColor(iconIsSelected);
        }

        if (icon == null)
        {
            return;
        }
        
        // The theme is matched by exact type: DarkColorTheme uses the normal pair and every other
        // type uses the high-contrast pair.
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(Zenlanix.ColorChangeSystem.ColorThemes.DarkColorTheme))
        {
            // Both sprites of a pair must be set, or the icon is left unchanged.
            if (iconSelected != null && iconIdleHover != null)
            {
                icon.sprite = selected ? icon.sprite = iconSelected : icon.sprite = iconIdleHover; 
            }
        }
        else
        {
            if (iconSelectedHighContrast != null && iconIdleHoverHighContrast != null )
            {
                icon.sprite = selected ? icon.sprite = iconSelectedHighContrast : icon.sprite = iconIdleHoverHighContrast;
            }
        }
    }
    
    private void SetSettingsTabColor(bool isSelected)
    {
        if (_svgIcon != null)
        {
            var color = Color.white;
        
            if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(Zenlanix.ColorChangeSystem.ColorThemes.DarkColorTheme))
            {
                ColorUtility.TryParseHtmlString(isSelected ? StudioSelectedHex : StudioUnselectedHex, out color );
            }
            else
            {
                ColorUtility.TryParseHtmlString(isSelected ? HighContrastSelectedHex : StudioSelectedHex, out color );
            }

            _svgIcon.color = color;
        } 
    }


    private void HandleOnColorChanged()
    {
        // Re-applies the stored selection so the icon follows the new theme.
        SetIcon(iconIsSelected);
    }
}
