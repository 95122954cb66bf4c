/*
 * Creates, places, shows and destroys a target green and its flag for target mode, driven by
 * event-manager callbacks. The constructor subscribes four handlers: the enable event builds the
 * green through the anchor factory and instantiates the flag, the distance-set and update events
 * move and rescale both, and the stop event destroys them. Placement shifts a fixed base point
 * along z by the distance, sizes the green from the radius, then copies the green's position to
 * the flag. Dispose removes the same four subscriptions and destroys the objects.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using Zenlanix.CameraManagment;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using Zenlanix.WorldToScreenSpace;
using MathNet.Numerics.Statistics;
using UI;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;
using Logger = Zenlanix.Tools.Logger;
using Material = UnityEngine.Material;
using Object = UnityEngine.Object;

namespace Zenlanix.Components.TargetPractice
{
    public class TargetModeGreenController : IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Backed by _lastGreenPosition, which only SetGreenPosition writes, so it reads as a zero
        /// vector until the first update places the green.
        /// </summary>
        public Vector3 GreenPosition
        {
            get => _lastGreenPosition;
            private set => _lastGreenPosition = value;
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Both stay null until InstantiateGreen runs, and the enable, disable and update paths
        /// check both before touching either.
        /// </summary>
        GameObject _targetGreenObject = null;
        GameObject _targetFlagObject = null;

        TargetModeManager _targetModeManager = null;
        CamerasController _camerasController = null;

        Vector3 _greenPosition;
        Vector3 _greenScale;

        Vector3 _lastGreenPosition;

        Transform _dynamicObjectParent = null;

        WorldToScreenSpaceAnchorFactory _worldToScreenSpaceAnchorFactory;

        float _defaultTargetDistance;
        float _defaultTargetRadius;

        const string TargetGreenName = "CreatedByTargetModeGreenController";
        const string DynamicObjectParentName = "DynamicObjectParent";

        const float DefaultYScale = 1f;
        const float FringeOffset = 0.15f;

        #endregion

        #region Constructors
        public TargetModeGreenController(TargetModeManager targetModeManager, CamerasController camerasController, WorldToScreenSpaceAnchorFactory worldToScreenSpaceAnchorFactory)
        {
            EventManager.Instance.GetEvent<OnTargetModeEnable>().twoGameObjectsEvent += InstantiateGreen;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent += DestroyGreen;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().objectEvent += SetGreen;
            EventManager.Instance.GetEvent<UpdateGreenPositionEvent>().tripleFloatEvent += UpdateGreen;

            _targetModeManager = targetModeManager;
            _camerasController = camerasController;

            // GameObject.Find returns only an active object with this exact name, so one must
            // exist in the scene when the controller is constructed.
            _dynamicObjectParent = GameObject.Find(DynamicObjectParentName).transform;

            Logger.Log($"Created {nameof(TargetModeGreenController)}");

            this._worldToScreenSpaceAnchorFactory = worldToScreenSpaceAnchorFactory;
        }

        /// <summary>
        /// Base point for placement: the distance is added to z while x and y are kept, so a
        /// distance of 100 yields (430, 0.001, 345). The flag is also first instantiated here.
        /// </summary>
        Vector3 DefaultGreenPosition = new Vector3(430, 0.001f, 245);

        #endregion

        #region Public Methods
        public void Dispose()
        {
            EventManager.Instance.GetEvent<OnTargetModeEnable>().twoGameObjectsEvent -= InstantiateGreen;
            EventManager.Instance.GetEvent<OnTargetModeStop>().boolEvent -= DestroyGreen;
            EventManager.Instance.GetEvent<OnTargetModeDistanceSet>().objectEvent -= SetGreen;
            EventManager.Instance.GetEvent<UpdateGreenPositionEvent>().tripleFloatEvent -= UpdateGreen;

            // Handlers are removed first so no event can recreate the objects during teardown, and
            // a failure while destroying is logged rather than escaping Dispose.
            try
            {
                DestroyGreen(false);

                if (_camerasController != null)
                {
                    _camerasController = null;
                }
            }
            catch (Exception e)
            {
                Logger.LogError($"Exception caught when trying to {nameof(DestroyGreen)}(): {e}");
            }

            Logger.Log($"Disposed Target Green Controller");
        }

        /// <summary>
        /// The two objects are toggled together, and the call does nothing unless both exist.
        /// </summary>
        public void DisableGreen()
        {
            if (_targetFlagObject == null || _targetGreenObject == null)
            { return; }

            _targetGreenObject.SetActive(false);
            _targetFlagObject.SetActive(false);
        }

        public void EnableGreen()
        {
            if (_targetFlagObject == null || _targetGreenObject == null)
            { return; }

            _targetGreenObject.SetActive(true);
            _targetFlagObject.SetActive(true);
        }

        /// <summary>
        /// Handler for the enable event, which falls back to the service locator when no manager
        /// was injected. The radius and distance read from the manager's target data become the
        /// starting placement through the final UpdateGreen call. Any exception is logged as a
        /// warning.
        /// </summary>
        void InstantiateGreen(GameObject greenPrefab, GameObject flagPrefab)
        {
            try
            {
                if (_targetModeManager is null)
                {
                    _targetModeManager = ServiceLocator.Instance.TargetModeManager;
                }

                _defaultTargetDistance = _targetModeManager.TargetData.targetDistance;
                _defaultTargetRadius = _targetModeManager.TargetData.targetRadius;
                var worldToScreenSpaceAnchor = _worldToScreenSpaceAnchorFactory.Create(greenPrefab, _dynamicObjectParent);
                _targetGreenObject = worldToScreenSpaceAnchor.gameObject;
                // The suffix marks objects created by this controller, appended to the prefab's
                // own name.
                _targetGreenObject.name = greenPrefab.name + TargetGreenName;

                _targetFlagObject = GameObject.Instantiate(flagPrefab, DefaultGreenPosition, Quaternion.identity);
                if (_dynamicObjectParent != null)
                    SetParent(_targetFlagObject, _dynamicObjectParent);

                UpdateGreen(_defaultTargetDistance, _defaultTargetRadius, 0);
            }
            catch (Exception e)
            {
                Logger.LogWarning($"Exception caught when instantiating green: {e}");
            }
        }

        /// <summary>
        /// The parameter is not read, so the stop event and Dispose destroy the objects the same
        /// way. Unity carries out Destroy at the end of the current frame.
        /// </summary>
        void DestroyGreen(bool calledFromOutsideTargetMode)
        {
            GameObject.Destroy(_targetGreenObject);
            GameObject.Destroy(_targetFlagObject);
        }

        void SetGreenPosition(float targetDistance)
        {
            var zPosition = DefaultGreenPosition.z + targetDistance;

            _greenPosition = new Vector3(DefaultGreenPosition.x, DefaultGreenPosition.y, zPosition);
            // The chained assignment writes one vector to both the transform and GreenPosition,
            // which SetFlagPosition reads next.
            GreenPosition = _targetGreenObject.transform.position = _greenPosition;
        }

        void SetFlagPosition()
        {
            _targetFlagObject.transform.position = GreenPosition;
        }

        void SetGreenScale(float targetRadius)
        {
            // Fringe widening: the radius grows by 15% in world units, so a 10 m target becomes
            // 11.5 m and the green is scaled to 23 across. The display units do not change the
            // world-space size.
            targetRadius += targetRadius * FringeOffset;

            // Local scale is the full diameter, so a radius of 10 widened to 11.5 gives 23 on x
            // and z, with y fixed at 1.
            var radius = targetRadius * 2;
            _greenScale = new Vector3(radius, DefaultYScale, radius);
            _targetGreenObject.transform.localScale = _greenScale;
        }

        void UpdateGreen(float distance, float radius, float minDistance = 0)
        {
            try
            {
                // EnableGreen runs first, so any update shows objects that DisableGreen had
                // hidden. Position is set before the flag because the flag copies it.
                if (_targetGreenObject != null && _targetFlagObject != null)
                {
                    EnableGreen();
                    SetGreenPosition(distance);
                    SetGreenScale(radius);
                    SetFlagPosition();
                }
            }
            catch (Exception e)
            {
                Logger.LogWarning($"Exception caught while attempting to Set Target Green: {e}");
            }
        }

        void SetGreen(object targetModeData)
        {
            // The payload must be a TargetModeSessionData. This cast runs outside UpdateGreen's
            // try block, so its exception is not caught here.
            var data = (TargetModeSessionData)targetModeData;
            UpdateGreen(data.targetDistance, data.targetRadius, data.minimumTargetDistance);
        }

        void SetParent(GameObject child, Transform parent)
        {
            child.transform.SetParent(parent);
        }
        #endregion
    }
}
