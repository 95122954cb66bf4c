/*
 * Rect helpers for scaling a rect about its center and for intersecting two rects.
 */
using UnityEngine;

namespace Utils
{
    public static class RectExtensions
    {
        /// <summary>
        /// Useful for vfx like muzzleflash scaling for instance.
        /// </summary>
        /// <param name="rect">The rect that will be scaled</param>
        /// <param name="scale">The scale value</param>
        public static Rect ScaleFromCenter(this Rect rect, float scale)
        {
            float newWidth = rect.width * scale;
            float newHeight = rect.height * scale;

            // The rect is shifted by half the size change so that its center stays put. For
            // example, (0,0,10,10) scaled by 2 becomes width 20 at x = 0 - 10/2 = -5, with the
            // center still at 5.
            float newX = rect.x - (newWidth - rect.width) / 2;
            float newY = rect.y - (newHeight - rect.height) / 2;

            return new Rect(newX, newY, newWidth, newHeight);
        }

        public static Rect RectIntersection(this Rect rect, Rect b)
        {
            var x = Mathf.Max(rect.x, b.x);
            var y = Mathf.Max(rect.y, b.y);
            var width = Mathf.Min(rect.x + rect.width, b.x + b.width) - x;
            var height = Mathf.Min(rect.y + rect.height, b.y + b.height) - y;

            // Rects that are disjoint or only touch at an edge give zero or negative extents and
            // return a zero rect at the origin.
            if (width <= 0 || height <= 0)
            {
                return new Rect(0, 0, 0, 0);
            }

            return new Rect(x, y, width, height);
        }
    }
}
