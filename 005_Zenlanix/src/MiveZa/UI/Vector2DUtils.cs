/*
 * Provides 2D geometry helpers: rotating a vector by degrees, an even-odd test for whether a point
 * is inside a closed polygon, and finding the nearest point on the polygon's outline. The
 * nearest-point search checks every edge, including the edge from the last point back to the
 * first.
 */
using UnityEngine;

namespace MiveZa.UI
{
    public class Vector2DUtils
    {
        public static Vector2 RotateVector2D(Vector2 xIn, float fAngle)
        {
            // The angle is negated, so positive degrees turn clockwise: rotating (1, 0) by 90
            // gives (0, -1).
            float fCos = Mathf.Cos(-fAngle * Mathf.Deg2Rad);
            float fSin = Mathf.Sin(-fAngle * Mathf.Deg2Rad);

            return new Vector2(xIn.x * fCos - xIn.y * fSin,
                xIn.y * fCos + xIn.x * fSin);
        }

        // https://www.eecs.umich.edu/courses/eecs380/HANDOUTS/PROJ2/InsidePoly.html
        // http://geomalgorithms.com/a03-_inclusion.html
        // NB the function extracts X from Vector2 - hence 2D only (not a polygon test as a Vector3 term wouldn't be an option to do this)
        // Code: https://forum.unity.com/threads/how-do-i-check-if-a-point-is-within-the-polygon.511257/

        public static bool IsPointInsideClosedPolyline(Vector2 xPt, Vector2[] aPoints)
        {
            int fNumPoly = aPoints.Length;
            if (fNumPoly < 3)
            {
                return false;
            }

            // Flips between 0 and 1 for each edge crossed by a ray from the point towards +x; an
            // odd number of crossings means the point is inside.
            int WindNo = 0;

            for (int i = 0; i < fNumPoly; i++)
            {
                Vector2 point_i = aPoints[i];
                Vector2 point_i1 = aPoints[(i + 1) % fNumPoly]; // point i+1

                // and test for intersection
                if (xPt.y <= Mathf.Max(point_i.y, point_i1.y) &&
                    xPt.y > Mathf.Min(point_i.y, point_i1.y) &&
                    xPt.x <= Mathf.Max(point_i.x, point_i1.x) &&
                    point_i.y != point_i1.y)
                {
                    // The y range is half-open, so a vertex shared by two edges counts once.
                    // Horizontal edges are excluded, which keeps this division from dividing by
                    // zero. Example: for the square (0,0),(2,0),(2,2),(0,2), point (1,1) crosses
                    // only the right edge and gives true, while point (3,1) crosses none.
                    float xinters = (xPt.y - point_i.y) * (point_i1.x - point_i.x) / (point_i1.y - point_i.y) + point_i.x;
                    if (point_i.x == point_i1.x || xPt.x <= xinters)
                    {
                        WindNo = 1 - WindNo;
                    }
                }
            }

            if (WindNo == 0)
            {
                return false;
            }

            return true;
        }

        // Our closest point on a closed polyline is the closest on a line segment 
        // that makes up that closed poly

        public static Vector2 GetClosestPointOnClosedPolyline(Vector2 xPt, Vector2[] aPoints)
        {
            int fNumPoly = aPoints.Length;
            // An empty array yields (0, 0); a single point is returned as it is.
            if (fNumPoly == 0)
            {
                return Vector2.zero;
            }

            if (1 == fNumPoly)
            {
                return aPoints[0];
            }

            Vector2 xBestPt = Vector2.zero;
            float fMinDist = float.MaxValue;

            for (int i = 0; i < fNumPoly; i++)
            {
                Vector2 point_i = aPoints[i];
                Vector2 point_i1 = aPoints[(i + 1) % fNumPoly]; // point i+1

                // and test for intersection
                Vector2 xClosest = Vector2.zero;
                float fDist = GetClosestPtOnLineSegment(xPt, point_i, point_i1, out xClosest);
                // The strict comparison keeps the first edge reached when two distances tie.
                if (fDist < fMinDist)
                {
                    fMinDist = fDist;
                    xBestPt = xClosest;
                }
            }

            return xBestPt;
        }

        public static float GetClosestPtOnLineSegment(Vector2 xTestPt, Vector2 xStart, Vector2 xEnd, out Vector2 xClosest)
        {
            // From:  http://www.gamedev.net/topic/444185-clamp-point-to-line/

            Vector2 xL = xEnd - xStart;
            // Projects the point onto the segment and clamps t to 0..1. Example: segment
            // (0,0)-(4,0) with point (1,3) gives t = 0.25 and distance 3. Point (6,1) gives t =
            // 1.5, which is clamped to 1, so the closest point is (4,0).
            float fT = Vector2.Dot(xTestPt - xStart, xL) / Vector2.Dot(xL, xL);
            fT = Mathf.Clamp01(fT);

            xClosest = xStart + xL * fT;
            return (xClosest - xTestPt).magnitude;
        }
    }
}
