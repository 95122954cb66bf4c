using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Allows a button to modify between icon and hover state
/// </summary>
public class SpriteSwapComponent : MonoBehaviour,
	IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// The image we're going to change on icon state change
	/// </summary>
	[SerializeField] protected Image imageToSwap;


	/// <summary>
	/// Does it have a hover state?
	/// </summary>
	[SerializeField] protected bool hasHoverState;

	/// <summary>
	/// The aspect ratio colored default sprites that we want to have for the image to swap
	/// </summary>
	[SerializeField] protected Sprite[] defaultSprites;

	/// <summary>
	/// The aspect ratio colored hover sprites that we want to have for the image to swap
	/// </summary>
	[SerializeField] protected Sprite[] hoverSprites;

	/// <summary>
	/// Whether we are using dark theme
	/// </summary>
	protected bool isDarkTheme;

	/// <summary>
	/// 0 if dark, 1 if light
	/// </summary>
	protected int colorIndex;

	/// <summary>
	/// Reads the theme before subscribing so colorIndex is valid before the first theme change.
	/// </summary>
	private void Awake()
	{
		GetColorTheme();

		IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
		colorController.OnChangeColorTheme += HandleOnColorChanged;
	}

	private void OnDestroy()
	{
		IColorThemeController colorController = ServiceLocator.Instance.ColorChangeController;
		colorController.OnChangeColorTheme -= HandleOnColorChanged;
	}

	/// <summary>
	/// Determines the look up index for the local sprite lists
	/// </summary>
	private void GetColorTheme()
	{
		var colorTheme = ServiceLocator.Instance.ColorChangeController.GetColorTheme();
		isDarkTheme = colorTheme.GetType() == typeof(DarkColorTheme);
		// Any theme other than DarkColorTheme counts as light and uses index 1.
		colorIndex = isDarkTheme ? 0 : 1;
	}


	/// <summary>
	/// Sets the image sprite to the given sprite, or to the default sprite of the current theme
	/// </summary>
	/// <param name="sprite">The sprite to show, or null for the default sprite</param>
	protected void SetColorTheme(Sprite sprite = null)
	{
		// With null and too few default sprites, the sprite is set to null.
		if (sprite == null && defaultSprites.Length > colorIndex)
		{
			imageToSwap.sprite = defaultSprites[colorIndex];
		}
		else
		{
			imageToSwap.sprite = sprite;
		}
	}


	/// <summary>
	/// Determines the correct sprites to change to based on the
	/// color theme
	/// </summary>
	private void HandleOnColorChanged()
	{
		// Only updates the index; the shown sprite changes on the next pointer exit or hover.
		GetColorTheme();
	}

	/// <summary>
	/// When the pointer enters our button
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		if (hasHoverState)
		{
			// Requires hoverSprites to have an entry at colorIndex when hover is enabled.
			imageToSwap.sprite = hoverSprites[colorIndex];
		}
	}

	/// <summary>
	/// When the pointer exits our button
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		if (hasHoverState)
		{
			SetColorTheme(null);
		}
	}
}
