/*
 * Measures how tightly a group of shots landed. It uses the last recorded position of each enabled
 * shot, placed on the horizontal x-z plane. One path fits a bounding ellipse: the two endpoints
 * furthest apart set its long direction, centre and angle, and the widest remaining endpoint sets
 * the other half-axis; CalculateDispersion turns those into an area. A second path takes
 * population standard deviations along z and x about the mean endpoint, and feeds
 * CalculatePrecision, CalculateRange and CalculateSpray. CreateEllipse and CreateEllipseUI turn
 * axes, centre and angle back into outline points for drawing, and the class keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Extensions;
using Unity.Mathematics;
using UnityEngine;

public class FlightEllipseCalculator
{
    public float CalculateDispersion(ShotGroup shotGroup, bool isNormalized = false)
    {
        Vector2 dispersionAxis = GetDispersionAxis(shotGroup, out _, out _, isNormalized);
        // Area of the fitted ellipse, π times the two half-axes, so a group that comes back with
        // zero axes gives zero area.
        return dispersionAxis.x * dispersionAxis.y * math.PI;
    }

    public float CalculatePrecision(ShotGroup shotGroup, bool isNormalizaed = false)
    {
        Vector2 standardDeviationsFromShotGroup = GetStandardDeviationsFromShotGroup(shotGroup, out _, isNormalizaed);
        // Area of the one-standard-deviation ellipse; deviations of 2 along z and 1 along x give
        // about 6.28.
        return standardDeviationsFromShotGroup.x * standardDeviationsFromShotGroup.y * math.PI;
    }

    public float CalculateSpray(ShotGroup shotGroup, bool isNormalizaed = false)
    {
        // The y component of the deviation pair is the spread along world x.
        return GetStandardDeviationsFromShotGroup(shotGroup, out _, isNormalizaed).y;
    }

    public float CalculateRange(ShotGroup shotGroup, bool isNormalizaed = false)
    {
        // The x component of the deviation pair is the spread along world z.
        return GetStandardDeviationsFromShotGroup(shotGroup, out _, isNormalizaed).x;
    }

    public Vector2 GetDispersionAxis(ShotGroup shotGroup, out Vector3 elipseCenter, out float theta, bool isNormalized = false)
    {
        List<Vector3> shotEndpoints = GetShotEndpoints(shotGroup, isNormalized);
        // With no usable endpoints, centre, angle and axes all come back zero. A single endpoint
        // also ends at zero: the pair search then returns index 0 twice, and the equal-x test
        // below fires.
        if (shotEndpoints.Count < 1)
        {
            theta = 0;
            elipseCenter = Vector3.zero;
            return Vector2.zero;
        }
        int[] indeciesOfPositionsInGroup = GetFurthestPositionsInGroup(shotEndpoints);
        Vector3 furthestPosition1 = shotEndpoints[indeciesOfPositionsInGroup[0]];
        Vector3 furthestPosition2 = shotEndpoints[indeciesOfPositionsInGroup[1]];
        // A furthest pair that shares an x or a z value returns the same zero result, which also
        // keeps the z difference inside Atan from being zero.
        if (furthestPosition1.x == furthestPosition2.x || furthestPosition1.z == furthestPosition2.z)
        {
            theta = 0;
            elipseCenter = Vector3.zero;
            return Vector2.zero;
        }
        // The centre is the midpoint of the furthest pair, flattened to y = 0.
        elipseCenter = new Vector3(furthestPosition1.x + (furthestPosition2.x - furthestPosition1.x) / 2,
                                   0,
                                   furthestPosition1.z + (furthestPosition2.z - furthestPosition1.z) / 2);
        // Angle in degrees of the pair's direction, measured from +z toward +x; an x difference of
        // 1 and a z difference of 1 give 45.
        theta = Mathf.Atan((furthestPosition2.x - furthestPosition1.x) / (furthestPosition2.z - furthestPosition1.z)) * Mathf.Rad2Deg;

        List<Vector3> modifiedPositions = new();
        float maxSemiMajorAxis = 0f;
        for (int i = 0; i < shotEndpoints.Count; i++)
        {
            // Rotating by -theta about the centre and then subtracting the centre puts the centre
            // at the origin and lines the furthest pair up along z. The ellipse is then
            // axis-aligned.
            Vector3 modifiedPosition = RotatePointAroundPivot(shotEndpoints[i], elipseCenter, Quaternion.Euler(0, -theta, 0)) - elipseCenter;
            modifiedPositions.Add(modifiedPosition);
        }
        // Half of the furthest pair's z separation after rotation, i.e. half the longest span; it
        // is used as the z half-axis b below.
        var semiMinorAxis = Mathf.Abs(modifiedPositions[indeciesOfPositionsInGroup[1]].z - modifiedPositions[indeciesOfPositionsInGroup[0]].z) / 2;
        for (int i = 0; i < shotEndpoints.Count; i++)
        {
            // The furthest pair already sits at the ends of the z half-axis and would make the
            // denominator below zero, so it is skipped.
            if (i != indeciesOfPositionsInGroup[0] && i != indeciesOfPositionsInGroup[1])
            {
                // Solves x²/a² + z²/b² = 1 for a so that the point lies on the ellipse; a point at
                // (1, 1) with b = 2 gives a = sqrt(1 / 0.75) ≈ 1.15.
                float semiMajorAxis = Mathf.Sqrt(Mathf.Pow(modifiedPositions[i].x, 2) / (1 - Mathf.Pow(modifiedPositions[i].z, 2) / Mathf.Pow(semiMinorAxis, 2)));
                // Keeping the widest result leaves every other endpoint on or inside the ellipse.
                if (semiMajorAxis > maxSemiMajorAxis)
                {
                    maxSemiMajorAxis = semiMajorAxis;
                }
            }
        }
        // With exactly two endpoints the loop skips both and the second value stays
        // zero.
        return new Vector2(semiMinorAxis, maxSemiMajorAxis);
    }

    public Vector2 GetStandardDeviationsFromShotGroup(ShotGroup shotGroup, out Vector3 averageEndpoint, bool isNormalizaed = false)
    {
        List<Vector3> shotEndpoints;
        // The mean and the endpoint list come from one call, so both are built from the same
        // endpoints.
        averageEndpoint = GetAverageEndpoint(shotGroup, out shotEndpoints, isNormalizaed);
        return CalculateStandardDeviationFromEndpoints(shotEndpoints, averageEndpoint);
    }

    /// <summary>
    /// Population standard deviation per axis (divides by the count, not count - 1), with z in the
    /// result's x and x in its y. Example: z values 0 and 2 about a mean of 1 give squares 1 and 1,
    /// a sum of 2, 2 / 2 = 1, root 1.
    /// </summary>
    private Vector2 CalculateStandardDeviationFromEndpoints(List<Vector3> points, Vector3 average)
    {
        Vector2 differenceFromAverage = new();
        foreach (Vector3 point in points)
        {
            differenceFromAverage += new Vector2(Mathf.Pow(point.z - average.z, 2), Mathf.Pow(point.x - average.x, 2));
        }

        return new Vector2(
            Mathf.Pow(differenceFromAverage.x / points.Count, 0.5f), Mathf.Pow(differenceFromAverage.y / points.Count, 0.5f)
        );
    }

    /// <summary>
    /// Moves the point into pivot-relative space, rotates it, then shifts it back.
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Quaternion angles) => angles * (point - pivot) + pivot;

    /// <summary>
    /// Averages only x and z; y stays 0, which matches the flat centre used elsewhere.
    /// </summary>
    public Vector3 GetAverageEndpoint(ShotGroup shotGroup, out List<Vector3> shotEndpoints, bool isNormalizaed = false)
    {
        shotEndpoints = GetShotEndpoints(shotGroup, isNormalizaed);
        Vector3 average = new();
        foreach (Vector3 position in shotEndpoints)
        {
            average.x += position.x;
            average.z += position.z;
        }

        return average / shotEndpoints.Count;
    }

    /// <summary>
    /// Collects the final position of each enabled shot whose chosen list has entries;
    /// isNormalizaed picks ProjectilePositionsNormalization over ProjectilePositions. Disabled
    /// shots and null or empty lists are skipped, so the result can be shorter than Shots.
    /// </summary>
    private List<Vector3> GetShotEndpoints(ShotGroup shotGroup, bool isNormalizaed = false)
    {
        List<Vector3> shotEndpoints = new();
        for (int i = 0; i < shotGroup.Shots.Count; i++)
        {
            PerformanceShot shot = shotGroup.Shots[i];
            List<SerializableVector3> projectilePositions = isNormalizaed switch
            {
                true => shot.ProjectilePositionsNormalization,
                _ => shot.ProjectilePositions
            };
            if (shot.Enabled && projectilePositions is not null && projectilePositions.Count > 0)
            {
                // ^1 is the last element, where the recorded path ends.
                shotEndpoints.Add(projectilePositions[^1]);
            }
        }
        return shotEndpoints;
    }

    /// <summary>
    /// Finds the pair with the largest full 3D distance, y included. Removing index i after its
    /// inner loop shrinks the list from the end, so j only reaches indices below i. Each pair is
    /// therefore checked once, indices still match the caller's list, and slot 0 holds the higher
    /// index.
    /// </summary>
    private int[] GetFurthestPositionsInGroup(List<Vector3> shotEndpoints)
    {
        List<Vector3> modifiedShotEndpoints = new(shotEndpoints);

        int[] returnedIndeciesOfPositionsInGroup = new int[2];
        // Starting below any distance makes the first pair win, and later ties keep it because the
        // test is strict. With fewer than two points nothing is compared and both indices stay 0.
        float bestDistance = float.MinValue;
        for (int i = modifiedShotEndpoints.Count - 1; i >= 0; i--)
        {
            for (int j = modifiedShotEndpoints.Count - 1; j >= 0; j--)
            {
                if (i != j)
                {
                    float distance = (modifiedShotEndpoints[j] - modifiedShotEndpoints[i]).magnitude;
                    if (distance > bestDistance)
                    {
                        returnedIndeciesOfPositionsInGroup[0] = i;
                        returnedIndeciesOfPositionsInGroup[1] = j;
                        bestDistance = distance;
                    }
                }
            }
            modifiedShotEndpoints.RemoveAt(i);
        }
        return returnedIndeciesOfPositionsInGroup;
    }

    /// <summary>
    /// Builds resolution + 1 outline points in the x-z plane: a is the half-axis along x and b
    /// along z, before rotating by theta degrees about up and moving to centre (h, k).
    /// </summary>
    public Vector3[] CreateEllipse(float a, float b, float h, float k, float theta, int resolution)
    {
        Vector3[] ellipsePoints = new Vector3[resolution + 1];
        Quaternion thetaTransform = Quaternion.AngleAxis(theta, Vector3.up);
        Vector3 centerTransform = new Vector3(h, 0, k);
        for (int i = 0; i <= resolution; i++)
        {
            // The last step reaches a full turn, so the final point repeats the first and closes
            // the loop; resolution 4 gives 0, 90, 180, 270 and 360 degrees.
            float curAngle = ((float)i / (float)resolution) * 2 * Mathf.PI;
            ellipsePoints[i] = new Vector3(a * Mathf.Cos(curAngle), 0, b * Mathf.Sin(curAngle));
            ellipsePoints[i] = thetaTransform * ellipsePoints[i] + centerTransform;
        }
        return ellipsePoints;
    }

    /// <summary>
    /// Same outline as CreateEllipse, with world x and z mapped to 2D x and y.
    /// </summary>
    public Vector2[] CreateEllipseUI(float a, float b, float h, float k, float theta, int resolution)
    {
        Vector3[] outputVectors3 = CreateEllipse(a, b, h, k, theta, resolution);
        Vector2[] returnedVectors2 = new Vector2[outputVectors3.Length];
        for (int i = 0; i < returnedVectors2.Length; ++i)
        {
            returnedVectors2[i] = new Vector2(outputVectors3[i].x, outputVectors3[i].z);
        }
        return returnedVectors2;
    }

    public float GetStandardDeviationEllipseArea(float a, float b)
    {
        // Same π·a·b area formula that CalculatePrecision applies to the two deviations.
        return a * b * math.PI;
    }
}
