/*
 * Shows where a shot crossed the screen and lets a user tune the hitting-view camera and line
 * offsets at runtime. Impact and ball-lock events arrive on whatever thread raises them. They are
 * queued onto Unity's main thread and cached in cachedImpactData and cachedBallPosition. An impact
 * then moves a marker image inside this object's RectTransform, shifts the camera near plane and
 * prints coordinates with a distance read from the room config. The public step methods change
 * sensor size, lens shift, near plane or the two line offsets, and each ends with SetText so the
 * readouts match. Subscriptions made in Awake are removed in OnDestroy.
 */
using PRIBEVIO;
using Zenlanix;
using Zenlanix.BallStatus;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EventSystem;
using Zenlanix.Flight;
using Zenlanix.Tools;
using TMPro;
using UnityEngine;
using Zenject;

namespace Components
{
    public class ImpactDisplay : MonoBehaviour
    {
        /// <summary>
        /// Scale factors for the marker position: maxX applies to positive X, the negated minX to
        /// other X values, and maxY to Y.
        /// </summary>
        public float maxX = +1.00f;
        public float maxY = +1.00f;
        public float minX = -1.00f;
        public float minY = -1.00f;

        /// <summary>
        /// Receives the rounded impact X and Y plus the distance returned by GetDistanceToScreen.
        /// </summary>
        [SerializeField] private TMP_Text impactText;
        [SerializeField] private TMP_Text boundariesText;

        [SerializeField] private TMP_Text sensorText;
        [SerializeField] private TMP_Text lensText;
        [SerializeField] private TMP_Text nearClipText;

        /// <summary>
        /// Marker whose anchoredPosition is set relative to this object's RectTransform in
        /// HandleImpact().
        /// </summary>
        [SerializeField] private RectTransform impactImage;
        /// <summary>
        /// Replaced in Awake by the component found on the hitting view camera, so a value set in
        /// the inspector does not survive.
        /// </summary>
        [SerializeField] private HittingCameraComponent hittingCameraComponent;

        private RectTransform _rect;
        /// <summary>
        /// Null until the first impact arrives; HandleBallLocked and HandleImpact() skip their
        /// impact work while it is null.
        /// </summary>
        private ImpactData cachedImpactData = null;
        /// <summary>
        /// Written by HandleBallLocked and only shown in boundariesText.
        /// </summary>
        private Vector2 cachedBallPosition = Vector2.zero;

        [SerializeField]
        private LineRenderingSystem hittingViewLines;
        private CamerasController _camerasController;

        // These values represent the amount the line is moved in the hitting view so it intersects the HittingViewPlane in the middle
        private float xOffsetHittingViewLines = 0f;
        private float zOffsetHittingViewLines = 0f;

        /// <summary>
        /// Zenject calls this with the line system bound under the hitting id and the camera
        /// controller; Awake dereferences _camerasController, so injection has to happen before
        /// Awake.
        /// </summary>
        [Inject]
        private void Constructor(
            [Inject(Id = FSXInstaller.LineRenderingSystemType.Hitting)] LineRenderingSystem hittingLineRenderingSystem,
            CamerasController camerasController)
        {
            this.hittingViewLines = hittingLineRenderingSystem;
            _camerasController = camerasController;
        }

        private void Awake()
        {
            // Looks up the hitting view camera through the controller and takes its
            // HittingCameraComponent; SetText at the end of Awake reads it, so this lookup comes
            // first.
            hittingCameraComponent = _camerasController.GetCamerasByType<HittingViewCameraItem>().GetCamera().GetComponent<HittingCameraComponent>();

            _rect = GetComponent<RectTransform>();
            // HandleImpact is attached to the impact event and HandleBallLocked to ball locking;
            // OnDestroy removes both so the singletons stop calling into a destroyed object.
            OnUpdateImpactEvent updateImpactEvent = EventManager.Instance.GetEvent<OnUpdateImpactEvent>();
            updateImpactEvent.objectEvent += HandleImpact;
            BallStatusManager.Instance.OnBallLocked += HandleBallLocked;

            SetText();
        }

        private void OnDestroy()
        {
            OnUpdateImpactEvent updateImpactEvent = EventManager.Instance.GetEvent<OnUpdateImpactEvent>();
            updateImpactEvent.objectEvent -= HandleImpact;
            BallStatusManager.Instance.OnBallLocked -= HandleBallLocked;
        }

        private void HandleBallLocked(object sender, OnBallLockedArgs e)
        {
            // The event may be raised off the main thread, so the body is queued to run on Unity's
            // main thread, where text and camera changes are made.
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                cachedBallPosition = e.ballPosition;

                // The ball position is stored even before any impact, but offsets are recalculated
                // and broadcast only once an impact has been cached.
                if (cachedImpactData != null)
                {
                    Vector2 lineOffset = CalculateLineOffset();

                    xOffsetHittingViewLines = lineOffset.x;
                    zOffsetHittingViewLines = lineOffset.y;

                    // Only the X offset is sent here, through the single-float invoke, whereas the
                    // line step methods send both offsets.
                    EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloat(xOffsetHittingViewLines);

                    SetText();
                }
            });
        }

        /// <summary>
        /// Sensor steps read the current size and write it back with one axis changed by 0.1, or by
        /// 1 in the variants ending in 1; nothing here clamps, so four 0.1 decrements from a width
        /// of 0.3 ask for about -0.1.
        /// </summary>
        public void IncrementScreenX()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x + 0.1f, size.y);
            SetText();
        }

        public void DecrementScreenX()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x - 0.1f, size.y);
            SetText();
        }

        public void IncrementScreenY()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x, size.y + 0.1f);
            SetText();
        }

        public void DecrementScreenY()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x, size.y - 0.1f);
            SetText();
        }

        public void IncrementScreenX1()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x + 1f, size.y);
            SetText();
        }

        public void DecrementScreenX1()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x - 1f, size.y);
            SetText();
        }

        public void IncrementScreenY1()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x, size.y + 1f);
            SetText();
        }

        public void DecrementScreenY1()
        {
            Vector2 size = hittingCameraComponent.GetSensorSize();
            hittingCameraComponent.SetSensorSize(size.x, size.y - 1f);
            SetText();
        }

        /// <summary>
        /// Lens shift steps work the same way with 0.01, or 0.1 in the variants ending in 1.
        /// </summary>
        public void IncrementLensX()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x + 0.01f, size.y);
            SetText();
        }

        public void DecrementLensX()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x - 0.01f, size.y);
            SetText();
        }

        public void IncrementLensY()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x, size.y + 0.01f);
            SetText();
        }

        public void DecrementLensY()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x, size.y - 0.01f);
            SetText();
        }

        public void IncrementLensX1()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x + 0.1f, size.y);
            SetText();
        }

        public void DecrementLensX1()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x - 0.1f, size.y);
            SetText();
        }

        public void IncrementLensY1()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x, size.y + 0.1f);
            SetText();
        }

        public void DecrementLensY1()
        {
            Vector2 size = hittingCameraComponent.GetLensShift();
            hittingCameraComponent.SetLensShift(size.x, size.y - 0.1f);
            SetText();
        }

        /// <summary>
        /// The near plane moves by 0.1 either way; HandleImpact also shifts it, so these steps add
        /// on top of any shift made by impacts.
        /// </summary>
        public void IncrementNearPlane()
        {
            float newValue = hittingCameraComponent.GetNearPlane();
            hittingCameraComponent.SetNearPlane(newValue + 0.1f);
            SetText();
        }

        public void DecrementNearPlane()
        {
            float newValue = hittingCameraComponent.GetNearPlane();
            hittingCameraComponent.SetNearPlane(newValue - 0.1f);
            SetText();
        }

        /// <summary>
        /// Each move changes the stored offset first, then broadcasts both offsets through the
        /// impact event and applies them to the hitting line system, so listeners and the drawn
        /// lines get the same pair; X moves left or right and Z forward or backward by 0.1.
        /// </summary>
        public void MoveLineLeft()
        {
            xOffsetHittingViewLines -= 0.1f;

            EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloatFloatEvent(xOffsetHittingViewLines, zOffsetHittingViewLines);
            hittingViewLines.SetHittingViewOffset(xOffsetHittingViewLines, zOffsetHittingViewLines);

            SetText();
        }

        public void MoveLineRight()
        {
            xOffsetHittingViewLines += 0.1f;

            EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloatFloatEvent(xOffsetHittingViewLines, zOffsetHittingViewLines);
            hittingViewLines.SetHittingViewOffset(xOffsetHittingViewLines, zOffsetHittingViewLines);

            SetText();
        }

        public void MoveLineForward()
        {
            zOffsetHittingViewLines += 0.1f;

            EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloatFloatEvent(xOffsetHittingViewLines, zOffsetHittingViewLines);
            hittingViewLines.SetHittingViewOffset(xOffsetHittingViewLines, zOffsetHittingViewLines);

            SetText();
        }

        public void MoveLineBackwards()
        {
            zOffsetHittingViewLines -= 0.1f;

            EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloatFloatEvent(xOffsetHittingViewLines, zOffsetHittingViewLines);
            hittingViewLines.SetHittingViewOffset(xOffsetHittingViewLines, zOffsetHittingViewLines);

            SetText();
        }

        /// <summary>
        /// Rebuilds every readout from the current fields; the camera calls use ?. so a missing
        /// camera component prints empty values, while the text fields themselves are used without
        /// a null check.
        /// </summary>
        private void SetText()
        {
            boundariesText.text = $"line offset = ({xOffsetHittingViewLines}, {zOffsetHittingViewLines}) " +
                $"\nball position = ({cachedBallPosition.x}, {cachedBallPosition.y})";

            nearClipText.text = $"near clip = {hittingCameraComponent?.GetNearPlane()}";
            sensorText.text = $"sensor = ({hittingCameraComponent?.GetSensorSize().x}, {hittingCameraComponent?.GetSensorSize().y})";
            lensText.text = $"lensshift = ({hittingCameraComponent?.GetLensShift().x}, {hittingCameraComponent?.GetLensShift().y})";
        }

        private void HandleImpact(object obj)
        {
            // Queued to Unity's main thread like HandleBallLocked; the payload is read as
            // ImpactData and replaces the cached impact.
            UnityMainThreadDispatcher.Instance().Enqueue(() => 
            {
                var impactData = obj as ImpactData;
                cachedImpactData = impactData;

                // The offsets from CalculateLineOffset overwrite any values set earlier by the
                // line step methods.
                Vector2 lineOffset = CalculateLineOffset();

                xOffsetHittingViewLines = lineOffset.x;
                zOffsetHittingViewLines = lineOffset.y;

                EventManager.Instance.GetEvent<OnUpdateImpactEvent>().InvokeFloat(xOffsetHittingViewLines);

                HittingCameraComponent hittingCamera = hittingCameraComponent;

                // Here we change the near plane depending on where the ball crosses the screen vertically
                float verticalOffset = (float)cachedImpactData.YPosOnScreen;
                // Mathf.Lerp clamps its factor to 0..1, so a YPosOnScreen of 0 adds 0.25, 0.5 adds
                // 0, 1 subtracts 0.25, and values outside the range act like the nearer end; the
                // change is added to the current near plane, so it builds up over impacts.
                hittingCamera.SetNearPlane(hittingCamera.GetNearPlane() + Mathf.Lerp(0.25f, -0.25f, verticalOffset));

                // Redraws the marker and the text from the impact just cached.
                HandleImpact();
            });
        }

        // Returns the lines offset values (needed to move the lines on the hitting view in order to intersect the plane in the middle)
        private Vector2 CalculateLineOffset()
        {
            var offsetData = new Vector2(0, 0);

            return offsetData;
        }

        /// <summary>
        /// Returns early while no impact has been cached.
        /// </summary>
        private void HandleImpact()
        {
            if (cachedImpactData == null)
            {
                return;
            }

            // Coordinates are rounded to two decimals before both display and positioning, so the
            // marker sits at the same values the text shows.
            var normalCoordsX = System.Math.Round(cachedImpactData.XPosOnScreen, 2);
            var normalCoordsY = System.Math.Round(cachedImpactData.YPosOnScreen, 2);

            impactText.text = "X: " +normalCoordsX + ",Y: " + normalCoordsY + ", Z: " + GetDistanceToScreen();

            // Positive X uses half the width times maxX, and other X uses half the width times
            // -minX; with a width of 400 and the default limits of ±1, X 0.5 gives 100 and X -0.5
            // gives -100.
            float imageX = (float) (normalCoordsX > 0 ?
                                        normalCoordsX * _rect.rect.width * 0.5 * maxX :
                                        normalCoordsX * _rect.rect.width * 0.5 * -minX);
            // Y uses the full height with no halving: a height of 300, Y 0.5 and maxY 1 give 150.
            float imageY = (float)(normalCoordsY * _rect.rect.height * maxY);

            impactImage.anchoredPosition = new Vector2(imageX, imageY);

            SetText();
        }

        /// <summary>
        /// Returns the Z of the right-hand room offset from the config that matches the connected
        /// device type; with no device connected, or a type not listed, it reads GCQConfig.
        /// </summary>
        private double GetDistanceToScreen()
        {
            var roomConfig = ScreenAPI.GetRoomConfigCurrent();
            if ( ServiceLocator.Instance.DeviceConnectionHandler.HasConnectedDevice() )
            {
                Zenlanix.SDK.SDKDataModel.DeviceType deviceType = ServiceLocator.Instance.DeviceConnectionHandler.GetConnectedDevice().PRIBEVIODeviceType;
                switch ( deviceType ) {
                    case Zenlanix.SDK.SDKDataModel.DeviceType.GC2:
                        return roomConfig.GC2Config.RightHandRoomOffset_m.Z;
                    case Zenlanix.SDK.SDKDataModel.DeviceType.GCQuad:
                    case Zenlanix.SDK.SDKDataModel.DeviceType.GCHawk:
                        return roomConfig.GCHConfig.RightHandRoomOffset_m.Z;
                    case Zenlanix.SDK.SDKDataModel.DeviceType.GC3:
                    case Zenlanix.SDK.SDKDataModel.DeviceType.LaunchPro:
                    case Zenlanix.SDK.SDKDataModel.DeviceType.GC3S:
                        return roomConfig.GC3Config.RightHandRoomOffset_m.Z;
                    case Zenlanix.SDK.SDKDataModel.DeviceType.LPi:
                        return roomConfig.LPiConfig.RightHandRoomOffset_m.Z;
                    default:
                        return roomConfig.GCQConfig.RightHandRoomOffset_m.Z;
                }
            }
            return roomConfig.GCQConfig.RightHandRoomOffset_m.Z;
        }
    }
}
