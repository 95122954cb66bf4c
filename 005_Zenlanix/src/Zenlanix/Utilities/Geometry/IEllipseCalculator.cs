/*
 * Computes an Ellipse from a list of 2D points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Utilities.Geometry
{
    public interface IEllipseCalculator
    {
        Ellipse CalculateEllipse(IList<Vector2> points);
    }
}
