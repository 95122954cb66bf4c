/*
 * Turns a light on while reports are open and off when they close, driven by the two report
 * events. Awake caches the Light on the same GameObject. Start subscribes and OnDestroy
 * unsubscribes, so any report event fired before Start runs is missed.
 */
using Zenlanix.EventSystem;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MobileReportsLightController : MonoBehaviour {
    #region Private

    Light lightning;

    void Awake () {
        lightning = GetComponent<Light>();
	}

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += RespondToReportsClosed;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= RespondToReportsClosed;
    }

    #endregion

    #region Delegate Subscriptions

    void RespondToReportsClosed()
    {
        lightning.enabled = false;
    }

    void RespondToReportsOpened()
    {
        lightning.enabled = true;
    }

    #endregion
}
