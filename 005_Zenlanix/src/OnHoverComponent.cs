using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This class provides onHover behaviour for ui elements which will allow to change the color of its target images.
/// </summary>
public class OnHoverComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	#region Private
	/// <summary>
	/// Every image here gets the hover color together, and a null entry throws on hover.
	/// </summary>
	[SerializeField]
	private Image[] targetImage;

	#endregion

    #region Public
	/// <summary>
	/// Color restored when the hover ends.
	/// </summary>
    public Color originalColor = Color.white;

    /// <summary>
    /// Color used to perform hover affect.
    /// </summary>
	public Color color;

    #endregion

    #region BaseUIBehaviour

    /// <summary>
	/// A method called to execute the logic to change image color.
	/// </summary>
	public void OnHoverItem()
	{
		//apply new color
		for(int i =0; i < targetImage.Length; i++)
		{
            targetImage[i].color = color;
		}
	}

	/// <summary>
	/// A method called to execute the logic of reseting image color.
	/// </summary>
	public void OnHoverItemOut()
	{
		//set original color
		for(int i =0; i < targetImage.Length; i++)
		{
			targetImage[i].color = originalColor;
		}
	}
	#endregion

	#region IPointerEnterHandler implementation

	/// <summary>
	/// The pointer events only forward to the public methods, so the same color change can also be
	/// driven by hand.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		OnHoverItem();
	}

	#endregion

	#region IPointerExitHandler implementation

	public void OnPointerExit(PointerEventData eventData)
	{
		OnHoverItemOut();
	}

	#endregion
}
