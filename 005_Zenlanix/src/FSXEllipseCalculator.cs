using UnityEngine;
using System.Collections.Generic;
using Zenlanix.Tools;
using FSXMath;
using Zenlanix.Utilities.Geometry;

/// <summary>
/// Encloses every point. It estimates a primary direction, measures the largest extents along it
/// and across it, adds padding, then grows the radii until all points fit.
/// </summary>
public class FSXEllipseCalculator : IEllipseCalculator
{
    /// <summary>
    /// Iterate through each point so as to find the extreme ellipse
    /// that encompasses all of the input points. Specifically,
    /// we pay attention to the points found along the major and minor axes.
    /// </summary>
    /// <param name="points"></param>
    /// <returns>The ellipse that encloses the points.</returns>
    public Ellipse CalculateEllipse(IList<Vector2> points)
    {
        var ellipse = new Ellipse(default(Vector2), 0f);

        var center = PointDataMath.CenterPoint(points);
        var rotationUnit = Vector2.zero;

        // Calculate the major axis unit of all of the points by cumulatively averaging all of the points
        // Note that, for ellipses, we can take the absolute value of the problem. Hence, 
        // we enforce the y-axis to all be positive to make sure that an erroneous orientation
        // does not result because of cumulative averaging 
        // (e.g. averaging when you have abs(x) and x, with x as a direction vector, get you essentially nothing!)
        for (int i = 0; i < points.Count; i++)
        {
            // Weight 1/(i+1) makes this a running mean: the third point moves the estimate one
            // third of the way toward itself.
            var cumulativeWeight = 1.0f / (1.0f * (i + 1.0f));
            var pointRelativeToCenter = points[i] - center;

            // For prevention of divide by zero (point equivalent to center, but a point nonetheless)
            if (pointRelativeToCenter.x != 0 || pointRelativeToCenter.y != 0)
            {
                // Flipping onto y ≥ 0 makes opposite points along the same line reinforce each
                // other instead of cancelling.
                if (pointRelativeToCenter.y < 0)
                {
                    pointRelativeToCenter = -pointRelativeToCenter;
                }

                var rotationDif = pointRelativeToCenter - rotationUnit;
                rotationUnit += cumulativeWeight * (rotationDif);
                rotationUnit = rotationUnit.normalized;
            }
        }

        //Set the rotation to be that of the cumulative average of all the points, set to represent the rotation direction. "Rotation direction" is an important term because, although both y and negative y are along the same line, they do not denote the same direction!
        ellipse.SetRotationDir(rotationUnit.normalized);

        // Calculate the (absolute) max points in the opposing major axis directions
        var maxVect = center;
        var maxima = 0.0f;
        var absMaxVect = center;
        var absMaxima = 0.0f;
        for (int i = 0; i < points.Count; i++)
        {
            float distance = Vector2.Dot(points[i] - center, ellipse.PrimaryAxisDirection);
            // Points on the positive and negative sides are tracked separately, giving the
            // farthest point at each end of the axis.
            if (distance >= 0)
            {
                if (distance > maxima)
                {
                    maxima = distance;
                    maxVect = points[i];
                }
            }
            else
            {
                if (Mathf.Abs(distance) > absMaxima)
                {
                    absMaxima = Mathf.Abs(distance);
                    absMaxVect = points[i];
                }
            }
        }

        //We want to average the cumulative unit vector from center with the difference between the two extreme opposing points.
        //This will make the ellipse compensate on being skewed to any one direction.
        Vector2 primaryAxisOpposingVector = maxVect - absMaxVect;
        primaryAxisOpposingVector = primaryAxisOpposingVector.normalized;

        //Avg the two above vectors:
        ellipse.PrimaryAxisDirection = (.5f) * (rotationUnit + primaryAxisOpposingVector);
        ellipse.SetRotationDir((ellipse.PrimaryAxisDirection).normalized);

        //Secondary axis is perpendicular to the primary axis.
        Vector2 secondaryAxisUnit = new Vector2(-ellipse.PrimaryAxisDirection.y, ellipse.PrimaryAxisDirection.x);

        // Calculate the radius along the major axis
        ellipse.RadiusPrimary = 0.0f;
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 pointRelativeToCenter = points[i] - center;
            ellipse.RadiusPrimary = Mathf.Max(ellipse.RadiusPrimary, Mathf.Abs(Vector2.Dot(pointRelativeToCenter, ellipse.PrimaryAxisDirection)));
        }
        // The 3-unit padding also keeps the radii above zero for the divisions below.
        ellipse.RadiusPrimary += 3f; // Add sufficient padding around the primary radius

        // Calculate the radius along the minor axis
        ellipse.RadiusPerp = 0.0f;
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 pointRelativeToCenter = points[i] - center;
            float minor_1 = Mathf.Abs(Vector2.Dot(pointRelativeToCenter, secondaryAxisUnit));
            ellipse.RadiusPerp = Mathf.Max(ellipse.RadiusPerp, minor_1);

        }
        ellipse.RadiusPerp += 3f; // Add sufficient padding around the perpendicular radius

        // Fine tune and improve the ellipse size to reach the max/min points in all directions
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 norm = points[i] - center;
            float major_1 = Mathf.Abs(Vector2.Dot(norm, ellipse.PrimaryAxisDirection));
            float minor_1 = Mathf.Abs(Vector2.Dot(norm, secondaryAxisUnit));
            float major1_norm = major_1 / ellipse.RadiusPrimary;
            major1_norm = Mathf.Clamp(major1_norm, 0, 1);
            float major1_perp = Mathf.Abs(ellipse.RadiusPerp * Mathf.Sin(Mathf.Acos(major1_norm)));
            // A point that sits outside the ellipse near the end of the primary axis (more than
            // 85% of the radius) stretches the primary radius.
            if (minor_1 > major1_perp && major1_norm > 0.85f)
                ellipse.RadiusPrimary *= major1_norm / 0.85f;
        }

        // The perpendicular data should be updated again
        for (int i = 0; i < points.Count; i++)
        {
            Vector2 pt = points[i] - center;
            float major_pt = Mathf.Abs(Vector2.Dot(pt, ellipse.PrimaryAxisDirection));
            float minor_pt = Mathf.Abs(Vector2.Dot(pt, secondaryAxisUnit));
            float major_norm = major_pt / ellipse.RadiusPrimary;
            major_norm = Mathf.Clamp(major_norm, 0, 1);
            float minor_1 = Mathf.Abs(ellipse.RadiusPerp * Mathf.Sin(Mathf.Acos(major_norm)));
            // Scales the perpendicular radius so that each point lies on or inside the ellipse at
            // its primary-axis position.
            if (minor_pt > minor_1)
                ellipse.RadiusPerp *= minor_pt / minor_1;
        }

        return ellipse;
    }
}
