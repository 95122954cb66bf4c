/*
 * Lets the user drag another GameObject by pressing on this one. Pointer down records where the
 * object and the mouse were, and each LateUpdate until pointer up moves the object by the mouse's
 * offset since then; pointer enter and exit do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zenlanix.Components.UI
{
    public class DragHandle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private GameObject objectToDrag;

        private Vector3 objectStartPosition;
        private Vector3 mouseStartPosition;
        private bool dragging;

        public void OnPointerDown(PointerEventData eventData)
        {
            dragging = true;
            objectStartPosition = objectToDrag.transform.position;
            mouseStartPosition = Input.mousePosition;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {

        }

        public void OnPointerExit(PointerEventData eventData)
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            dragging = false;
        }

        private void LateUpdate()
        {
            if (dragging)
            {
                // E.g. press at (100,200) with the mouse now at (130,180) gives an offset of
                // (30,-20), which is added to the recorded start position.
                Vector3 offset = Input.mousePosition - mouseStartPosition;
                objectToDrag.transform.position = objectStartPosition + offset;
            }
        }
    }
}
