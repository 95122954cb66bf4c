/*
 * Holds the object currently being dragged among the items below it.
 */
using UnityEngine;

public class DragContainer : MonoBehaviour
{
    public GameObject ObjectBeingDragged { get; set; }

    private void Awake()
    {
        ObjectBeingDragged = null;
    }
}
