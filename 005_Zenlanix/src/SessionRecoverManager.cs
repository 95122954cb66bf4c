/*
 * Restores the most recent player's last session, either rebuilt from stored data for the most
 * recent player or taken from the currently active player. Both routines stop and raise a
 * subscription-upgrade event when any shot uses target practice while that feature is locked.
 * Otherwise they restore shot vectors and handedness, switch the UI to the session layout, enter
 * the active-session workflow state, and set the active session and its last shot group. A
 * separate existence check runs as a coroutine on the recovery page and reports its result through
 * OnSessionStatusConfirmed. The public entry points ask the comparison system to recalculate after
 * either routine.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Zenlanix.CameraManagment;
using Zenlanix.CameraManagment.Cameras;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.PLM.Features;
using Zenlanix.ShotProcessing;
using Zenlanix.Tools;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using SelmeDex;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;


public class SessionRecoverManager : Injectable
{
    /// <summary>
    /// StartRecovery shows the recovery popup only while this is true.
    /// </summary>
    private bool recoveryEnabled = false;

    /// <summary>
    /// Raised with true only when the latest session exists and every shot group in it has a club;
    /// every failure path, including exceptions, raises false.
    /// </summary>
    public event Action<bool> OnSessionStatusConfirmed;
    IUiManager _uiManager;
    CamerasController _camerasController;
    EnvironmentController _environmentController;
    ShotGroupColorRotator _shotGroupColorRotator;
    DataSystem.DataSystemFacade _dataSystemFacade;

    public SessionRecoverManager(IUiManager uiManager,
        CamerasController camerasController,
        EnvironmentController environmentController,
        ShotGroupColorRotator shotGroupColorRotator,
        DataSystem.DataSystemFacade dataSystemFacade)
    {
        _uiManager = uiManager;
        _camerasController = camerasController;
        _environmentController = environmentController;
        _shotGroupColorRotator = shotGroupColorRotator;
        _dataSystemFacade = dataSystemFacade;
    }

    /// <summary>
    /// Polls the player task each frame until it completes; recoverOnly is true here, so the active
    /// player is not changed.
    /// </summary>
    IEnumerator SessionExistsCheckRoutine()
    {
        var playerRoutine = RecoverRecentPlayer(true);
        yield return new WaitUntil(() => playerRoutine.IsCompleted);
        Logger.Log("Session Recovery: Recent player found");
        // The try covers reading Result, so a faulted task or a failing session lookup ends in
        // false instead of escaping the coroutine.
        try
        {
            var player = playerRoutine?.Result;
            if (playerRoutine == null || player == null)
            {
                OnSessionStatusConfirmed?.Invoke(false);
                Logger.Log(1, "Session Recovery: FAILED-> player null");
                yield break;
            }
            if (player.sessions.Count > 0)
            {
                // Only the last session is checked, and a single group with a null club fails the
                // whole check.
                if(player.sessions.Last().ShotGroups.Any(group => group.Club == null))
                {
                    OnSessionStatusConfirmed?.Invoke(false);
                    Logger.Log(2, "Session Recovery: FAILED-> null club in session");
                } else
                {
                    OnSessionStatusConfirmed?.Invoke(true);
                }
            }
            else
            {
                OnSessionStatusConfirmed?.Invoke(false);
                Logger.Log(2, "Session Recovery: FAILED-> player has no sessions");
            }
        } catch
        {
            OnSessionStatusConfirmed?.Invoke(false);
            Logger.Log(2, "Session Recovery: FAILED-> session status fail in try-catch");
        }
    }

    /// <summary>
    /// Main routine handling the recovery of a session from data only.
    /// </summary>
    async Task<PerformanceSession> SessionRecoverRoutine()
    {
        Logger.Log("Session Recovery: START");
        // Reloads the most recent player with its sessions and makes it the active player before
        // the session is picked.
        var playerRoutine = await RecoverRecentPlayer();
        Logger.Log(1, "Session Recovery: player recovered...");
        if (playerRoutine != null)
        {
            // The player's last session, or null if the player has none.
            var sessionRoutine = RecoverSession(playerRoutine);
            if (sessionRoutine != null)
            {
                // When the target practice feature is locked, any session containing a
                // target-practice shot is refused: the upgrade event fires and nothing on screen
                // changes.
                if(sessionRoutine.ShotGroups.Any(group => group.Shots.Any(shot => shot.UsesTargetPractice)) && ServiceLocator.Instance.SubscriptionManager.FeatureLocked(FeatureType.TargetPractice))
                {
                    EventManager.Instance.Invoke<OnLinkSubscriptionUpgradeEvent>();
                    return null;
                }
                Logger.Log(2, "Session Recovery: session recovered...");
                // Shot data is restored only when there are groups; SetUI and FinishRecovery still
                // run for a session with no groups.
                if(sessionRoutine.ShotGroups.Count > 0)
                    await RecoverSessionData(sessionRoutine);
                SetUI();
                Logger.Log(3, "Session Recovery: set UI...");
                FinishRecovery(sessionRoutine);
                Logger.Log(3, "Session Recovery: FINISH");
                return sessionRoutine;
            }
        }
        return null;
    }

    /// <summary>
    /// Main routine handling the recovery of a session off of the cache. Use when the session cannot be recovered from data only.
    /// </summary>
    async Task<PerformanceSession> SessionResumeRoutine()
    {
        Logger.Log("Session Resume: START");
        // Starts from the already active player and reloads it, rather than searching for the most
        // recent one.
        var currPlayer = _dataSystemFacade.GetActivePlayer();
        currPlayer = await _dataSystemFacade.GetPlayerAsync(currPlayer);
        if (currPlayer != null)
        {
            var sessionRoutine = RecoverSession(currPlayer);
            if (sessionRoutine != null)
            {
                if (sessionRoutine.ShotGroups.Any(group => group.Shots.Any(shot => shot.UsesTargetPractice)) && ServiceLocator.Instance.SubscriptionManager.FeatureLocked(FeatureType.TargetPractice))
                {
                    EventManager.Instance.Invoke<OnLinkSubscriptionUpgradeEvent>();
                    return null;
                }
                Logger.Log(1, "Session Resume: session found...");               
                if (sessionRoutine.ShotGroups.Count > 0)
                    await RecoverSessionData(sessionRoutine);
                SetUI();
                Logger.Log(2, "Session Recovery: set UI...");
                FinishRecovery(sessionRoutine);
                Logger.Log(2, "Session Recovery: FINISH");
                return sessionRoutine;
            }
        }
        return null;
    }

    /// <summary>
    /// Called externally to allow session recovery
    /// </summary>
    public void StartRecovery()
    {
        // With recoveryEnabled false, the call does nothing.
        if (recoveryEnabled)
        {
            _uiManager.ShowPopup<SessionRecoveryPage>();
        }
    }

    /// <summary>
    /// Called when a session is trying to be recovered. Check data, not cache
    /// </summary>
    public async void StartSessionRecovery()
    {
        // Recalculate runs after the routine finishes, whether it returned a session or null.
        await SessionRecoverRoutine();
        ServiceLocator.Instance.ComparisonSystem.Recalculate();
    }

    /// <summary>
    /// Called when a session is trying to be recovered. Check cache, not data
    /// </summary>
    public async void StartSessionResume()
    {
        // Same order as StartSessionRecovery: resume first, then recalculate.
        await SessionResumeRoutine();
        ServiceLocator.Instance.ComparisonSystem.Recalculate();
    }

    /// <summary>
    /// The check coroutine is hosted by the recovery page's component, so that component must be a
    /// SessionRecoveryPageComponent; the cast result is used directly.
    /// </summary>
    public void DoSessionExistsCheck()
    {
        (_uiManager.GetElement<SessionRecoveryPage>().GetPageComponent() as Zenlanix.UiManagment.PageComponents.SessionRecoveryPageComponent).StartCoroutine(SessionExistsCheckRoutine());
    }

    /// <summary>
    /// With recoverOnly true, the active player is left unchanged; otherwise it is set, even when
    /// the result is null.
    /// </summary>
    public async Task<FsxLivePlayer<PerformanceSession, PerformanceShot>> RecoverRecentPlayer(bool recoverOnly = false)
    {
        var player = await _dataSystemFacade.GetMostRecentPlayerAsync(false);
        // The most recent player is picked from the players read without their sessions; it is
        // read again with its sessions, groups and shots, as SessionResumeRoutine does.
        if (player != null)
            player = await _dataSystemFacade.GetPlayerAsync(player);
        if(!recoverOnly)
            _dataSystemFacade.SetActivePlayer(player);
        return player;
    }

    public PerformanceSession RecoverSession(FsxLivePlayer<PerformanceSession, PerformanceShot> player)
    {
        // Null when the player has no sessions.
        return player.sessions.LastOrDefault();
    }

    /// <summary>
    /// Sets the active player straight from GetMostRecentPlayerAsync, without the GetPlayerAsync
    /// reload, then takes the last entry of its sessions list; an empty list throws.
    /// </summary>
    public async Task<PerformanceSession> CheckIfSessionExistsAsync()
    {
        var player = await _dataSystemFacade.GetMostRecentPlayerAsync(false);
        _dataSystemFacade.SetActivePlayer(player);
        return player.sessions[player.sessions.Count - 1];
    }

    public void RecoverShotData(ShotGroup shotGroup, FsxLivePlayer<PerformanceSession, PerformanceShot> player)
    {
        // Shots are changed in place: each one gets vector positions from the SDK data source and
        // the player's handedness.
        foreach(PerformanceShot shot in shotGroup.Shots)
        {
            CoreServiceLocator.Instance.SDKDataSource.SetShotVectorPositions(shot);
            shot.RightHanded = player.RightHanded;
        }
    }

    public async Task<PerformanceSession> RecoverSessionData(PerformanceSession session)
    {
        if (session != null)
        {
            // Handedness comes from the player found through the session's foreign key, loaded
            // here, not from the active player.
            var player = await _dataSystemFacade.GetPlayerAsync(session.PlayerForeignKey);

            var oldShotCount = _dataSystemFacade.GetActiveSession()?.ShotGroups.Count;
            int loadedShotGroupCount = 0;
            ServiceLocator.Instance.SessionCoordinatorLoadingController?.LoadedSessions?.ForEach(loaded =>
                loadedShotGroupCount += loaded.ShotGroups.Count);

            foreach (var shotGroup in session.ShotGroups)
            {
                RecoverShotData(shotGroup, player);
            }
        }
        // Returns the same session object, or null when given null.
        return session;
    }
    
    public void FinishRecovery(PerformanceSession session)
    {
        // Order: the workflow state is set first, then the isometric camera is marked as
        // recovering before all cameras render, then the environment and the second-display
        // driving range are shown.
        ServiceLocator.Instance.AppWorkflowManager.SetState<Assets.Scripts.Zenlanix.Workflow.WorkflowStates.ActiveSessionState>();
        IsometricViewCameraItem tempCam = _camerasController.GetCamerasByType<IsometricViewCameraItem>();
        tempCam.IsRecovering = true;
        _camerasController.RenderCameras();
        _environmentController.ShowHideEnvironment(true);
        _environmentController.ShowHideForSecondDisplayDrivingRange(true);
        // With no target mode manager present, listeners are told that target practice mode is
        // off.
        if(ServiceLocator.Instance.TargetModeManager == null)
            EventManager.Instance.GetEvent<OnTargetModePracticeChangedState>().InvokeBool(false);

        // The active session and shot group are set before OnRecoveryUpdate fires, so its
        // listeners see the recovered state.
        SetActives(session);
        EventManager.Instance.Invoke<OnRecoveryUpdate>();
    }

    public void SetUI()
    {
        // Shows the session layout pages and hides both recovery popups, the analysis
        // configuration and the main menu.
        _uiManager.ShowPage<DefaultLayoutPage>();
        _uiManager.ShowPage<AdditionalInformationDisplay2>();
        _uiManager.HidePopup<SessionRecoveryProgressPage>();
        _uiManager.HidePopup<SessionRecoveryPage>();
        _uiManager.HidePage<AnalysisConfigurationPage>();
        _uiManager.HidePage<MainMenuPage>();
    }

    public void SetActives(PerformanceSession session)
    {
        _dataSystemFacade.SetActiveSession(session);
        // For an empty session only the active session is set; NotRecoveringSession is cleared and
        // the last group made active only when groups exist.
        if (session.ShotGroups.Count != 0)
        {
            _dataSystemFacade.NotRecoveringSession = false;
            var shotGroup = session.ShotGroups[session.ShotGroups.Count - 1];
            _dataSystemFacade.SetActiveShotGroup(shotGroup, false, true);
        }
    }
}
