/*
 * Stores a RectTransform's full layout in serialized fields and writes it back on demand.
 * FillParams is run from the inspector context menu to capture the current values. Reading
 * GetSizeDeltaAndSetParams reapplies every stored value and returns the stored size.
 */
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    [RequireComponent(typeof(RectTransform))]
    public class RectTransformParamsSetter : MonoBehaviour
    {
        [SerializeField] private Vector3 _localPosition;
        [SerializeField] private Vector2 _anchoredPosition;
        [SerializeField] private Vector2 _sizeDelta;
        [SerializeField] private Vector2 _anchorMin;
        [SerializeField] private Vector2 _anchorMax;
        [SerializeField] private Vector2 _pivot;
        [SerializeField] private Vector3 _scale;
        [SerializeField] private Quaternion _rotation;

        /// <summary>
        /// Reading this property has a side effect: it overwrites the RectTransform before
        /// returning _sizeDelta.
        /// </summary>
        public Vector2 GetSizeDeltaAndSetParams
        {
            get
            {
                SetParams();
                return _sizeDelta;
            }
        }

        /// <summary>
        /// Calls GetComponent on every access. RequireComponent ensures the component exists.
        /// </summary>
        private RectTransform _rectTransform => gameObject.GetComponent<RectTransform>();

        [ContextMenu("FillParams")]
        private void FillParams()
        {
            var rectTransform = _rectTransform;
            _localPosition = rectTransform.localPosition;
            _anchorMin = rectTransform.anchorMin;
            _anchorMax = rectTransform.anchorMax;
            _pivot = rectTransform.pivot;
            _anchoredPosition = rectTransform.anchoredPosition;
            _sizeDelta = rectTransform.sizeDelta;
            _rotation = rectTransform.localRotation;
            _scale = rectTransform.localScale;
        }

        /// <summary>
        /// Anchors and pivot are set before anchoredPosition and sizeDelta because those two values
        /// are measured relative to them. anchoredPosition comes after localPosition, so the final
        /// x and y come from anchoredPosition and only z comes from _localPosition.
        /// </summary>
        private void SetParams()
        {
            var rectTransform = _rectTransform;
            rectTransform.localPosition = _localPosition;
            rectTransform.anchorMin = _anchorMin;
            rectTransform.anchorMax = _anchorMax;
            rectTransform.pivot = _pivot;
            rectTransform.anchoredPosition = _anchoredPosition;
            rectTransform.sizeDelta = _sizeDelta;
            rectTransform.localRotation = _rotation;
            rectTransform.localScale = _scale;
        }
    }
}
