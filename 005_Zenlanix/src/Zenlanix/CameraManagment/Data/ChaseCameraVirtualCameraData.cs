/*
 * Exposes six serialized Cinemachine virtual cameras through read-only getters: an idle camera,
 * left- and right-handed idle cameras for the second display, a look camera, and air and ground
 * follow cameras. It only holds references; no camera switching happens here.
 */
namespace Zenlanix.CameraManagment.Data
{
    using Cinemachine;
    using UnityEngine;

    public class ChaseCameraVirtualCameraData : MonoBehaviour
    {
        #region SerializedFields

        /// <summary>
        /// Assigned in the inspector; each getter returns its field as is, so an unassigned slot
        /// comes back null.
        /// </summary>
        [SerializeField]
        private CinemachineVirtualCamera _idleCamera;
        [SerializeField]
        private CinemachineVirtualCamera _idleDisplay2LeftHandedCamera;
        [SerializeField]
        private CinemachineVirtualCamera _idleDisplay2RightHandedCamera;
        [SerializeField]
        private CinemachineVirtualCamera _lookCamera;
        [SerializeField]
        private CinemachineVirtualCamera _airFollowCamera;
        [SerializeField]
        private CinemachineVirtualCamera _groundFollowCamera;

        #endregion SerializedFields

        #region PublicMethods

        public CinemachineVirtualCamera GetIdleCamera()
        {
            return _idleCamera;
        }

        public CinemachineVirtualCamera GetDisplay2LeftHandedIdleCamera()
        {
            return _idleDisplay2LeftHandedCamera;
        }

        public CinemachineVirtualCamera GetDisplay2RightHandedIdleCamera()
        {
            return _idleDisplay2RightHandedCamera;
        }

        public CinemachineVirtualCamera GetLookCamera()
        {
            return _lookCamera;
        }

        public CinemachineVirtualCamera GetAirFollowCamera()
        {
            return _airFollowCamera;
        }

        public CinemachineVirtualCamera GetGroundFollowCamera()
        {
            return _groundFollowCamera;
        }

        #endregion
    }
}
