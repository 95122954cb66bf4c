/*
 * Decides after startup whether to offer recovery of a previous session. A coroutine hides both
 * panels, waits one second, and then asks SessionRecoverManager whether a session exists through a
 * one-shot callback. With no session the page deactivates; with one, the panels appear only if the
 * saved last-quit flag reads false. Cancel records the quit as handled and closes the page, while
 * Start marks the workflow as coming from an active session, begins recovery, and half a second
 * later turns camera rendering back on.
 */
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.PageComponents
{
    /// <summary>
    /// SessionRecoveryPageComponent handles to propose before session recovery
    /// </summary>
    public class SessionRecoveryPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private bool recoveryEnabled;
        
        // This section used to define whether it will activate the restart panel according to the last quit control
        private const string LastQuitKey = "LastQuit";
        private const string QuitHandledKey = "QuitHandled";

        private const float CheckSessionDelay = 1f;
        private const float RecoveryDelay = 0.5f;
        /// <summary>
        /// Must match the DelayRendering method name exactly, because Invoke looks the method up by
        /// this string; renaming the method without updating this constant means the delayed call
        /// never reaches it.
        /// </summary>
        private const string RecoveryMethodName = "DelayRendering";

        [SerializeField] private GameObject childPanel;
        [SerializeField] private GameObject blockerPanel;

        #region Zenject Injection

        private SessionRecoverManager _sessionRecoverManager;
        private CamerasController _camerasController;

        [Inject]
        private void Constructor(SessionRecoverManager sessionRecoverManager, CamerasController camerasController)
        {
            _sessionRecoverManager = sessionRecoverManager;
            _camerasController = camerasController;
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
        }

        private void Start()
        {
            StartCoroutine(CheckSessionWithDelay());
        }

        private System.Collections.IEnumerator CheckSessionWithDelay()
        {
            // The panels are hidden before the wait so nothing shows while the check is pending.
            blockerPanel.SetActive(false);
            childPanel.SetActive(false);
            yield return new WaitForSeconds(CheckSessionDelay);
            
            // Declared as null first so the lambda can refer to itself and unsubscribe after its
            // first call.
            System.Action<bool> sessionExistsCallback = null;
            sessionExistsCallback = (sessionExists) =>
            {
                Zenlanix.Tools.Logger.Log("Session Recovery: Check-> Session Exists " + sessionExists);
                // No session deactivates the whole page. When a session exists, any LastQuit value
                // other than "false" (compared without regard to case), including an absent key,
                // leaves the panels hidden while the object stays active.
                if (!sessionExists)
                {
                    gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetString(LastQuitKey).ToLower() == "false")
                {
                    blockerPanel.SetActive(true);
                    childPanel.SetActive(true);
                }
                _sessionRecoverManager.OnSessionStatusConfirmed -= sessionExistsCallback;
            };
            // Subscribed before the check starts, so a confirmation raised during
            // DoSessionExistsCheck itself is still caught.
            _sessionRecoverManager.OnSessionStatusConfirmed += sessionExistsCallback;
            _sessionRecoverManager.DoSessionExistsCheck();
        }
        #endregion

        #region Button Methods

        public void OnCancelRecoveryClicked()
        {
            // Storing "true" keeps the panels hidden on the next startup's check unless something
            // else sets the key back to "false".
            PlayerPrefs.SetString(LastQuitKey, "true");
            gameObject.SetActive(false);
        }

        public void OnStartRecoveryButtonClick()
        {
            ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = true;
            _sessionRecoverManager.StartSessionRecovery();
            PlayerPrefs.SetString(QuitHandledKey, "true");
            // Rendering resumes half a second after recovery is requested.
            Invoke(RecoveryMethodName, RecoveryDelay);
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void DelayRendering()
        {
            // Clears the isometric camera's recovery flag before rendering, so the render pass
            // already sees it off.
            _camerasController.GetCamerasByType<IsometricViewCameraItem>().IsRecovering = false;
            _camerasController.RenderCameras();
        }

        #endregion
    }
}
