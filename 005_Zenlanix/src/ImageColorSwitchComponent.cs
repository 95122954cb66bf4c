/*
 * Colors a UI Image, or the UIGradient beside it, from the theme palette according to an active
 * flag. The last flag is cached so that OnEnable can reapply it. Theme changes reapply the linked
 * toggle's state instead, and do nothing when no toggle is linked. Colors are looked up by
 * ContentTypes through the color controller under the AnalysisConfigurationPage type.
 */
using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageColorSwitchComponent : MonoBehaviour
{
    [SerializeField] private Toggle toggle;
    [SerializeField] private bool usesGradient;

    [SerializeField] private ContentTypes[] activeColors;
    [SerializeField] private ContentTypes[] inactiveColors;

    private Image image;
    private UIGradient gradient;

    private bool activityCache = false;

    /// <summary>
    /// Runs before the first OnEnable, so the image is found before OnEnable reapplies the cached
    /// flag.
    /// </summary>
    private void Awake()
    {
        IColorThemeController colorChangeController = ServiceLocator.Instance.ColorChangeController;
        colorChangeController.OnChangeColorTheme += ChangeColorTheme;

        if (image == null)
        {
            image = GetComponent<Image>();
        }

        if (usesGradient)
        {
            gradient = GetComponent<UIGradient>();
        }
    }

    private void OnDestroy()
    {
        IColorThemeController colorChangeController = ServiceLocator.Instance.ColorChangeController;
        colorChangeController.OnChangeColorTheme -= ChangeColorTheme;
    }

    private void ChangeColorTheme()
    {
        if (toggle != null)
        {
            IsActive(toggle.isOn);
        }
    }

    private void OnEnable()
    {
        IsActive(activityCache);
    }

    public void IsActive(bool isActive)
    {
        // Cached even when no image is present, so a later OnEnable applies it.
        activityCache = isActive;
        if (image == null) return;

        // The gradient path reads two entries from each color array and the plain path reads one,
        // so the arrays need at least that many.
        if (usesGradient)
        {
            var activeColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                activeColors[0]);
            var activeColor2 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                activeColors[1]);
            var inactiveColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                inactiveColors[0]);
            var inactiveColor2 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                inactiveColors[1]);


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

            // Disabling and then re-enabling the gradient component runs its OnDisable and
            // OnEnable after the colors change.
            gradient.enabled = false;
            gradient.enabled = true;
        }
        else
        {
            var activeColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                activeColors[0]);
            var inactiveColor1 = ServiceLocator.Instance.ColorChangeController.GetColor<AnalysisConfigurationPage>(
                inactiveColors[0]);

            // The theme supplies only the color; the image's existing alpha is carried over.
            float alpha = image.color.a;

            if (isActive)
            {
                activeColor1.a = alpha;
                image.color = activeColor1;
            }
            else
            {
                inactiveColor1.a = alpha;
                image.color = inactiveColor1;
            }
        }
    }
}
