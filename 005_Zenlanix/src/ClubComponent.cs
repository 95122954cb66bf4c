/*
 * Drives one club selection button, showing the club's name and colouring its text and gradient
 * background from the current colour theme according to whether its Toggle is on. Initialize binds
 * the club, joins the parent ToggleGroup, forwards toggle changes to Toggle and subscribes
 * SetColor to theme changes; OnDestroy removes that subscription. activityCache remembers the last
 * applied state, so OnEnable, and a theme change before Initialize, can recolour the button
 * without a toggle.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.DataStructures.Club;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ClubComponent : MonoBehaviour
{
    public Club Club { get; set; }

    [SerializeField] private TMP_Text clubName;
    [SerializeField] private Image clubButtonImage;
    [SerializeField] private UIGradient gradient;
    [SerializeField] private ContentTypes[] activeColors;
    [SerializeField] private ContentTypes[] inactiveColors;
    [SerializeField] private HoverStateComponent hoverComponent;

    [Header("Alpha")]
    [SerializeField] private float activeStateColorAlpha = 1;
    [SerializeField] private float inactiveStateColorAlpha = 1;
    [SerializeField] private bool useCustomAlpha = false;

    public Image BackgroundImage => clubButtonImage;
    public bool UseCustomAlpha { get => useCustomAlpha; set => useCustomAlpha = value; }

    private Toggle toggle;

    /// <summary>
    /// Written by every ChangeColor call and read back while the toggle field is still unset.
    /// </summary>
    public bool activityCache = false;

    public void Initialize(Club club)
    {
        Club = club;
        clubName.text = Club.ClubName;

        toggle = GetComponent<Toggle>();
        // The group comes from the nearest ancestor, so sibling club buttons share one
        // ToggleGroup.
        toggle.group = GetComponentInParent<ToggleGroup>();
        toggle.onValueChanged.AddListener((_) =>
        {
            Toggle(toggle.isOn);
        });

        var colorChangeController = ServiceLocator.Instance.ColorChangeController;
        colorChangeController.OnChangeColorTheme += SetColor;
        SetColor();
    }

    private void OnEnable() 
    {
        ChangeColor(activityCache);
    }

    private void OnDestroy() 
    {
        var colorChangeController = ServiceLocator.Instance.ColorChangeController;
        colorChangeController.OnChangeColorTheme -= SetColor;
    }

    private void SetColor()
    {
        // Before Initialize the toggle field is null, so the cached state is used instead.
        if (toggle != null)
        {
            ChangeColor(toggle.isOn);
            return;
        }
        ChangeColor(activityCache);
        
    }

    public void Toggle(bool isOn)
    {
        ChangeColor(isOn);
        // The hover effect is positioned and active only while the button is unselected.
        hoverComponent.Position(!isOn);
        hoverComponent.enabled = !isOn;

        // Only turning the button on raises the selection event; turning it off does not.
        if (isOn)
        {
            EventManager.Instance.Invoke<OnClubSelectedEvent>();
        }
    }

    public void ChangeColor(bool isActive)
    {
        activityCache = isActive;
        var selectedTextColor = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.selectedClubText);
        var unselectedTextColor = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(ContentTypes.unselectedClubText);
        clubName.color = isActive ? selectedTextColor : unselectedTextColor;
        // activeColors and inactiveColors must each hold at least two entries, because entries 0
        // and 1 become the gradient's two colours.
        var activeColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(activeColors[0]);
        var activeColor2 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(activeColors[1]);
        var inactiveColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(inactiveColors[0]);
        var inactiveColor2 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(inactiveColors[1]);
        // With useCustomAlpha set and inactiveStateColorAlpha at 0.5, for example, an unselected
        // button keeps its image RGB but gets alpha 0.5; otherwise the alpha is left untouched.
        if(useCustomAlpha)
        {
            var colors = clubButtonImage.color;
            colors.a = isActive ? activeStateColorAlpha : inactiveStateColorAlpha;
            clubButtonImage.color = colors;
        }

        if (isActive)
        {
            gradient.m_color1 = activeColor1;
            gradient.m_color2 = activeColor2;
        }
        else
        {
            gradient.m_color1 = inactiveColor1;
            gradient.m_color2 = inactiveColor2;
        }
        // Turning the gradient off and on makes it run again with the colours just assigned.
        gradient.enabled = false;
        gradient.enabled = true;
    }
}
