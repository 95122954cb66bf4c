/*
 * Sets a UIGradient's two colours from one of two arrays, chosen by whether the colour theme
 * controller's current theme is exactly DarkColorTheme. Awake resolves the gradient, subscribes
 * SetTheme to the controller's change delegate and applies the current theme at once; OnDestroy
 * unsubscribes. Each array needs at least two entries: index 0 for m_color1 and index 1 for
 * m_color2.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using UnityEngine;

[RequireComponent(typeof(UIGradient))]
public class GradientColorComponent : MonoBehaviour
{
    [SerializeField]
    private UIGradient gradient;
    [SerializeField]
    [Header("Theme Colors")]
    private Color[] darkThemeColors;
    [SerializeField]
    private Color[] whiteThemeColors;

    private bool isDarkMode = true;

    private void Awake()
    {
        if (gradient == null)
        {
            gradient = GetComponent<UIGradient>();
        }
        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        colorController.OnChangeColorTheme = (System.Action)System.Delegate.Combine(colorController.OnChangeColorTheme, new System.Action(SetTheme));
        SetTheme();
    }

    private void OnDestroy()
    {
        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        colorController.OnChangeColorTheme = (System.Action)System.Delegate.Remove(colorController.OnChangeColorTheme, new System.Action(SetTheme));
    }

    private void SetTheme()
    {
        isDarkMode = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme);
        SetGradient();
    }

    private void SetGradient()
    {
        if(gradient == null)
        {
            return;
        }
        var colors = isDarkMode ? darkThemeColors : whiteThemeColors;
        gradient.m_color1 = colors[0];
        gradient.m_color2 = colors[1];
        // Switching the gradient off and on pushes the new colours into it.
        gradient.enabled = false;
        gradient.enabled = true;
    }
}
