/*
 * Ellipse rendering system that tracks compare mode and shot/spin state from global events and the
 * session data source, and provides covariance and rotated-rect math for point sets. Zenject
 * injects the session source, InitializeAsync subscribes to comparison updates, and both those
 * updates and the tracer toggle route into HandleComparisonOfShotGroups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using Newtonsoft.Json;
using UniRx;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class EllipseRenderingSystem : RenderingSystem, IShotAnalysis, Zenlanix.Tools.IInitializable
{
    /// <summary>
    /// Result of CalculateRotatedRect: centre, the two axis lengths, and an angle in degrees within
    /// [0, 360).
    /// </summary>
    private struct RotatedRect
    {
        public Vector2 Mean;
        public Vector2 Axis;
        public float Angle;
    }

    [SerializeField]
    private bool isPartOfScreenshotSystem;

    public bool _compareMode;

    private bool _waitingForSpin;

    private IGenericSessionDataSource _sessionDataSource;

    private const float SelectedStartAlpha = 0.7f;

    private const float SelectedEndAlpha = 0.7f;

    /// <summary>
    /// Both keys use alpha 0.7, so a gradient built from them keeps the same opacity from start to
    /// end.
    /// </summary>
    private GradientAlphaKey[] _selectedAlphaKeys = new GradientAlphaKey[2]
    {
        new GradientAlphaKey(SelectedStartAlpha, 0f),
        new GradientAlphaKey(SelectedEndAlpha, 1f)
    };

    /// <summary>
    /// Zenject method injection; it must run before InitializeAsync, which dereferences
    /// _sessionDataSource.
    /// </summary>
    [Inject]
    private void Constructor(IGenericSessionDataSource sessionDataSource)
    {
        _sessionDataSource = sessionDataSource;
    }

    public void InitializeAsync()
    {
        if (!isPartOfScreenshotSystem)
        {
            // Skipped for screenshot-system instances. Updates are moved to the main thread, null
            // comparisons or ones without ShotGroups are dropped, and AddTo ends the subscription
            // with this component's GameObject.
            _sessionDataSource.OnShotGroupsForComparisonObservable.ObserveOnMainThread().Subscribe(delegate(ShotGroupDataModel.ShotGroupsForComparison comparison)
            {
                if (comparison?.ShotGroups != null)
                {
                    HandleComparisonOfShotGroups(comparison);
                }
            }).AddTo(this);
        }
    }

    private void OnEnable()
    {
        OnShotTaken shotTakenEvent = EventManager.Instance.GetEvent<OnShotTaken>();
        // OnDisable removes these handlers using new delegate instances, which works because
        // delegate equality compares target and method.
        shotTakenEvent.objectEvent = (Action<object>)Delegate.Combine(shotTakenEvent.objectEvent, new Action<object>(WaitForSpin));
        OnShotSpinProcessed spinProcessedEvent = EventManager.Instance.GetEvent<OnShotSpinProcessed>();
        spinProcessedEvent.objectEvent = (Action<object>)Delegate.Combine(spinProcessedEvent.objectEvent, new Action<object>(HandleSpin));
        OnToggleTracersEvent toggleTracersEvent = EventManager.Instance.GetEvent<OnToggleTracersEvent>();
        toggleTracersEvent.boolEvent = (Action<bool>)Delegate.Combine(toggleTracersEvent.boolEvent, new Action<bool>(HandleCompareMode));
    }

    /// <summary>
    /// Stores the toggle state, then reapplies the ComparisonSystem's current groups so the new
    /// mode shows at once.
    /// </summary>
    private void HandleCompareMode(bool compareMode)
    {
        _compareMode = compareMode;
        HandleComparisonOfShotGroups(ServiceLocator.Instance.ComparisonSystem.Current);
    }

    private void OnDisable()
    {
        OnShotTaken shotTakenEvent = EventManager.Instance.GetEvent<OnShotTaken>();
        shotTakenEvent.objectEvent = (Action<object>)Delegate.Remove(shotTakenEvent.objectEvent, new Action<object>(WaitForSpin));
        OnShotSpinProcessed spinProcessedEvent = EventManager.Instance.GetEvent<OnShotSpinProcessed>();
        spinProcessedEvent.objectEvent = (Action<object>)Delegate.Remove(spinProcessedEvent.objectEvent, new Action<object>(HandleSpin));
        OnToggleTracersEvent toggleTracersEvent = EventManager.Instance.GetEvent<OnToggleTracersEvent>();
        toggleTracersEvent.boolEvent = (Action<bool>)Delegate.Remove(toggleTracersEvent.boolEvent, new Action<bool>(HandleCompareMode));
    }

    public override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison shotGroupsForComparison)
    {
    }

    /// <summary>
    /// Sample covariance with one observation per row: columns are centred on their means and the
    /// centred Gram matrix is divided by n-1, or by 1 for a single row. Example: rows (0,0),(2,2)
    /// give means (1,1), centred rows (-1,-1),(1,1), result [[2,2],[2,2]].
    /// </summary>
    public static Matrix<double> GetCovarianceMatrix(Matrix<double> matrix)
    {
        Vector<double> columnMeans = matrix.ColumnSums() / (double)matrix.RowCount;
        DenseMatrix centredMatrix = DenseMatrix.OfColumnVectors(matrix.EnumerateColumns().Zip(columnMeans, (Vector<double> col, double avg) => col - avg));
        int divisor = ((matrix.RowCount == 1) ? 1 : (matrix.RowCount - 1));
        return centredMatrix.TransposeThisAndMultiply(centredMatrix) / (double)divisor;
    }

    private RotatedRect CalculateRotatedRect(float chiSquare, Vector2 mean, Matrix<double> covarianceMatrix)
    {
        // A negative atan2 result is shifted by 2π before conversion, so -π/2 becomes 270 degrees.
        double angle = Mathf.Atan2((float)covarianceMatrix.At(0, 1), (float)covarianceMatrix.At(0, 0));
        if (angle < 0.0)
        {
            angle += System.Math.PI * 2.0;
        }
        angle = 180.0 * angle / System.Math.PI;
        // Axis lengths are chiSquare times the square roots of the entries at (0,0) and (1,0).
        float x = chiSquare * Mathf.Sqrt((float)covarianceMatrix.At(0, 0));
        float y = chiSquare * Mathf.Sqrt((float)covarianceMatrix.At(1, 0));
        RotatedRect result = default(RotatedRect);
        result.Mean = mean;
        result.Axis = new Vector2(x, y);
        result.Angle = (float)angle;
        Logger.Log($"Mean{result.Mean}, Axis{result.Axis}, Angle{result.Angle}");
        return result;
    }

    /// <summary>
    /// True from OnShotTaken until OnShotSpinProcessed clears it.
    /// </summary>
    private void WaitForSpin(object shot)
    {
        _waitingForSpin = true;
    }

    private void HandleSpin(object shot)
    {
        _waitingForSpin = false;
    }
}
