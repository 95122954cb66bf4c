/*
 * Wraps the chase camera. The camera constructor adopts the camera's existing target texture and
 * captures starting values for the zoom timer and look offset. Beyond that setup, the shot
 * simulation entry point and Dispose have empty bodies here. The two public flags can be set from
 * outside but can only be read inside the class.
 */
namespace Zenlanix.CameraManagment.Cameras
{
    using UnityEngine;
    using Zenlanix.Tools;
    using Logger = Zenlanix.Tools.Logger;

    /// <summary>
    /// Handles the setup of the Chase cameras renderTexture.
    /// </summary>
    public class ChaseViewCameraItem : BaseCameraItem
    {
        private Camera _isometricViewCamera;

        private Vector3 _lookOffset = new Vector3(0, 0, 0);

        private Vector3 _baseLookOffest;

        private Vector3 _offset = new Vector3(0, 0, -35);

        private bool _shotHit;

        private bool _onGround;

        private bool _isChaseCameraForMainScreenEnabled;

        private float _initialTimerValue;

        private readonly Vector3 DefaultLookTargetPosition = new Vector3(430, 0, 800);

        private readonly Vector3 ZoomOffset = new Vector3(0f, 0.2f, -4);

        private float _zoomTimer = 0.1f;

        private enum AZIMUTH
        {
            ZERO,
            POSITIVE,
            NEGATIVE
        }

        /// <summary>
        /// Public setter with a private getter: outside code sets the flag, and only this class
        /// reads it.
        /// </summary>
        public bool ShotHit { private get => _shotHit; set => _shotHit = value; }

        public bool IsChaseCameraForMainScreenEnabled { private get => _isChaseCameraForMainScreenEnabled; set => _isChaseCameraForMainScreenEnabled = value; }

        private const float ReturnPositionApproximator = 0.8f;
        private const float ReturnDelay = 0.75f;
        private const float InitialTimerConst = 1;
        private const float SmoothTime = 2;
        private const float RealtimeFollowSpeedConst = 0.02f;
        private const float SimulationFollowSpeedConst = 1;
        private const float CameraLookDelay = 0.25f;
        private const float PositiveOffsetLimitConst = 2.5f;
        private const float NegativeOffsetLimitConst = 4;
        private const float PositiveLookOffsetLimitConst = -100f;
        private const float NegativeLookOffsetLimitConst = -360f;
        private const float followSpeedIncrementConst = 0.0005f;
        private const float OffsetMultiplierConstX = 0.001f;
        private const float OffestMultiplierPositiveConstY = 0.3f;
        private const float OffsetMultiplierConstZ = -0.3f;
        private const float OffsetMultiplierNegativeConstY = 0.6f;
        private const float LookOffsetMultiplierPositiveConstY = 50;
        private const float LookOffsetMultiplierNegativeConstY = 300f;
        private const float LookAtPositionY = 0.5f;
        private const int ZoomSpeedMultiplierConst = 3;

        public ChaseViewCameraItem()
        {
        }

        /// <summary>
        /// With a camera, its current targetTexture becomes _renderTexture before Initialize runs.
        /// With null, only an error is logged and _camera stays null, so anything that later reads
        /// the camera will throw.
        /// </summary>
        public ChaseViewCameraItem(Camera camera)
        {
            if (camera != null)
            {
                _camera = camera;
                _renderTexture = camera.targetTexture;
                Initialize();
            }
            else
            {
                Logger.LogError("Camera is null in ChaseViewCameraItem");
            }
        }

        /// <summary>
        /// Requires _camera; the parameterless constructor does not call this. _initialTimerValue
        /// is copied from _zoomTimer (0.1) and _baseLookOffest from _lookOffset (zero vector), so
        /// the starting values survive later changes to those fields.
        /// </summary>
        public override void Initialize()
        {
            _renderTexture = _camera.targetTexture;
            _initialTimerValue = _zoomTimer;
            _baseLookOffest = _lookOffset;
        }

        public override void Dispose()
        {
        }

        public void SimulateShot(float azimut, bool isRealTime)
        {
        }
    }
}
