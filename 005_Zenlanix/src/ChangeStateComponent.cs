using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChangeStateComponent : MonoBehaviour
{
	#region Variables

	[SerializeField] private Color activeColor = default;
	[SerializeField] private Color inActiveColor = default;
	[SerializeField] private Sprite activeSprite = default;
	[SerializeField] private Sprite inActiveSprite = default;
	[SerializeField] private TMP_Text clubName = default;
	[SerializeField] private Image clubButtonImage = default;

	#endregion

	#region Public Methods

	/// <summary>
	/// Switch the sprite based on the value of the given parameter.
	/// </summary>
	/// <param name="isActive">Value to indicate the next sprite.</param>
	public void SwitchSprite(bool isActive)
	{
		// Sprite and text color are switched separately; callers must invoke both to keep them
		// consistent.
		clubButtonImage.sprite = isActive ? activeSprite : inActiveSprite;
	}

	/// <summary>
	/// Switch text color based on the given parameter.
	/// </summary>
	/// <param name="isActive">Value to indicate the next text color.</param>
	public void SwitchTextColor(bool isActive)
	{
		// Uses the serialized colors; defaults are fully transparent black.
		clubName.color = isActive ? activeColor : inActiveColor;
	}

	#endregion
}
