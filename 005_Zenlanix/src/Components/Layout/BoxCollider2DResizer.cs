using UnityEngine;

namespace Components.Layout
{
    /// <summary>
    /// Updates the size of the component attached to this gameobject
    /// with the size of the RectTransform also attached to this gameobject
    /// 
    ///     On validate
    ///         recttransform = component
    ///         boxcollider2d = component
    ///     
    /// </summary>
    public class BoxCollider2DResizer : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private BoxCollider2D _collider;

        void OnValidate()
        {
            // Both components must be on this object: TryGetComponent overwrites the serialized
            // fields, with null when one is missing.
            TryGetComponent(out _rectTransform);
            TryGetComponent(out _collider);

            UpdateSize();
        }

        /// <summary>
        /// Only enabling and validation resize; later changes to the rect size are not tracked.
        /// </summary>
        void OnEnable()
        {
            UpdateSize();
        }

        private void UpdateSize()
        {
            _collider.size = _rectTransform.rect.size;
        }
    }
}
