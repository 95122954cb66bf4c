/*
 * Stores a horizontal and a vertical alignment choice and converts it into the PDF library's
 * string and graphic alignment values, or into an object's position on a page. For values outside
 * the enums, the string and graphic getters fall back to a default. The position calculation
 * throws ArgumentOutOfRangeException for such values instead.
 */
using System;
using Xfinium.Pdf.Graphics;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{
    [Serializable]
    public struct ModuleAlignment
    {
        public enum HorizontalAlignment
        {
            left,
            center,
            right
        }

        public enum VerticalAlignment
        {
            top,
            center,
            bottom
        }

        [SerializeField] public HorizontalAlignment horizontalAlignment;
        [SerializeField] public VerticalAlignment verticalAlignment;
        

        /// <summary>
        /// Maps left, center and right directly. An out-of-range value falls back to Left.
        /// </summary>
        public PdfStringHorizontalAlign GetPdfStringHorizontalAlignment()
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.center :
                    return PdfStringHorizontalAlign.Center;
                case HorizontalAlignment.left :
                    return PdfStringHorizontalAlign.Left;
                case HorizontalAlignment.right :
                    return PdfStringHorizontalAlign.Right;
            }

            return PdfStringHorizontalAlign.Left;
        }

        /// <summary>
        /// center maps to Middle. An out-of-range value falls back to Bottom, unlike the graphic
        /// getter, which falls back to Near.
        /// </summary>
        public PdfStringVerticalAlign GetPdfStringVerticalAlignment()
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.center :
                    return PdfStringVerticalAlign.Middle;
                case VerticalAlignment.top :
                    return PdfStringVerticalAlign.Top;
                case VerticalAlignment.bottom :
                    return PdfStringVerticalAlign.Bottom;
            }
            return PdfStringVerticalAlign.Bottom;
        }

        /// <summary>
        /// Graphic alignment uses near and far instead of left and right: left is Near and right is
        /// Far. Any other value falls back to Near.
        /// </summary>
        public PdfGraphicAlign GetPdfGraphicHorizontalAlignment()
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.center :
                    return PdfGraphicAlign.Center;
                case HorizontalAlignment.left :
                    return PdfGraphicAlign.Near;
                case HorizontalAlignment.right :
                    return PdfGraphicAlign.Far;
            }

            return PdfGraphicAlign.Near;
        }

        /// <summary>
        /// top is Near and bottom is Far. Out-of-range values fall back to Near, the top.
        /// </summary>
        public PdfGraphicAlign GetPdfGraphicVerticalAlignment()
        {
            switch (verticalAlignment)
            {
                case VerticalAlignment.center :
                    return PdfGraphicAlign.Center;
                case VerticalAlignment.top :
                    return PdfGraphicAlign.Near;
                case VerticalAlignment.bottom :
                    return PdfGraphicAlign.Far;
            }
            return PdfGraphicAlign.Near;
        }
        
        /// <summary>
        /// Returns the object's corner offset with y growing downward: top gives 0 and bottom gives
        /// page height minus object height. Example: page 600 by 800, object 200 by 100, center and
        /// bottom, margins left 20, right 10, top 5, bottom 15. Then x = 300 - 100 + 20 - 10 = 210
        /// and y = 800 - 100 + 5 - 15 = 690. With no margins, no offset is applied.
        /// </summary>
        public Vector2 GetPositionOnPage(Vector2 pageDimensions, Vector2 objectDimensions, Margins margins = null)
        {
            var resultPosition = new Vector2();
            
            //Horizontal
            var pageHorizontal = pageDimensions.x;
            var objectHorizontal = objectDimensions.x;
            
            switch (horizontalAlignment)
            {
                
                case HorizontalAlignment.left:
                    resultPosition.x = 0;
                    break;
                
                case HorizontalAlignment.center:
                    resultPosition.x =  (pageHorizontal / 2) - (objectHorizontal / 2);
                    break;
                
                case HorizontalAlignment.right:
                    resultPosition.x = pageHorizontal - objectHorizontal;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Margins shift the object rather than shrink the area. Left is added and right
            // subtracted whatever the alignment, so equal left and right margins cancel out.
            if (margins != null)
            {
                resultPosition.x += (float)margins.left;
                resultPosition.x -= (float)margins.right;
            }
            
            //Vertical
            var pageVertical = pageDimensions.y;
            var objectVertical = objectDimensions.y;

            switch (verticalAlignment)
            {
                case VerticalAlignment.top:
                    resultPosition.y = 0;
                    break;
                
                case VerticalAlignment.center:
                    resultPosition.y =  (pageVertical / 2) - (objectVertical / 2);
                    break;
                
                case VerticalAlignment.bottom:
                    resultPosition.y = pageVertical - objectVertical;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // Top is added and bottom subtracted whatever the alignment. A top-aligned object with
            // top 5 and bottom 15 therefore lands at y = -10.
            if (margins != null)
            {
                resultPosition.y += (float)margins.top;
                resultPosition.y -= (float)margins.bottom;
            }
            
            return resultPosition;
        }
    }
}
