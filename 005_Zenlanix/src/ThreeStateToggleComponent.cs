/*
 * Swaps a toggle's check Image among full, partial and empty looks. The full look follows the
 * theme: the high-contrast checkmark under WhiteColorTheme, and the studio checkmark under any
 * other theme.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ThreeStateToggleComponent : MonoBehaviour
{
    [SerializeField] private Sprite studioModeCheckmark;
    [SerializeField] private Sprite highContrastCheckmark;

    [SerializeField] private Sprite fullyOnSprite;
    [SerializeField] private Sprite partiallyOnSprite;
    [SerializeField] private Sprite offSprite;
    [SerializeField] private Image checkImage;

    public void HandleOnFullImageSwap()
    {
        if (ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType()==typeof(WhiteColorTheme)) {
            checkImage.sprite = highContrastCheckmark;
        } else {
            checkImage.sprite = studioModeCheckmark;
        }
    }

    /// <summary>
    /// The partial and empty sprites are the same in every theme.
    /// </summary>
    public void HandleOnPartialImageSwap()
    {
        checkImage.sprite = partiallyOnSprite;
    }

    public void HandleOnEmptyImageSwap()
    {
        checkImage.sprite = offSprite;
    }
}
