/*
 * Recolours a two-stop UI gradient to follow a Selectable's visual states, taking colour pairs
 * from a dark or a light GradientColorBlock according to the active colour theme. Awake finds the
 * Selectable if it isn't assigned. It hooks a Button's click to a timed pressed flash, or a
 * Toggle's value change to the selected or normal swap. It also fills empty disabled arrays with
 * grey and subscribes SetTheme to the theme controller's change delegate. Theme changes, enabling,
 * pointer enter and pointer exit all end by writing m_color1 and m_color2 and then switching the
 * gradient off and on. A Toggle that is on keeps its selected colours while hovered.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.Tools;

/// <summary>
/// Each array is read as a pair: index 0 feeds m_color1 and index 1 feeds m_color2, so every array
/// used at runtime needs at least two entries.
/// </summary>
[Serializable]
public class GradientColorBlock
{
    public Color[] normalColors;
    public Color[] highlightedColors;
    public Color[] pressedColors;
    public Color[] selectedColors;
    public Color[] disabledColors;

    public static GradientColorBlock defaultColorBlock { get; }
}

public class GradientColorBlockComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Selectable selectable;

    [SerializeField]
    private UIGradient gradient;

    [SerializeField]
    private GradientColorBlock darkModeColorBlock;

    [SerializeField]
    private GradientColorBlock lightModeColorBlock;

    /// <summary>
    /// Picks darkModeColorBlock when true; SetTheme overwrites it from the current theme during
    /// Awake, so this default matters only before then.
    /// </summary>
    private bool darkMode = true;
    private Toggle toggle;
    /// <summary>
    /// Seconds the pressed colours stay before ButtonPress puts the normal pair back.
    /// </summary>
    private const float ButtonPressDelay = 0.35f;

    private void Awake()
    {
        if (selectable == null)
        {
            selectable = GetComponent<Selectable>();
        }

        // The exact-type comparison means a subclass of Button or Toggle gets neither listener and
        // is treated like a plain Selectable.
        if (selectable.GetType() == typeof(Button))
        {
            Button button = selectable as Button;
            if (button != null)
            {
                button.onClick.AddListener(() =>
                {
                    try
                    {
                        // A coroutine can't be started on an inactive object, so the flash runs
                        // only while the button is active in the hierarchy; if starting it still
                        // throws, a warning is logged instead.
                        if (button.gameObject.activeInHierarchy)
                        {
                            StartCoroutine(ButtonPress());   
                        }

                    }
                    catch (Exception)
                    {
                        Zenlanix.Tools.Logger.LogWarning("Object no longer active in hierarchy.", Zenlanix.Tools.Logger.LogPrefixEnum.ZenlanixDevelopment);
                    }
                });

            }
        }

        if(selectable.GetType() == typeof(Toggle))
        {
            toggle = selectable as Toggle;
            toggle.onValueChanged.AddListener((bool isOn) =>
            {
                OnSelect(isOn);
            });
        }

        // Only disabledColors gets a fallback: an empty array becomes a grey pair so
        // SetInteractable(false) can read indexes 0 and 1.
        if(darkModeColorBlock.disabledColors.Length == 0)
        {
            darkModeColorBlock.disabledColors = new Color[2];
            darkModeColorBlock.disabledColors[0] = Color.gray;
            darkModeColorBlock.disabledColors[1] = Color.gray;
        }
        if (lightModeColorBlock.disabledColors.Length == 0)
        {
            lightModeColorBlock.disabledColors = new Color[2];
            lightModeColorBlock.disabledColors[0] = Color.gray;
            lightModeColorBlock.disabledColors[1] = Color.gray;
        }

        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        // Appends SetTheme to the controller's multicast Action, and OnDestroy removes the same
        // method so a destroyed component isn't called back; SetTheme then runs at once so the
        // colours match the current theme.
        colorController.OnChangeColorTheme = (Action)Delegate.Combine(colorController.OnChangeColorTheme, new Action(SetTheme));
        SetTheme();
    }

    private void OnEnable()
    {
        // Reapplies the resting colours on each enable, clearing hover or pressed colours left
        // from before the object was disabled.
        SetNormalColor();
    }

    private void OnDestroy()
    {
        IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
        colorController.OnChangeColorTheme = (Action)Delegate.Remove(colorController.OnChangeColorTheme, new Action(SetTheme));
    }

    private void SetTheme()
    {
        // Only an exact DarkColorTheme counts as dark; any other theme type, subclasses included,
        // selects the light block.
        darkMode = ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme);
        SetNormalColor();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // An on Toggle keeps its selected colours, so hovering leaves the gradient alone.
        if (toggle != null && toggle.isOn)
        {
            return;
        }
        GradientColorBlock colorBlock = (darkMode ? darkModeColorBlock : lightModeColorBlock);
        gradient.m_color1 = colorBlock.highlightedColors[0];
        gradient.m_color2 = colorBlock.highlightedColors[1];
        UpdateGradient();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (toggle != null && toggle.isOn)
        {
            return;
        }
        // Restores the normal or disabled pair from the Selectable's interactable flag, not from
        // the toggle or pressed state.
        SetInteractable(selectable.interactable);
    }

    /// <summary>
    /// Changes only the colours; it doesn't set selectable.interactable itself.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        GradientColorBlock colorBlock = (darkMode ? darkModeColorBlock : lightModeColorBlock);

        if (interactable)
        {
            gradient.m_color1 = colorBlock.normalColors[0];
            gradient.m_color2 = colorBlock.normalColors[1];
        }
        else
        {
            gradient.m_color1 = colorBlock.disabledColors[0];
            gradient.m_color2 = colorBlock.disabledColors[1];
        }
        UpdateGradient();
    }

    private void OnSelect(bool isOn)
    {
        GradientColorBlock colorBlock = (darkMode ? darkModeColorBlock : lightModeColorBlock);
        if (isOn)
        {
            gradient.m_color1 = colorBlock.selectedColors[0];
            gradient.m_color2 = colorBlock.selectedColors[1];
        }
        else
        {
            gradient.m_color1 = colorBlock.normalColors[0];
            gradient.m_color2 = colorBlock.normalColors[1];
        }
        UpdateGradient();
    }

    /// <summary>
    /// The block is captured before the wait, so if the theme changes during the 0.35 s delay, the
    /// normal colours restored afterwards still come from the old block.
    /// </summary>
    private IEnumerator ButtonPress()
    {
        GradientColorBlock colorBlock = (darkMode ? darkModeColorBlock : lightModeColorBlock);
        gradient.m_color1 = colorBlock.pressedColors[0];
        gradient.m_color2 = colorBlock.pressedColors[1];
        UpdateGradient();

        yield return new WaitForSeconds(ButtonPressDelay);

        gradient.m_color1 = colorBlock.normalColors[0];
        gradient.m_color2 = colorBlock.normalColors[1];
        UpdateGradient();
    }

    /// <summary>
    /// Toggles defer to OnSelect so an on toggle shows its selected pair; any other selectable gets
    /// the normal pair whether or not it is interactable.
    /// </summary>
    private void SetNormalColor()
    {
        if (toggle != null)
        {
            OnSelect(toggle.isOn);
            return;
        }
        GradientColorBlock colorBlock = (darkMode ? darkModeColorBlock : lightModeColorBlock);
        gradient.m_color1 = colorBlock.normalColors[0];
        gradient.m_color2 = colorBlock.normalColors[1];
        UpdateGradient();
    }

    /// <summary>
    /// Every colour change is pushed to the gradient by switching the UIGradient component off and
    /// on again.
    /// </summary>
    private void UpdateGradient()
    {
        gradient.enabled = false;
        gradient.enabled = true;
    }
}
