/*
 * Shows a highlight object while the pointer is over this UI element and hides it when the pointer
 * leaves. Awake throws at once if the highlight is unassigned, so a missing reference surfaces on
 * load rather than on first hover.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnHoverImageComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Private

    [SerializeField]
    private GameObject highlightImage;

    #endregion

    #region Monobehaviour
	private void Awake()
    {
        if (highlightImage == null) throw new System.NullReferenceException("highlightImage was null on Awake!");
    }
	#endregion

    #region Private
	private void ChangeHoverState(bool isActive)
    {
        highlightImage.SetActive(isActive);
    }
	#endregion

	#region IPointerEnterHandler implementation
	public void OnPointerEnter(PointerEventData eventData)
	{
		ChangeHoverState(true);
	}
	#endregion

	#region IPointerExitHandler implementation
	public void OnPointerExit(PointerEventData eventData)
	{
		ChangeHoverState(false);
	}
	#endregion
}
