/*
 * Links simulated shots to target practice. The constructor subscribes UpdatePerformanceShotData
 * to the shot processor's single-frame simulation stream and CreateNewTargetModeShotGroup to the
 * target-distance event. For each simulated shot, the active shot is marked hit or missed against
 * its target radius and saved. The group's hit count is then published, and in random mode a new
 * target is drawn. SetTargetModePerformanceShotData copies the current target settings onto a
 * shot, reading TargetData from the shared TargetModeManager.
 */
using System;
using Zenlanix.ShotProcessing;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UniRx;
using Zenject;
using DataSystem;
using System.Linq;
using Zenlanix.UnitDisplay;

namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeShotController : IDisposable
    {
        private TargetModeManager _targetModeManager;
        private DataSystemFacade _dataSystemFacade;
        private CompositeDisposable _disposables = new CompositeDisposable();

        public TargetModeShotController(TargetModeManager targetModeManager, DataSystemFacade dataSystemFacade)
        {
            ServiceLocator.Instance.AppWorkflowManager.shotProcessor.OnSingleFrameSimulationObservable.Subscribe(UpdatePerformanceShotData).AddTo(_disposables);
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent += CreateNewTargetModeShotGroup;

            _targetModeManager = targetModeManager;
            _dataSystemFacade = dataSystemFacade;
        }

        public void Dispose()
        {
            CoreServiceLocator.Instance.ShotProcessingSystem.OnTotalDistanceProcessed -= UpdatePerformanceShotData;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent -= CreateNewTargetModeShotGroup;
            // After this, UpdatePerformanceShotData returns at its first check, so stream
            // callbacks that arrive later do nothing.
            _targetModeManager = null;
        }
        public void SetTargetModePerformanceShotData(PerformanceShot shot)
        {
            // A grouped shot takes its target position and static flag from its group; an
            // ungrouped shot takes them from the current TargetData. The radius and the last
            // random distance and radius come from TargetData in both cases.
            if (shot.ShotGroup != null)
            {
                shot.UsesTargetPractice = true;
                shot.TargetPosition = shot.ShotGroup.TargetPosition;
                shot.TargetRadius = _targetModeManager.TargetData.targetRadius;
                shot.IsStatic = shot.ShotGroup.IsStaticTargetMode;
                shot.RandomizedDistance = _targetModeManager.TargetData.lastRandomDistance;
                shot.RandomizedRadius = _targetModeManager.TargetData.lastRandomRadius;
            }
            else
            {
                float targetDistance = _targetModeManager.TargetData.targetDistance;
                shot.UsesTargetPractice = true;
                shot.TargetPosition = targetDistance;
                shot.TargetRadius = _targetModeManager.TargetData.targetRadius;
                shot.IsStatic = _targetModeManager.TargetData.isStaticMode;
                shot.RandomizedDistance = _targetModeManager.TargetData.lastRandomDistance;
                shot.RandomizedRadius = _targetModeManager.TargetData.lastRandomRadius;
            }

            CalculateOnTargetShots();
        }
 

        private void UpdatePerformanceShotData(IShot shotObject)
        {
            if (_targetModeManager == null)
                return;

            PerformanceShot shot = _dataSystemFacade.GetActiveShot();

            if (shot != null)
            {
                shot.TargetHit = IsShotOnTarget(shot);
                // The update task is started but not awaited, so the code below does not wait for
                // the save to finish.
                _dataSystemFacade.UpdateShot(shot).ConfigureAwait(false);
            }

            CalculateOnTargetShots();

            // A new random target is drawn only after the current shot has been scored and
            // counted.
            if (!_targetModeManager.TargetData.isStaticMode)
            {
                _targetModeManager.UpdateDataForRandomTarget();
            }
        }
 
        private bool IsShotOnTarget(PerformanceShot shot)
        {
            // Static targets use TargetRadius and random targets use RandomizedRadius. The
            // distance is converted to metric when the display uses imperial units, so the
            // comparison is in metric. The edge counts as a hit: radius 5 and distance 5.0 give
            // true.
            float targetRadius = shot.IsStatic ? shot.TargetRadius : shot.RandomizedRadius;
            var shotValue = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(shot, ShotParameter.DistanceToTarget).GetValue();
            shotValue = ServiceLocator.Instance.UnitDisplaySettings.SelectedDistanceUnits == UnitSystem.Imperial ?
                FSXMath.UnitConversion.ImperialToMetric(shotValue) : shotValue;
            return shotValue <= targetRadius;
        }

        private void CalculateOnTargetShots()
        {
            PerformanceShot shot = _dataSystemFacade.GetActiveShot();

            if (shot != null && shot.ShotGroup != null)
            {
                // Only a shot that belongs to a ShotGroup has a hit count to publish.
                int numberOfShotsOnTarget = shot.ShotGroup.Shots.Count(shot => shot.TargetHit);
                EventManager.Instance.GetEvent<OnTargetModeShotOnTarget>().InvokeInt(numberOfShotsOnTarget);
            }
        }

        private void CreateNewTargetModeShotGroup()
        {
            // A new shot group is requested only when the workflow came from an active session;
            // otherwise a distance change publishes nothing.
            if(ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession)
            {
                EventManager.Instance.GetEvent<OnTargetModeCreateShotGroup>().InvokeBool(true);
            }
        }

    }
}
