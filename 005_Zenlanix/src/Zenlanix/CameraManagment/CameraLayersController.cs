/*
 * Sets which layers a camera draws, switching between a default set and a compare set of culling
 * masks. Awake caches the camera, turns each layer name into a one-bit mask, and listens to the
 * tracer toggle event, whose bool picks the compare masks (true) or the default masks (false);
 * OnDestroy removes that handler. The mask chosen also depends on the serialized display flag and
 * on the tracer flag set through ToggleShotTracers.
 */
using UnityEngine;
using Zenlanix.EventSystem;
using Zenlanix.Tools;

namespace Zenlanix.CameraManagment
{
    public class CameraLayersController : MonoBehaviour
    {
        private const string DefaultLayerName = "Default";
        private const string HittingViewLayerName = "HittingView";
        private const string IsometricViewSideLayerName = "IsometricViewSide";
        private const string GeometryLayerName = "Geometry";
        private const string ReceiveLightLayerName = "ReceiveLight";
        private const string Display2LayerName = "Display2";
        private const string BallTracerLineLayerName = "BallTracerLine";

        /// <summary>
        /// Set in the inspector. False takes the primary masks, which always include the ball
        /// tracer line layer; true takes masks that use the Display2 layer and honour
        /// _excludeTracerLayers.
        /// </summary>
        [SerializeField] private bool IsSecondaryDisplay;
        private int _defaultLayer;
        private int _hittingViewLayer;
        private int _isometricViewSideLayer;
        private int _geometryLayer;
        private int _receiveLightLayer;
        private int _display2Layer;
        private int _ballTracerLineLayer;
        private Camera _camera;
        private bool _isReporting;
        private bool _excludeTracerLayers;

        private void Awake()
        {
            TryGetComponent(out _camera);
            
            // NameToLayer gives a layer index, and the shift turns it into a one-bit mask, so
            // index 8 gives 256; SetCameraLayerMask ORs these bits together.
            _defaultLayer = 1 << LayerMask.NameToLayer(DefaultLayerName);
            _hittingViewLayer = 1 << LayerMask.NameToLayer(HittingViewLayerName);
            _isometricViewSideLayer = 1 << LayerMask.NameToLayer(IsometricViewSideLayerName);
            _geometryLayer = 1 << LayerMask.NameToLayer(GeometryLayerName);
            _receiveLightLayer = 1 << LayerMask.NameToLayer(ReceiveLightLayerName);
            _display2Layer = 1 << LayerMask.NameToLayer(Display2LayerName);
            _ballTracerLineLayer = 1 << LayerMask.NameToLayer(BallTracerLineLayerName);
            
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += OnCompareModeToggle;
        }

        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= OnCompareModeToggle;
        }

        private void OnOpenReports()
        {
            _isReporting = true;
        }
        
        private void OnCloseReports()
        {
            _isReporting = false;
        }

        private void OnCompareModeToggle(bool isOn)
        {
            SetCameraLayerMask(isOn ? CameraMask.CompareMode : CameraMask.Default);
            
            // Enables the camera just long enough for a manual Render so the new mask shows even
            // while it is disabled, then restores the enabled state; forceIntoRenderTexture stays
            // true afterwards.
            var isCameraEnabled = _camera.enabled;
            _camera.enabled = true;
            _camera.forceIntoRenderTexture = true;
            _camera.Render();
            _camera.enabled = isCameraEnabled;
        }

        private void SetCameraLayerMask(CameraMask mask)
        {
            switch (mask)
            {
                case CameraMask.Default:
                {
                    if (!IsSecondaryDisplay)
                    {
                        _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _ballTracerLineLayer;
                        break;
                    }

                    // With tracers excluded, the secondary display keeps only the Default and
                    // ReceiveLight layers.
                    if (_excludeTracerLayers)
                    {
                        _camera.cullingMask = _defaultLayer | _receiveLightLayer;
                        break;
                    }

                    _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _geometryLayer | _display2Layer;
                    break;
                }

                case CameraMask.CompareMode:
                {
                    if (!IsSecondaryDisplay)
                    {
                        // The primary compare mask adds the isometric side layer and leaves out
                        // geometry; the secondary compare mask keeps geometry.
                        _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _ballTracerLineLayer | _isometricViewSideLayer;
                        break;
                    }
                    
                    if (_excludeTracerLayers)
                    {
                        _camera.cullingMask = _defaultLayer | _receiveLightLayer | _isometricViewSideLayer;
                        break;
                    }

                    _camera.cullingMask = _defaultLayer | _receiveLightLayer | _hittingViewLayer | _isometricViewSideLayer | _geometryLayer | _display2Layer;
                    break;
                }

                // Any other enum value leaves the mask unchanged and only logs a warning.
                default:
                {
                    Zenlanix.Tools.Logger.Log($"There is no switch handler for {mask}".AsWarning());
                    break;
                }
            }
        }

        /// <summary>
        /// Reapplies the Default mask even if compare mode was on, and unlike the event path it
        /// does not force a render.
        /// </summary>
        public void ToggleShotTracers(bool hideShotTracers)
        {
            _excludeTracerLayers = hideShotTracers;
            SetCameraLayerMask(CameraMask.Default);
        }
    }
}
