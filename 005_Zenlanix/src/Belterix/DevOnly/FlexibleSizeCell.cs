/*
 * Holds the per-cell settings that FlexibleSizeLayout reads when it sizes and places a child
 * RectTransform: the target, a scale that multiplies the layout's size, and a padding that
 * multiplies the computed position. IsScaleDirty is a flag shared with the layout. OnValidateScale
 * sets it, and FlexibleSizeLayout.OnCellsChanged clears it.
 */
using System;
using UnityEngine;
using UniRx;
using Sirenix.OdinInspector;

namespace Belterix.DevOnly
{
    [Serializable]
    public class FlexibleSizeCell
    {
        public IObservable<Tuple<FlexibleSizeCell, Vector2>> OnScaleChangeObservable
        {
            get
            {
                return _onScaleChangeSubject.AsObservable();
            }
        }

        public RectTransform Target
        {
            get
            {
                return _target;
            }
        }

        public Vector2 Scale
        {
            get
            {
                return _scale;
            }
        }

        public Vector2 Padding
        {
            get
            {
                return _padding;
            }
        }

        [SerializeField]
        private RectTransform _target;
        [SerializeField]
        private Vector2 _padding = Vector2.one;
        [SerializeField]
        private Vector2 _scale = Vector2.one;

        private Subject<Tuple<FlexibleSizeCell, Vector2>> _onScaleChangeSubject = new Subject<Tuple<FlexibleSizeCell, Vector2>>();
        public bool IsScaleDirty;

        /// <summary>
        /// Marks the cell dirty and always returns true. The flag stays set until the layout's
        /// OnCellsChanged clears it.
        /// </summary>
        protected bool OnValidateScale()
        {
            IsScaleDirty = true;
            return true;
        }
    }
}
