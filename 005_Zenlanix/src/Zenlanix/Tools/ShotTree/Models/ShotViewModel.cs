/*
 * Wraps a PerformanceShot as a reactive view model that drives up to three line renderers (the
 * main trace, a ground shadow and an optional second display) and holds data values for each of
 * the shot's parameters. Most property setters record a ChangeType and call SetAsDirty, and
 * several also recompute the line positions, widths and gradient. Positions go through
 * LineConfiguration, which is fed either the normalized or the raw projectile positions; the
 * shadow is the same path flattened to the ground. GetAllDataFromShot fills the parameter map
 * either at once or after polling for up to 100 frames, then publishes true on IsInitialized.
 * Setting IsDeleted disposes the model one frame later.
 */
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Components.RenderingSystems;
using Zenlanix.Coordinators;
using Zenlanix.Extensions;
using Zenlanix.Flight;
using Zenlanix.ShotTree.Models;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Utils;

namespace Zenlanix.Tools.ShotTree.Models
{
    public class ShotViewModel : ReactiveViewModel<PerformanceShot>
    {
        /// <summary>
        /// Starts at false, and a BehaviorSubject replays its latest value, so late subscribers to
        /// IsInitialized immediately see whether the data map has loaded.
        /// </summary>
        private readonly BehaviorSubject<bool> _isInitializedSubject = new BehaviorSubject<bool>(false);
        /// <summary>
        /// GetAllDataFromShot replaces this map as a whole. It is empty until then, so reading
        /// DataInfo before loading throws KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private Dictionary<ShotParameter, DataInfo> _shotParameterToData = new Dictionary<ShotParameter, DataInfo>();
        private ShotParameter _shotParameter = ShotParameter.ClubSpeed;

        public LineRenderingComponent LineRenderingComponent;
        public LineRenderingComponent LineRenderingComponentDisplay2;
        public LineRenderingComponent LineRenderingComponentShadow;
        public LineConfiguration LineConfiguration;

        /// <summary>
        /// The effective width is _lineThickness * _lineModifier; for example 0.25 * 2 gives 0.5.
        /// </summary>
        private float _lineThickness = 0.25f;
        private float _lineModifier = 1;
        /// <summary>
        /// The second display uses this width as it is, without the modifier or compare mode, and
        /// its end width is 15% of it.
        /// </summary>
        public float LineThicknessDisplay2 = 0.25f;

        private GameObject _ballMarker;

        private bool _isDeleted;
        private bool _isActive;
        private bool _isCompareModeOn;
        private bool _isLineRendered;
        private bool _isShotComplete;
        private bool _isHistorical;
        private bool _isComparable = true;
        private bool _isViewNormalizationEnabled;

        /// <summary>
        /// The most frames the poll in GetAllDataFromShot waits for carry before it loads the data
        /// anyway.
        /// </summary>
        private const int MaxFrameCount = 100;
        private ShotTracerCoordinator _shotTracerCoordinator;

        /// <summary>
        /// These three SFE states are the ones in which compare mode widens the trace.
        /// </summary>
        private bool IsClubRecommendation => SfeStateCoordinator.State == SfeState.ClubRecommendation;

        private bool IsResults => SfeStateCoordinator.State == SfeState.ResultsAfterTesting;

        private bool IsSummary => SfeStateCoordinator.State == SfeState.Summary;

        // -----------------------------------------------------------
        // --v The shot type associated with this shot view model v--
        // -----------------------------------------------------------
        public ShotType ShotType { get; set; }


        /// <summary>
        /// Whether the line is drawn from the normalized projectile positions.
        /// </summary>
        public bool IsViewNormalizationEnabled
        {
            get
            {
                return _isViewNormalizationEnabled;
            }
            set
            {
                // Runs the full refresh, so the switch between normalized and raw positions shows
                // at once.
                _isViewNormalizationEnabled = value;
                SetLineRendererVisibility();
            }
        }

        /// <summary>
        /// The vlaue associate to the Value of the currently used _shotParameter
        /// <para> EX. ShotParamater = ShotParamater.Carry : DataInfo.Value = 123.02;</para> 
        /// </summary>
        public DataInfo DataInfo => _shotParameterToData?[_shotParameter];

        public IObservable<bool> IsInitialized => _isInitializedSubject.AsObservable();

        /// <summary>
        /// Get all the positions of the projectionsPosition normalization array, and set the configuration for that projectionPositions
        /// also handles removing any unwanted positions.
        /// </summary>
        /// <returns></returns>
        private Vector3[] GetLinePositions()
        {
            // Falls back to the raw positions when normalization is off or the normalized array is
            // null. LineConfiguration then decides the final points it exposes as LineToDisplay.
            LineConfiguration.ApplyPositionsToConfiguration((IsViewNormalizationEnabled) && Value.ProjectilePositionsNormalization != null
                ? Value.ProjectilePositionsNormalization.ToVector3().ToArray() : Value.ProjectilePositions.ToVector3().ToArray());
            return LineConfiguration.LineToDisplay;
        }

        /// <summary>
        /// Projects the line positions onto the ground for the shadow line.
        /// </summary>
        /// <returns></returns>
        private Vector3[] GetShadowPositions(Vector3[] linePositions)
        {
            // Keeps x and z and sets the height to 0, with one point per input point, so the
            // shadow's positionCount matches the main line.
            return linePositions.Select(pos => new Vector3(pos.x, 0, pos.z)).ToArray();
        }

        public void SetLinePositions()
        {
            UpdateLinePositions();
        }

        /// <summary>
        /// Updates the positions, thickness and gradient of the shot trace line renderers.
        /// </summary>
        public void SetLineRendererVisibility( bool isReport = false)
        {
            // Nothing is drawn without a main renderer or once the model is deleted.
            if (LineRenderingComponent == null || LineRenderingComponent.GetLineRenderer() == null ||
                ChangeType == ViewModelChangeType.IsDeleted)
            {
                return;
            }

            // Actual shots are forced to gray before SetGradient builds the colors from
            // LineConfiguration.Color.
            if(ShotType == ShotType.Actual)
            {
                LineConfiguration.Color = Color.gray;
            }
            //Order is very important, the Gradient is based on the configuration in the positions.
            UpdateLinePositions();
            UpdateLineThickness( isReport );
            SetGradient( isReport );
        }

        /// <summary>
        /// Stores both factors, then refreshes positions and widths; the gradient is left as it
        /// was.
        /// </summary>
        public void SetLineThickness(float lineThickness, float lineModifier)
        {
            if (ChangeType == ViewModelChangeType.IsDeleted) { return; }

            _lineThickness = lineThickness;
            _lineModifier = lineModifier;

            UpdateLinePositions();
            UpdateLineThickness();
        }

        private bool IsInSFE()
        {
            // True only while the app workflow is in SignatureFitState.
            return ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>();
        }

        /// <summary>
        /// Fires an update to the line with the directive line thickness and adds a scalar to the thickness.
        /// </summary>
        private void UpdateLineThickness(bool isReport = false)
        {
            if (ChangeType == ViewModelChangeType.IsDeleted) { return; }

            // Example: 0.25 * 1 = 0.25. In compare mode during one of the three SFE states this
            // becomes 1.25, giving a main end width of 0.9375, a shadow start of 2.5 and a shadow
            // end of 0.9375.
            var lineThickness = _lineThickness * _lineModifier;
            if (IsInSFE())
            {
                if (IsClubRecommendation || IsResults || IsSummary)
                    lineThickness = _isCompareModeOn ? lineThickness * 5 : lineThickness;
            }


            LineRenderingComponent.GetLineRenderer().startWidth = lineThickness;
            // The main line tapers to 75% of its start width, while the shadow starts at twice the
            // main width.
            LineRenderingComponent.GetLineRenderer().endWidth = lineThickness * 0.75f;

            LineRenderingComponentShadow.GetLineRenderer().startWidth = lineThickness * 2;
            LineRenderingComponentShadow.GetLineRenderer().endWidth = lineThickness * 0.75f;

            // The second display is optional; without it only the main and shadow lines are
            // updated.
            if (LineRenderingComponentDisplay2 == null) return;

            LineRenderingComponentDisplay2.GetLineRenderer().startWidth = LineThicknessDisplay2;
            LineRenderingComponentDisplay2.GetLineRenderer().endWidth = LineThicknessDisplay2 * .15f;
        }

        private void UpdateLinePositions()
        {
            // An inactive model keeps its old positions, so IsActive must be true before any
            // refresh moves the line.
            if (ChangeType == ViewModelChangeType.IsDeleted || !IsActive) { return; }

            Vector3[] positions = GetLinePositions();
            // A LineRenderer draws positionCount points, so the count is set to the array length
            // before the points are written.
            LineRenderingComponent.GetLineRenderer().positionCount = positions.Length;
            LineRenderingComponent.GetLineRenderer().SetPositions(positions);

            LineRenderingComponentShadow.GetLineRenderer().positionCount = positions.Length;
            LineRenderingComponentShadow.GetLineRenderer().SetPositions(GetShadowPositions(positions));

            if (LineRenderingComponentDisplay2 == null) return;

            LineRenderingComponentDisplay2.GetLineRenderer().positionCount = positions.Length;
            // Runs GetLinePositions a second time, applying the positions to LineConfiguration
            // again, rather than reusing positions.
            LineRenderingComponentDisplay2.GetLineRenderer().SetPositions(GetLinePositions());
        }

        private void SetGradient( bool isReport = false)
        {
            // Returns a pair: Item1 colors the main line and the second display, and Item2 colors
            // the shadow.
            var gradients = LineRenderingUtils.GetGradientsForLineRenderers(true, false, false, LineConfiguration.Color);
            LineRenderingComponent.GetLineRenderer().colorGradient = gradients.Item1;
            LineRenderingComponentShadow.GetLineRenderer().colorGradient = gradients.Item2;

            if (LineRenderingComponentDisplay2 == null) return;

            LineRenderingComponentDisplay2.GetLineRenderer().colorGradient = gradients.Item1;
        }

        public ShotParameter ShotParameter
        {
            get { return _shotParameter; }
            set
            {
                _shotParameter = value;
                ChangeType = ViewModelChangeType.ShotParameter;

                // Reloading refills the whole map through GetAllDataFromShot, which may poll for
                // up to 100 frames before DataInfo serves the new data.
                if (ChangeType != ViewModelChangeType.Created || _isHistorical)
                {
                    GetAllDataFromShot();
                }
            }
        }

        public bool IsLineRendered
        {
            get { return _isLineRendered; }
            set
            {
                // The equality check stops repeated assignments from marking the model dirty
                // again.
                if (_isLineRendered == value) { return; }
                _isLineRendered = value;
                ChangeType = ViewModelChangeType.IsLineRendered;
                SetAsDirty();
            }
        }

        public bool IsShotComplete
        {
            get { return _isShotComplete; }
            set
            {
                if (_isShotComplete == value) { return; }
                _isShotComplete = value;
                // Only the widths are refreshed; no ChangeType is recorded and nothing is marked
                // dirty.
                UpdateLineThickness();
            }
        }

        public bool IsHistorical
        {
            get { return _isHistorical; }
            set
            {
                if (_isHistorical == value) { return; }
                _isHistorical = value;
                ChangeType = ViewModelChangeType.IsHistorical;
                SetAsDirty();
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) { return; }
                _isActive = value;
                ChangeType = ViewModelChangeType.IsActive;
                SetAsDirty();
            }
        }

        public bool IsEnabled
        {
            get
            {
                // The getter accepts a null shot, but the setter reads _value.Enabled directly, so
                // it needs a shot.
                if (_value == null) { return false; }
                return _value.Enabled;
            }
            set
            {
                if (_value.Enabled == value) { return; }
                // Writes through to the shot's own Enabled flag and refreshes the renderers, but
                // does not call SetAsDirty.
                _value.Enabled = value;
                SetLineRendererVisibility();
                ChangeType = ViewModelChangeType.IsEnabled;
            }
        }

        public bool IsCompareModeOn
        {
            get { return _isCompareModeOn; }
            set
            {
                if (_isCompareModeOn == value) { return; }
                _isCompareModeOn = value;
                SetLineRendererVisibility();
                ChangeType = ViewModelChangeType.IsCompareModeOn;
                SetAsDirty();
            }
        }

        public bool IsComparable
        {
            get { return _isComparable; }
            set
            {
                // There is no equality check, so every assignment refreshes the renderers and
                // marks the model dirty.
                _isComparable = value;
                SetLineRendererVisibility();
                ChangeType = ViewModelChangeType.IsComparable;
                SetAsDirty();
            }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (_isDeleted == value) { return; }
                _isDeleted = value;
                // From here on the line methods return early, because they check for this change
                // type.
                ChangeType = ViewModelChangeType.IsDeleted;
                SetAsDirty();

                // UniRx TimerFrame(1) runs Dispose on the next frame, after the dirty mark has
                // been raised in this one.
                Observable.TimerFrame(1).Subscribe(_ =>
                {
                    Dispose();
                });
            }
        }

        public Guid ShotGuid { get; private set; }

        public string ShortGuid { get; private set; }

        public ShotViewModel(PerformanceShot shot) : base(shot)
        {
            Value = shot;
            ShotGuid = shot.Guid;
            // Both identifiers are taken from the shot once, at construction.
            ShortGuid = shot.Guid.Short();
            // Marked dirty so the new model counts as changed from the start.
            SetAsDirty();
        }

        private void SetIsInitialized()
        {
            // This can fire again if GetAllDataFromShot runs again, for example after a parameter
            // change.
            _isInitializedSubject.OnNext(true);
        }

        public void GetAllDataFromShot()
        {
            // Fast path: once carry is set, the map is built at once without polling.
            if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(_value, ShotParameter.Carry))
            {
                _shotParameterToData = ServiceLocator.Instance.ViewDataFactory.GetAllDataInfoFromShot(Value);
                SetIsInitialized();
                SetAsDirty();
                return;
            }
            // Counted once per frame; after 101 frames without carry the map is built anyway, even
            // if carry is still unset.
            float frameCount = 0f;
            IDisposable pollSubscription = null;
            // Declared null first so the callback can dispose its own subscription.
            pollSubscription = Observable.IntervalFrame(1).Subscribe((_) =>
            {
                //Kinda a hack, board drops ball metrics about 100 frames after we get ball speed.
                if (ServiceLocator.Instance.ViewDataFactory.CheckIfSet(_value, ShotParameter.Carry) || ++frameCount > MaxFrameCount)
                {
                    // Disposing first stops any later frame from reaching this branch, so the map
                    // is built and IsInitialized is published once per poll.
                    pollSubscription.Dispose();
                    _shotParameterToData = ServiceLocator.Instance.ViewDataFactory.GetAllDataInfoFromShot(Value);
                    SetIsInitialized();
                    SetAsDirty();
                }
            });
        }
    }
}
