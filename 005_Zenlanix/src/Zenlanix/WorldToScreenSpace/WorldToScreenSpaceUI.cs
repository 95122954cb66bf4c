/*
 * Keeps a UI element positioned over a world-space anchor as seen by the isometric view camera. In
 * Awake the element registers with the controller, listens for new anchors, and starts following
 * if an anchor for its link already exists. It then deactivates itself and stays hidden until
 * something activates it. While it is active and holds an anchor transform, a coroutine moves it
 * each frame to the anchor's projected position on the parent canvas. Following begins only when
 * the world-to-screen-space feature flag is on.
 */
using UnityEngine;
using Zenject;
using Zenlanix.CameraManagment;
using Zenlanix.Extensions;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EventSystem;
using System.Collections;
using Zenlanix.Global;

namespace Zenlanix.WorldToScreenSpace
{
    public class WorldToScreenSpaceUI : MonoBehaviour
    {
        private Camera _currentCamera = null;
        private CamerasController _camerasController = null;

        [SerializeField] 
        private RectTransform _rectTransform = null;
        [SerializeField] 
        private RectTransform _parentCanvasRectTransform = null;

        /// <summary>
        /// Set by StartFollow; once it is set, each OnEnable restarts the follow coroutine.
        /// </summary>
        private Transform _anchorTransform = null;
        private WorldToScreenSpaceController _worldToScreenSpaceController = null;
        [SerializeField] 
        private WorldToScreenSpaceController.Link _link = default;

        //--------------------------------------------------
        //INIT
        //--------------------------------------------------

        [Inject]
        private void Constructor(WorldToScreenSpaceController worldToScreenSpaceController, CamerasController camerasController)
        {
            _camerasController = camerasController;
            _worldToScreenSpaceController = worldToScreenSpaceController;
        }

        //UNITY-LIFECYCLE
        private void OnValidate()
        {
            Extensions.ExtensionMethods.HandleNullChecks(_rectTransform);
        }

        //UNITY-LIFECYCLE
        private void Awake()
        {
            Extensions.ExtensionMethods.HandleNullChecks(_parentCanvasRectTransform);

            EventManager.Instance.GetEvent<OnWorldToScreenSpaceAnchorAddedEvent>().objectEvent += OnWorldToScreenSpaceAnchorAdded;
            _worldToScreenSpaceController.UpdateUIDict(_link, this);
            // The camera is captured once here, so positions are projected through the isometric
            // camera even if another camera becomes active later.
            _currentCamera = _camerasController.GetCamerasByType<IsometricViewCameraItem>().GetCamera();

            // Covers the case where the anchor woke before this UI; otherwise the anchor-added
            // event starts following later.
            if (_worldToScreenSpaceController.AnchorDict.ContainsKey(_link) && _worldToScreenSpaceController.AnchorDict[_link] != null)
            {
                StartFollow();
            }

            // Deactivating right after StartFollow stops the coroutine it started and hides the
            // element; the stored anchor transform lets OnEnable resume following.
            gameObject.SetActive(false);
        }

        //UNITY-LIFECYCLE
        private void OnEnable()
        {
            if (_anchorTransform != null)
            {
                StartCoroutine(StartFollowCoroutine());
            }
        }

        //UNITY-LIFECYCLE
        private void OnDestroy()
        {
            EventManager.Instance.GetEvent<OnWorldToScreenSpaceAnchorAddedEvent>().objectEvent -= OnWorldToScreenSpaceAnchorAdded;
        }

        //---------------------------------------------
        //METHODS - PRIVATE
        //---------------------------------------------

        //COROUTINE
        private IEnumerator StartFollowCoroutine()
        {
            // Unity's destroyed-object comparison ends this loop once the anchor is destroyed;
            // yield return null moves the element once per frame.
            while (_anchorTransform != null)
            {
                _rectTransform.localPosition = WorldToCanvasPosition(_parentCanvasRectTransform, _currentCamera, _anchorTransform.position);

                yield return null;
            }
        }

        //---------------------------------------------
        //UTILITY METHODS
        //---------------------------------------------

        //calculate where we are relative to center inside a rect/canvas what should have a anchor in the middle of it
        private Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
        {
            // Viewport coordinates run from 0 to 1 across the camera view, with 0,0 at the
            // bottom-left; assigning to a Vector2 drops the depth value.
            Vector2 canvasPosition = camera.WorldToViewportPoint(position);

            //convert position
            canvasPosition.x *= canvas.sizeDelta.x;
            canvasPosition.y *= canvas.sizeDelta.y;

            //adjust for pivot
            canvasPosition.x -= canvas.sizeDelta.x * canvas.pivot.x;
            // Example: a 1920 by 1080 canvas with pivot 0.5,0.5 and viewport point 0.75,0.5 gives
            // 1440,540, then 480,0 after the pivot shift.
            canvasPosition.y -= canvas.sizeDelta.y * canvas.pivot.y;

            return canvasPosition;
        }

        //EVENT
        private void OnWorldToScreenSpaceAnchorAdded(object linkObject)
        {
            // The payload is a boxed Link; UI elements on other links ignore it.
            if ((WorldToScreenSpaceController.Link)linkObject == _link)
            {
                StartFollow();
            }
        }

        //STARTFOLLOW
        private void StartFollow()
        {
            // With the flag off, nothing is stored or started, so this call neither activates the
            // element nor makes it follow.
            if (FeatureFlagController.UseWorldSpaceToScreenSpaceFeatureFlag)
            {
                _anchorTransform = _worldToScreenSpaceController.AnchorDict[_link].transform;

                // Activating runs OnEnable, which already starts a follow coroutine;
                // StopAllCoroutines below cancels it so only one coroutine runs.
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }

                //START CO-ROUTINE
                StopAllCoroutines();
                StartCoroutine(StartFollowCoroutine());
            }
        }
    }
}
