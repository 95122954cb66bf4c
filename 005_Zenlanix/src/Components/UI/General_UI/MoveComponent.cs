/*
 * Moves a RectTransform between a stored start position and that position plus an offset.
 */
using UnityEngine;

namespace Components.UI.General_UI
{
    public class MoveComponent : MonoBehaviour
    {
        [SerializeField] private Vector3 moveVector;
        [SerializeField] private Vector3 startPos;
        [SerializeField] private RectTransform rect;

        public void MovePosition()
        {
            rect.anchoredPosition = startPos + moveVector;
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset, which snaps rect back to startPos there.
        /// </summary>
        public void Reset()
        {
            rect.anchoredPosition = startPos;
        }
    }
}
