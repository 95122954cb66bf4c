/*
 * Creates a new session when the UI asks: takes a temporary session from the injected data facade,
 * optionally replaces its GUID, saves it to database and cloud, fires the create-shot-group event,
 * activates the editor's current shot group, updates the session, then moves the workflow to the
 * active-session state. Zenject must call Constructor first so the facade is set.
 */
using System;
using System.Threading.Tasks;
using DataSystem;
using SelmeDex;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

public class EditSessionPanelController : MonoBehaviour
{
    [SerializeField] private EditShotGroupUIComponent _shotGroupCreator;
    private DataSystemFacade _dataSystemFacade;

    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void Awake()
    {
        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _shotGroupCreator });
    }

    async Task CreateSession(string sessionId = null)
    {
        var newSession = _dataSystemFacade.GetTempSession();
        
        // A null or empty id keeps the GUID the temporary session already has.
        if (!string.IsNullOrEmpty(sessionId))
        {
            newSession.SessionGUID = sessionId;
        }

        Logger.Log("in EditSessionController: Adding Session...");
        await _dataSystemFacade.AddSessionToDbAndCloud(newSession, true);
        Logger.Log(1,"... Added Session");

        // The event runs before CurrentShotGroup is read below, so anything its handlers change
        // there is seen by SetActiveShotGroup.
        EventManager.Instance.GetEvent<OnCreateShotGroupEvent>().Invoke();
        _dataSystemFacade.SetActiveShotGroup(_shotGroupCreator.CurrentShotGroup, true, true);

        Logger.Log(1,"in EditSessionController: Entering UpdateSession...");
        await _dataSystemFacade.UpdateSessionAsync(newSession);
        Logger.Log(2, "...in EditSessionController: Exiting UpdateSession");

        // An active-session or signature-fit state is left as it is, so creating a session does
        // not pull the app out of signature fitting.
        if (!ServiceLocator.Instance.AppWorkflowManager.CheckState<ActiveSessionState>() &&
            !ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
        {
            ServiceLocator.Instance.AppWorkflowManager.SetState<ActiveSessionState>();
        }
    }

    public async void HandleOnCreateSession()
    {
        await CreateSession();
    }
}
