using UnityEngine;
using Zenject;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
/// <summary>
/// This script should  be attach to a game object on the first scene
/// to handle application quit events.
/// </summary>
public class ApplicationQuitHandler : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys, so they survive between runs; both hold "true" or "false" strings.
	/// </summary>
	private const string QuitHandledKey = "QuitHandled"; //true or false
	private const string LastQuitKey = "LastQuit"; //Last quit type
	private const string FalseValue = "false";
    private const string TrueValue = "true";

    private IUiManager _uiManager;
    private SessionRecoverManager _sessionRecoverManager;

    [Inject]
	private void Constructor(IUiManager uiManager, SessionRecoverManager sessionRecoverManager)
    {
        _uiManager = uiManager;
        _sessionRecoverManager = sessionRecoverManager;
    }

    private void Start()
	{
        // Register for explicit app quit events
        EventManager.Instance.GetEvent<OnQuitGameEvent>().simpleEvent += SetQuitState;
		// Reset to unhandled on every start; in this class only HandleQuit sets it back to true.
		PlayerPrefs.SetString(QuitHandledKey, FalseValue); //Handle Crash/Freeze
		CheckQuit();
        // Runs after CheckQuit, so only the progress popup is hidden; a recovery page shown there
        // stays open.
        _uiManager.HidePopup<SessionRecoveryProgressPage>();
    }

	private void OnDestroy()
	{
        EventManager.Instance.GetEvent<OnQuitGameEvent>().simpleEvent -= SetQuitState;
    }

    /// <summary>
    /// This method is called when the application is handling the
    /// properly quit. (Done from edit->quit or the window manager).
    /// </summary>
	public void HandleQuit()
	{
        PlayerPrefs.SetString(QuitHandledKey, TrueValue);
	}

	/// <summary> 
	/// Check if quit was handled from last time, if not 
	/// then from crash or freeze or forgot to remove from dock icon.
	/// </summary>
	private void CheckQuit()
	{
        // Only SetQuitState writes "true", just before Application.Quit; any other value,
        // including the empty string returned for a missing key, counts as a run that did not exit
        // through the quit event.
        if (PlayerPrefs.GetString(LastQuitKey) != TrueValue)
		{
			if(_sessionRecoverManager.CheckIfSessionExistsAsync() != null) //If the session file is not null or empty, recover from session
                _uiManager.ShowPopup<SessionRecoveryPage>();
				
		}
		else
		{
			HandleQuit();
		}
    }

	private void SetQuitState()
    {
        PlayerPrefs.SetString(LastQuitKey, TrueValue);
        Application.Quit();
    }
}
