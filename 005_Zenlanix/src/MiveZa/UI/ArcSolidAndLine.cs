using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI
{
    // A helper to take the 2 arcs with >0 value used to indicate
    // the angle of club attack and loft
    // the solid arc shows the club value
    // the line arc may have the angle extended - from the UI point of view  simply to represent 
    // the same visual width as the angle of attack
    public class ArcSolidAndLine
    {
        // Handle setting the fill amount value
        // and scale for the 2
        // images

        private const string ErrorMessage = "Error - this code only supports 360 radial fill images at the moment";

        /// <summary>
        /// Returns the point just beyond the end of the line arc, in the parent space of the solid
        /// arc. Only the absolute angle sets the fill, and its sign only chooses the mirroring. For
        /// example, -90 degrees with 10 extra gives a solid fill of 0.25, a line fill of 0.2778,
        /// and a marker at -102 degrees.
        /// </summary>
        public static Vector2 HelperSetArcAndLine(Image xSolidArc, Image xLineArc, float fAngle, float fExtraAngleForLineArc,
            bool bMirrorInHoriz = false, bool verticalMirror = false)
        {
            float fAbsAngle = Mathf.Abs(fAngle);

            // 360 image so just need to divide the angle by 360 (no need to rotate it)

            // We assume these are a 360 type of image so we don't handle any other type

            float fFillAmount = Mathf.Clamp01(fAbsAngle / 360.0f);
            // Angles of 360 or more show a full circle.
            xSolidArc.fillAmount = fFillAmount;

            Vector3 xScale = new Vector3(1.0f, 1.0f, 1.0f);
            // A negative angle with horizontal mirroring flips x; otherwise it flips y.
            if (bMirrorInHoriz)
            {
                // we flip horizontally (left right)
                if (fAngle < 0.0f)
                    xScale.x = -1.0f;
            }
            else
            {
                // We flip verticaly (up down)
                if (!verticalMirror)
                {
                    if (fAngle < 0.0f)
                        xScale.y = -1.0f;
                }
                else
                {
                    // With verticalMirror the flip is reversed, so a positive angle flips y and a
                    // negative angle does not.
                    xScale.y = (fAngle < 0.0f) ? 1 : -1;
                }
            }

            // Only the solid arc is mirrored here; the line arc keeps its own scale.
            xSolidArc.transform.localScale = xScale;

            // THe 2nd image is drawn a little larger
            fFillAmount = Mathf.Clamp01((fAbsAngle + fExtraAngleForLineArc) / 360.0f);
            xLineArc.fillAmount = fFillAmount;

            // BUT it must be an arc IN FRONT of the other one (the solid arc might be covered if the line arc is drawn straight over it)
            // so we take the larger angle - and we have to check the sign - we indicate if it is making it larger towards
            // the start or end of the arc
            float fExtendedAngle = Mathf.Sign(fAngle) * (fAbsAngle + fExtraAngleForLineArc + 2.0f);

            // We also need to know where the rotation occurs on the arc - we use that
            // to work out where the next point is for the line arc to go (just outside the angle)
            return CalcArcPos(xLineArc, fExtendedAngle, xSolidArc.rectTransform);
        }


        // The fill amount indicates a translated portion of the arc (with a rotation) - this helper
        // works out the middle of that rotated part of the arc and returns the
        // normalized point

        public static Vector2 CalcArcPos(Image xImage, float fAngle, RectTransform xOptionalParent = null)
        {
            // We need to include the offsets if the parent has them
            Vector2 xPt = new Vector2(xImage.rectTransform.localPosition.x, xImage.rectTransform.localPosition.y);
            if (null != xOptionalParent)
            {
                xPt.x += xOptionalParent.localPosition.x;
                xPt.y += xOptionalParent.localPosition.y;
            }

            // find the center of the circle (the blue part is only a portion of the circle)
            Vector2 xCenter = xPt + xImage.rectTransform.rect.center;

            // This is not rectangular - hence the cases below
            float fRadius = 0.5f * Mathf.Max(xImage.rectTransform.rect.width, xImage.rectTransform.rect.height);

            // The fill origin is read as a 360 radial origin, so images that use other fill
            // methods give a meaningless start direction.
            Image.Origin360 eOrigin = (Image.Origin360) xImage.fillOrigin;

            // Unit vector pointing to where the fill starts; it defaults to the right.
            Vector2 xPos = new Vector2(1.0f, 0.0f);
            switch (eOrigin)
            {
                case Image.Origin360.Bottom:
                {
                    xPos.x = 0.0f;
                    xPos.y = -1.0f;
                    break;
                }
                case Image.Origin360.Right:
                {
                    xPos.x = 1.0f;
                    xPos.y = 0.0f;
                    break;
                }
                case Image.Origin360.Top:
                {
                    xPos.x = 0.0f;
                    xPos.y = 1.0f;
                    break;
                }
                case Image.Origin360.Left:
                {
                    xPos.x = -1.0f;
                    xPos.y = 0.0f;
                    break;
                }
            }

            // Rotates clockwise by the angle, because RotateVector2D negates it.
            xPos = Vector2DUtils.RotateVector2D(xPos, fAngle);


            // The radius is half the larger side, so on a non-square rect the point lands on the
            // circle that encloses the image.
            return xCenter + fRadius * xPos;
        }
    }
}
