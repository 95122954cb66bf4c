using System;
using System.Collections.Generic;
using Zenlanix.Tools;
using MathNet.Numerics.LinearAlgebra;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;
using Zenlanix.Utilities.Geometry;

/// <summary>
/// Fits a covariance ellipse: the centre is the centroid, the angle comes from an eigenvector and
/// the radii come from the eigenvalues.
/// </summary>
public class ErrorEllipseCalculator : IEllipseCalculator
{
    private List<Vector2> points;
    private Vector2 center;
    private float rotationAngle;
    private Vector2 radius;

    /// <summary>
    /// When an ellipse is used to find dispersion of shot groups, it is the covariance ellipse that should be
    /// used, and is evaluated from the covariance matrix, an the centre of the ellipse will be at the centroid of the shot group.
    /// </summary>
    public Vector2 CalculateCenterPoint()
    {
        var value = new Vector2(0, 0);
        foreach (var point in points)
        {
            value += point;
        }

        // An empty list divides by zero and gives NaN components.
        value /= points.Count;

        return value;
    }

    /// <summary>
    /// S is the covariance matrix: 
    /// S = 
    /// [S11 S12]
    /// [S21 S22]
    /// </summary>
    private Matrix<double> CalculateCovarianceMatrix()
    {
        Func<int, float> v1_func = (index) => points[index].x;
        Func<int, float> v2_func = (index) => points[index].y;

        var v1v1 = CalculateCovarianceSum(v1_func, center.x, v1_func, center.x);
        var v1v2 = CalculateCovarianceSum(v1_func, center.x, v2_func, center.y);

        // Covariance is symmetric, so S21 reuses S12.
        float v2v1 = v1v2;
        var v2v2 = CalculateCovarianceSum(v2_func, center.y, v2_func, center.y);

        double[,] s = { { v1v1, v1v2 }, { v2v1, v2v2 } };
        Matrix<double> S = Matrix<double>.Build.DenseOfArray(s);
        return S;
    }

    private float CalculateCovarianceSum(Func<int, float> v1i_func, float mean1, Func<int, float> v2i_func, float mean2)
    {
        float sum = 0.0f;

        for (int i = 0; i < points.Count; i++)
        {
            float v1i = v1i_func(i);
            float v2i = v2i_func(i);

            sum += (v1i - mean1) * (v2i - mean2);
        }

        // Sample covariance uses n-1. A single point divides 0 by 0 and gives NaN.
        sum = sum / (points.Count - 1);

        return sum;
    }

    /// <summary>
    /// The rotation angle of the ellipse is defined by an eigenvector of the covariance matrix and corresponds to the furthest dispersion of the shot group.
    /// </summary>
    private void CalculateEigenVectors(Matrix<double> covarianceMatrix)
    {
        var eigenVectors = covarianceMatrix.Evd().EigenVectors;
        Logger.Log("EigenVectors: " + eigenVectors.ToString());

        // Select first column
        var x = eigenVectors[0, 0];
        var y = eigenVectors[1, 0];

        Vector2 tableNormalizedEigenVector = new Vector2((float)x, (float)y).normalized;

        // Signed angle in degrees from the +x axis, in the range [-180, 180].
        rotationAngle = Vector2.SignedAngle(Vector2.right, tableNormalizedEigenVector);
    }

    /// <summary>
    /// The principal radii of the ellipse are evaluated from the eigenvalues of the covariance matrix, and these are related to the 
    /// one sigma radii of the points distribution.
    /// One sigma is defined as to contain 68.2% of the points within the region bounded by the ellipse.
    /// The one sigma radii are R1 and R2, where:
    /// R1 = sqrt(L1)
    /// R2 = sqrt(L2)
    /// L1 and L2 are the eigenvalues of the covariance matrix.
    /// </summary>
    private void CalculateEigenValues(Matrix<double> covarianceMatrix)
    {
        var eigenValues = covarianceMatrix.Evd().EigenValues;
        Logger.Log("EigenValues: " + eigenValues.ToString());

        radius = new Vector2();
        // Scaling by 2 gives two-sigma radii rather than the one-sigma radii described above.
        var sigmaMultiplierX = 2f;
        var sigmaMultiplierY = 2f;
        // Magnitude is taken because Evd returns complex eigenvalues; for a symmetric matrix the
        // imaginary part is zero.
        radius.x = Mathf.Sqrt((float)eigenValues[0].Magnitude) * sigmaMultiplierX;
        radius.y = Mathf.Sqrt((float)eigenValues[1].Magnitude) * sigmaMultiplierY;
        // Only the x radius has a floor of 1, so a tight group still draws a visible ellipse.
        if (radius.x <= 1)
        {
            radius.x = 1;
        }
    }

    public Vector2 GetCenterPoint()
    {
        return center;
    }

    public Vector2 GetRadius()
    {
        return radius;
    }

    public float GetRotationAngle()
    {
        return rotationAngle;
    }

    /// <summary>
    /// Steps must run in this order: the covariance reads the centre, and the eigen steps read the
    /// covariance. The returned Ellipse carries only the centre and the angle; the radius is read
    /// through GetRadius.
    /// </summary>
    public Ellipse CalculateEllipse(IList<Vector2> points)
    {
        this.points = new List<Vector2>(points);

        center = CalculateCenterPoint();

        Matrix<double> covarianceMatrix = CalculateCovarianceMatrix();
        Logger.Log("Covariance Matrix: " + covarianceMatrix.ToString());

        CalculateEigenVectors(covarianceMatrix);
        CalculateEigenValues(covarianceMatrix);

        return new Ellipse(center: center, rotationAngleDegrees: rotationAngle);
    }
}
