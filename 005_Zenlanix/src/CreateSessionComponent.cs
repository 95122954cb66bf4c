/*
 * Starts a new session from the UI and resumes a recovered one. CreateSession is gated by a flag
 * that stays off after one use. The flag is re-armed when the component is enabled again or when
 * EnableSessionCreation is called. Creation asks the sibling EditSessionPanelController to create
 * the session, raises the events that close the new-session view and open analysis, hides the
 * shot-group popup, and marks the last quit as not pending.
 */
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using System.Collections;
using UnityEngine;
using Zenject;

public class CreateSessionComponent : MonoBehaviour
{
    EditSessionPanelController editSession = null;
    /// <summary>
    /// Guards against creating a second session from repeated clicks until it is re-armed.
    /// </summary>
    bool creationEnabled = true;

    private const string FalseValue = "False";
    private const string TrueValue = "True";
    private const string LastQuitKey = "LastQuit";
    private const string RecoveryKey = "Recovery";


    IUiManager _uiManager;
    SessionRecoverManager _sessionRecoverManager;
    EnvironmentController _environmentController;

    [Inject]
    void Constructor(IUiManager uiManager, SessionRecoverManager sessionRecoverManager, EnvironmentController environmentController)
    {
        _uiManager = uiManager;
        _sessionRecoverManager = sessionRecoverManager;
        _environmentController = environmentController;
    }

    void OnEnable()
    {
        creationEnabled = true;
    }


    public void CreateSession()
    {
        if (creationEnabled) 
        {
            // Cleared before any work, so a re-entrant call during creation is ignored.
            creationEnabled = false;
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
            // The environment is shown before the panels are updated for the new session.
            _environmentController.ShowHideEnvironment(true);
            // The edit panel must sit on the same GameObject, or Create throws.
            editSession = GetComponent<EditSessionPanelController>();
            Create(editSession);

            _uiManager.GetElement<DefaultLayoutPage>().UpdateDefaultViewPanels();
        }
    }


    public void ReturnToSession()
    {
        PlayerPrefs.SetString(LastQuitKey, FalseValue); // we need to set this first or it will be set back to LastQuit = true  
        PlayerPrefs.SetString(RecoveryKey, TrueValue);
        _sessionRecoverManager.StartSessionResume();
    }

    /// <summary>
    /// Performs the same steps as Create but re-arms creation at the end, then yields a single
    /// frame.
    /// </summary>
    IEnumerator SafeCreate()
    {
        editSession = GetComponent<EditSessionPanelController>();
        editSession.HandleOnCreateSession();
        EventManager.Instance.Invoke<OnNewSessionCloseEvent>();
        EventManager.Instance.Invoke<OnOpenAnalysisCanvasEvent>();
        EventManager.Instance.Invoke<OnOpenSecondScreenAdditionalInformation>();
        _uiManager.HidePopup<NewShotGroupPage>();

        PlayerPrefs.SetString(LastQuitKey, FalseValue);
        creationEnabled = true;
        yield return null;
    }

    void Create(EditSessionPanelController editSession)
    {
        if (editSession == null) throw new System.NullReferenceException("in CreateSessionComponent: EDITSESSION IS NULL");
        // Set before HandleOnCreateSession so the workflow manager already sees the session as
        // active during creation.
        ServiceLocator.Instance.AppWorkflowManager.IsFromActiveSession = true;
        editSession.HandleOnCreateSession();
        EventManager.Instance.Invoke<OnNewSessionCloseEvent>();
        EventManager.Instance.Invoke<OnOpenAnalysisCanvasEvent>();
        EventManager.Instance.Invoke<OnOpenSecondScreenAdditionalInformation>();
        _uiManager.HidePopup<NewShotGroupPage>();

        PlayerPrefs.SetString(LastQuitKey, FalseValue);
    }

    public void EnableSessionCreation() 
    {
        creationEnabled = true;
    }
}
