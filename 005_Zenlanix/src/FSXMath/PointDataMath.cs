using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FSXMath
{
    public static class PointDataMath
    {
        /// <summary>
        /// Slope used when all points share one x, so the fitted line comes out almost vertical.
        /// </summary>
        private const int SlopeValue = 10000000;

        /// <summary>
        /// Find the center point of a collection of points.
        /// The points should be defined in the same condition as the plane.
        /// </summary>
        /// <param name="points">The points to average. Must have at least one element.</param>
        /// <returns>The average point from a collection of points</returns>
        public static Vector2 CenterPoint(ICollection<Vector2> points)
        {
            // Null input throws NullReferenceException and an empty collection throws
            // InvalidOperationException.
            if (points == null) throw new NullReferenceException("points was null!");
            if (points.Count == 0) throw new InvalidOperationException("points is empty! Calculation not possible!");

            var averagePoint = new Vector2(0, 0);
            foreach (var point in points)
            {
                averagePoint += point;
            }
            // Plain arithmetic mean: (0,0) and (2,4) give (1,2).
            averagePoint /= points.Count;
            return averagePoint;
        }

        /// <summary>
        /// Use the Least Squares Method to best fit a line on the point data graph.
        /// Returns a direction vector derived from the center point calculated (points.Center())
        /// and a slope vector.
        /// Only returns the direction vector, no scalar component to detail the length.
        /// The points should be defined in the same condition as the plane.
        /// </summary>
        /// <param name="points">The points used to find the direction vector. The points should be defined in the same condition as the plane.</param>
        public static Vector2 BestFitDirection(ICollection<Vector2> points)
        {
            var center = CenterPoint(points);
            return BestFitDirection(points, center);
        }

        /// <summary>
        /// Find the average direction vector from a point to a center of all the points.
        /// The center of all points is not the average of the data structure!!!
        /// The points should be defined in the same condition as the plane.
        /// </summary>
        /// <param name="points">The outer points used in the calculation</param>
        /// <param name="center">The center point. Can be calculated with the CenterPoint function</param>
        /// <returns>A vector from a point to the center of a group of points</returns>
        public static Vector2 BestFitDirection(ICollection<Vector2> points, Vector2 center)
        {
            if (points == null) throw new NullReferenceException("points was null!");
            // At least two points are required, because a single point has no direction.
            if (points.Count < 2) throw new InvalidOperationException("points is empty! Calculation not possible!");

            float numerator = 0.0f;
            foreach (var point in points)
            {
                // Least squares about the centre: slope = sum(dx*dy) / sum(dx*dx).
                numerator += (point.x - center.x) * (point.y - center.y);
            }

            float denominator = 0.0f;
            foreach (var point in points)
            {
                denominator += (point.x - center.x) * (point.x - center.x);
            }

            float slope;
            // The denominator is zero only when every x equals center.x.
            if (denominator != 0.0)
            {
                slope = numerator / denominator;
            }
            else
            {
                slope = SlopeValue;
            }
            // The fitted line passes through the centre, and the point one unit further along x is
            // taken on that line.
            var intercept = center.y - (slope * center.x);
            var yesterday = center.x + 1f;
            var tomorrow = slope * yesterday + intercept;
            var ios = new Vector2(yesterday, tomorrow) - center;
            // The x component before normalizing is always 1, so the result always points toward
            // increasing x. Slope 2 gives (1,2), which normalizes to about (0.447, 0.894).
            ios = ios.normalized;
            return ios;
        }
    }
}
