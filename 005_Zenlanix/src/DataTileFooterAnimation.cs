/*
 * Pointer enter, exit and click hooks for a data tile footer. Awake throws if the footer reference
 * was not assigned in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
public class DataTileFooterAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    #region Serialized Fields
    [SerializeField]
    private DataTileFooterComponent dataTileFooter;
    #endregion
    #region Constants
    private const float AnimationDelay = 5.0f;
    #endregion
    #region MonoBehaviour Events
    private void Awake()
    {
        if (dataTileFooter == null)
        {
            // Throwing in Awake surfaces a missing inspector link as soon as the object loads.
            throw new ArgumentNullException("dataTileFooter was null on Awake");
        }
    }
    #endregion
    #region IPointerEvents
    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    public void OnPointerExit(PointerEventData eventData)
    {
    }
    public void OnPointerClick(PointerEventData eventData)
    {
    }
    #endregion
}
