using UnityEngine;
using UnityEngine.EventSystems;

namespace Battlehub.UIControls
{
    /// <summary>
    /// Adds the ability to bind any data class with visible item generation (e.g. binding data to text component text field).
    /// </summary>
    /// <param name="container">Visible RectTransform. Usually contains text components.</param>
    /// <param name="item">Data object that should be used as a data source.</param>
    public delegate void DataBindAction(RectTransform container, object item);

    /// <summary>
    /// Adds the ability two handle events that involves the container
    /// </summary>
    /// <param name="sender">Container</param>
    /// <param name="eventData">Event data</param>
    public delegate void VirtualizingItemEventHandler(VirtualizingItemContainer sender, PointerEventData eventData);
}
