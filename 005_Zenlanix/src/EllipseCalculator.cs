/*
 * Fits an ellipse-like shape to a set of 2D points. The centre is the mean of the points. The main
 * axis is the least-squares line of y on x through that centre. Each radius is the largest
 * distance of any point from the centre, measured along that axis or along the axis at right
 * angles to it. Callers compute the centre first, then pass it with the direction from
 * CalculateBestFitDirection into the two radius methods.
 */
using System.Collections.Generic;
using UnityEngine;


public class EllipseCalculator
{
    private List<Vector2> points;
    /// <summary>
    /// This slope is used when every point shares the centre's x, so the fitted line is treated as
    /// almost vertical.
    /// </summary>
    private const float SlopeBaseValue = 10000000f;

    public EllipseCalculator(List<Vector2> points)
    {
        this.points = points;
    }

    public Vector2 CalculateCenterPoint()
    {
        var resultPoint = Vector2.zero;
        foreach (Vector2 point in points)
        {
            resultPoint += point;
        }
        // The result is the mean of all points: for example, (0,0) and (2,4) give (1,2).
        resultPoint /= points.Count;
        return resultPoint;
    }

    public Vector2 CalculateBestFitDirection(Vector2 center)
    {
        // Calculate the covariance terms
        float numerator = 0;
        foreach (Vector2 point in points)
        {
            // This is the sum of the products of the x and y deviations from the centre, which is
            // the covariance numerator of the regression slope.
            numerator += (point.x - center.x) * (point.y - center.y);
        }

        float denominator = 0;
        foreach (Vector2 point in points)
        {
            denominator += (point.x - center.x) * (point.x - center.x);
        }

        float slope;
        // The slope is the xy sum divided by the xx sum. For (0,0) and (2,4) around (1,2), the
        // numerator is (−1)(−2)+(1)(2)=4, the denominator is 1+1=2, and the slope is 2.
        if (denominator != 0)
        {
            slope = numerator / denominator;
        }
        else
        {
            slope = SlopeBaseValue;
        }

        float yIntercept = center.y - slope * center.x;
        // The line is evaluated one unit to the right of the centre, so the returned vector is (1,
        // slope), for example (1,2) above, and it is not normalized.
        float point2X = center.x + 1;
        float point2Y = slope * point2X + yIntercept;

        // Calculate the direction vector from the first point to the second point
        return (new Vector2(point2X, point2Y) - center);
    }

    public float CalculateRadiusX(Vector2 center, Vector2 bestFitDir)
    {
        // Because the maximum starts at 0, an empty list or points that all sit on the centre give
        // a radius of 0.
        var maxProj = 0f;

        // Normalize the direction vector
        Vector2 normalizedDir = bestFitDir.normalized;
        foreach (var point in points)
        {
            // The projection length equals the absolute dot product of the offset with the unit
            // axis, so points on either side of the centre count equally.
            Vector3 projectionVector = Vector3.Project(point - center, normalizedDir);
            float projectionLength = projectionVector.magnitude;
            if (projectionLength > maxProj)
            {
                maxProj = projectionLength;
            }
        }
        return maxProj;
    }

    public float CalculateRadiusY(Vector2 center, Vector2 bestFitDir)
    {
        var maxProj = 0f;
        // Rotating 90° about z gives the perpendicular axis, so (x,y) becomes (−y,x): for example,
        // (1,2) becomes (−2,1).
        Vector2 rotatedDir = Quaternion.Euler(0, 0, 90) * bestFitDir;
        Vector2 normalizedDir = rotatedDir.normalized;
        foreach (var point in points)
        {
            Vector3 projectionVector = Vector3.Project(point - center, normalizedDir);
            float projectionLength = projectionVector.magnitude;
            if (projectionLength > maxProj)
            {
                maxProj = projectionLength;
            }
        }
        return maxProj;
    }
}
