/*
 * Closes a popup when the user clicks outside it. The object makes itself the selected UI object
 * on enable and on every pointer enter or exit, while tracking whether the pointer is inside. When
 * selection moves away, OnDeselect deactivates the object, but only if the pointer was outside.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OutsideClickComponent: MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDeselectHandler
{
    #region Private

    private bool pointerOutside = true;

    #endregion

    #region MonoBehaviour

    private void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }

    #endregion

    #region IPointerEnterHandler implementation
    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerOutside = false;
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }
    #endregion

    #region IPointerExitHandler implementation
    public void OnPointerExit(PointerEventData eventData)
    {
        pointerOutside = true;
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }
    #endregion

    #region IDeselectHandler implementation
    public void OnDeselect(BaseEventData eventData)
    {
        if (pointerOutside)
        {
            Close();
        }
    }
    #endregion

    /// <summary>
    /// Subclasses can override this to close in another way than deactivating the object.
    /// </summary>
    protected virtual void Close()
    {
        this.gameObject.SetActive(false);
    }
}
