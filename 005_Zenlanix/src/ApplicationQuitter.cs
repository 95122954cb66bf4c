/*
 * QuitApplication logs the real time since startup, then raises OnQuitGameEvent through the
 * EventManager singleton.
 */
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

public class ApplicationQuitter : MonoBehaviour
{
    public void QuitApplication()
    {
        Logger.Log("APPLICATION IS QUITTING @" + Time.realtimeSinceStartup + " (run time)");
        EventManager.Instance.Invoke<OnQuitGameEvent>();
    }
}
