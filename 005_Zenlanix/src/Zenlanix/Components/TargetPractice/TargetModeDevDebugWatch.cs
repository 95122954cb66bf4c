/*
 * Mirrors the live target-mode state into serialized fields so it can be watched in the Inspector.
 * A target-mode start caches the TargetModeManager and its session data, a stop clears both, and
 * each of these, plus every distance-set event, refreshes the displayed values. Event
 * subscriptions last from Awake to OnDestroy.
 */
using UnityEngine;
using Zenlanix.UnitDisplay;
using Zenlanix.EventSystem;
namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeDevDebugWatch : MonoBehaviour
    {
        [SerializeField]
        private bool _isTargetModeEnabled;
        [SerializeField]
        private float _curTargetDistance;
        [SerializeField]
        private float _curTargetRadius;
        [SerializeField]
        private string _curUnitMeasurement;
        [SerializeField]
        private bool _isTargetStatic;

        private TargetModeManager _targetModeManager;
        private TargetModeSessionData _targetModeSessionData;

        void Awake()
        {
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent += StartDebug;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent += StopDebug;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent += UpdateData;
        }

        void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnTargetModeStart>().simpleEvent -= StartDebug;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent -= StopDebug;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().simpleEvent -= UpdateData;
        }

        private void StartDebug()
        {
            if(_targetModeManager == null)
            {
                // The first manager found stays cached until StopDebug clears it. If none exists
                // yet, the fields are simply shown as disabled.
                _targetModeManager = ServiceLocator.Instance.TargetModeManager;
            }

            if(_targetModeSessionData == null && _targetModeManager != null)
            {
                // Session data is taken only when none is cached and a manager is present.
                _targetModeSessionData = _targetModeManager.TargetData;
            }

            UpdateData();
        }

        private void StopDebug(bool calledFromOutsideTargetMode)
        {
            if(_targetModeManager != null)
            {
                _targetModeManager = null;
            }

            if(_targetModeSessionData != null)
            {
                _targetModeSessionData = null;
            }

            UpdateData();
        }

        private void UpdateData()
        {
            // Target mode counts as enabled exactly when a manager is cached.
            _isTargetModeEnabled = _targetModeManager != null;

            if(_targetModeManager != null)
            {
                var unitModel = ServiceLocator.Instance.UnitDisplaySettings;

                var measurement = unitModel.SelectedDistanceUnits;			

                // These reads assume session data was cached alongside the manager in StartDebug.
                _curTargetDistance = _targetModeSessionData.targetDistance;
                _curTargetRadius = _targetModeSessionData.targetRadius;
                _curUnitMeasurement = measurement.ToString();
                _isTargetStatic = _targetModeSessionData.isStaticMode;
            }
            else
            {
                _curTargetDistance = 0;
                _curTargetRadius = 0;
                // The else branch shows distance, radius and unit as zero or empty whenever no
                // manager is cached.
                _curUnitMeasurement = "";
            }
        }
    }
}
