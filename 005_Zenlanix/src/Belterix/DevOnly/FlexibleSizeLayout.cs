/*
 * Sizes and places child RectTransforms as fractions of this object's rect, in edit mode as well
 * as play mode because of ExecuteAlways. Awake first caches the RectTransform and moves its pivot
 * to the bottom-left corner, then calls Draw to walk the cell list. For each cell, the target's
 * size is the layout size times the cell's scale. Its local position is chosen per axis from its
 * anchorMin and then multiplied by the cell's padding. Gizmos outline every cell target in the
 * scene view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using Sirenix.OdinInspector;

namespace Belterix.DevOnly
{
    [ExecuteAlways]
    public class FlexibleSizeLayout : UIBehaviour
    {
        [SerializeField]
        private List<FlexibleSizeCell> _cells;
        private RectTransform _rectTransform;

        protected override void Awake()
        {
            base.Awake();
            GetRectAndSetPivot();
            Draw();
        }

        /// <summary>
        /// Must run before Draw, because Draw returns early while the cached RectTransform is null.
        /// </summary>
        protected void GetRectAndSetPivot()
        {
            TryGetComponent(out _rectTransform);
            _rectTransform.pivot = Vector2.zero;
        }

        /// <summary>
        /// Clears the dirty flag on the first dirty cell only, leaving any later dirty cells set,
        /// and always returns true.
        /// </summary>
        protected bool OnCellsChanged()
        {
            foreach (var cell in _cells)
            {
                if (cell.IsScaleDirty)
                {
                    cell.IsScaleDirty = false;
                    break;
                }
            }

            return true;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;

            foreach (var cell in _cells)
            {
                // Each box is centred on the target's world position and sized by its rect size
                // times its lossy scale, so it follows parent scaling.
                Gizmos.DrawWireCube(cell.Target.position, cell.Target.rect.size * (Vector2)cell.Target.lossyScale);
            }
        }
        protected void Draw()
        {
            if (_rectTransform == null)
            {
                return;
            }

            var size = _rectTransform.rect.size;

            foreach (var cell in _cells)
            {
                if (cell.Target == null)
                {
                    continue;
                }

                // Component-wise product: a 400x200 layout with scale (0.5, 0.25) gives a 200x50
                // cell.
                var newSize = size * cell.Scale;
                cell.Target.sizeDelta = newSize;

                var position = Vector2.zero;
                var pivot = cell.Target.pivot;
                var anchor = new Vector2(cell.Target.anchorMin.x, cell.Target.anchorMin.y);

                // Only anchor values of exactly 0, 0.5 or 1 are matched, and any other value
                // leaves that axis at 0. For example, with a 400-wide layout, a 200-wide cell,
                // anchor x 1 and pivot x 0.5, x becomes 400 - 0.5 * 200 = 300.
                switch (anchor.x)
                {
                    case 0:
                        position.x = pivot.x * cell.Target.sizeDelta.x; break;
                    case 0.5f:
                        position.x = 0.5f * size.x; break;
                    case 1:
                        position.x = size.x - pivot.x * cell.Target.sizeDelta.x; break;
                }
                switch (anchor.y)
                {
                    case 0:
                        position.y = pivot.y * cell.Target.sizeDelta.y; break;
                    case 0.5f:
                        position.y = 0.5f * size.y; break;
                    case 1:
                        position.y = size.y - pivot.y * cell.Target.sizeDelta.y; break;
                }

                // Padding scales the position, not the size. With the default of one, the offset
                // computed above is kept.
                position.x *= cell.Padding.x;
                position.y *= cell.Padding.y;

                cell.Target.SetLocalPositionAndRotation(position, Quaternion.identity);
            }
        }
    }
}
