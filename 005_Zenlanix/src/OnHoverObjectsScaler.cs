/*
 * Tweens a chosen RectTransform to a uniform scale factor while the pointer hovers, and back to 1
 * when it leaves, both over the set duration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnHoverObjectsScaler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField]
	private RectTransform _objectToScale;
	[SerializeField]
	private float _scaleFactor;
	[SerializeField]
	private float _duration;
	public void OnPointerEnter( PointerEventData eventData )
	{
		_objectToScale.DOScale( _scaleFactor, _duration );
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		_objectToScale.DOScale( 1, _duration );
	}
}
