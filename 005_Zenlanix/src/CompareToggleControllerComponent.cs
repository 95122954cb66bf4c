/*
 * Keeps a compare-mode Toggle in step with app-wide events and publishes its changes. When the
 * user flips the toggle, the value goes to an observable and to OnToggleTracersEvent. Opening
 * reports saves the current toggle value and active shot, then forces the toggle on without
 * publishing. Closing reports restores both saved values. A new shot, or the session browser
 * opening or closing, resets the toggle to off.
 */
using DataSystem;
using System;
using Zenlanix.EventSystem;
using Zenlanix.Repositories;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CompareToggleControllerComponent : InjectableMonoBehaviour, ISessionDACompareDataSource, ISessionDACompareActionHandler
{
    [SerializeField]
    Toggle toggleCompareMode;

    /// <summary>
    /// Shot that was active when reports opened, written back when they close.
    /// </summary>
    PerformanceShot activeShot;

    /// <summary>
    /// Toggle value saved when reports open, so it can be restored when they close.
    /// </summary>
    bool toggleStatus;

    DataSystemFacade _dataSystemFacade;

    Subject<bool> _onCompareModeToggleSubject = new Subject<bool>();
    /// <summary>
    /// Exposed only through the data-source interface, as a read-only observable over the subject.
    /// </summary>
    IObservable<bool> ISessionDACompareDataSource.OnCompareModeToggleObservable => _onCompareModeToggleSubject.AsObservable();

    public void SetCompareModeState(bool state)
    {
        RespondOnCompageModeChanged(state);
    }
    [Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    void Awake()
    {
        // Falls back to a Toggle on the same GameObject when none is assigned in the inspector.
        if (toggleCompareMode == null) toggleCompareMode = GetComponent<Toggle>();

        // Subscribe to reports open/close events
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += RespondToReportsClosed;
        EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent += RespondToSessionBrowserOpened;

        EventManager.Instance.GetEvent<OnSetCompareModeSfe>().boolEvent += RespondOnCompageModeChanged;

        // Subscribe to take shot event
        DataManager.OnShotTaken += RespondToNewShot;

        SubscribeToggleListeners();

        // Runs after the listener is attached, so a toggle that starts on publishes false; one
        // already off changes nothing and raises nothing.
        toggleCompareMode.isOn = false;
    }

    void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= RespondToReportsOpened;
        EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= RespondToReportsClosed;
        EventManager.Instance.GetEvent<OnOpenSessionBrowserEvent>().boolEvent -= RespondToSessionBrowserOpened;

        EventManager.Instance.GetEvent<OnSetCompareModeSfe>().boolEvent -= RespondOnCompageModeChanged;

        DataManager.OnShotTaken -= RespondToNewShot;

        SubscribeToggleListeners(false);
    }

    void SubscribeToggleListeners(bool sub = true)
    {
        if (sub)
        {
            toggleCompareMode.onValueChanged.AddListener((bool isOn) =>
            {
                _onCompareModeToggleSubject.OnNext(isOn);
                EventManager.Instance.InvokeBool<OnToggleTracersEvent>(isOn);
            });
        }
        else
        {
            // Removes every listener added at runtime, not only the lambda added above.
            toggleCompareMode.onValueChanged.RemoveAllListeners();
        }
    }
    /// <summary>
    /// Resets compare mode toggle on every new shot
    /// </summary>
    /// <param name="obj"></param>
    void RespondToNewShot(PerformanceShot obj)
    {
        toggleCompareMode.isOn = false;
    }

    /// <summary>
    /// Sets compare mode toggle on when reports are activated
    /// </summary>
    void RespondToReportsOpened()
    {
        toggleStatus = toggleCompareMode.isOn;
        activeShot = _dataSystemFacade.ActiveManager.ActiveShot;

        // Listeners are detached while the toggle is forced on, so this change reaches neither the
        // subject nor the tracer event.
        SubscribeToggleListeners(false);
        toggleCompareMode.isOn = true;
        SubscribeToggleListeners(true);
    }

    /// <summary>
    /// Sets compare mode toggle to prior state after reports are deactivated
    /// </summary>
    void RespondToReportsClosed()
    {
        // Puts back the shot that was active when reports opened, replacing any shot picked while
        // they were open.
        _dataSystemFacade.ActiveManager.ActiveShot = activeShot;

        toggleCompareMode.isOn = toggleStatus;
        // Sends the restored value to the tracers explicitly, even when it matches the current
        // value.
        EventManager.Instance.InvokeBool<OnToggleTracersEvent>(toggleCompareMode.isOn);
    }
    void RespondOnCompageModeChanged(bool isOn)
    {
        toggleCompareMode.isOn = isOn;
    }

    /// <summary>
    /// Resets the compare mode toggle when the session browser is opened or closed
    /// </summary>
    /// <param name="opened"></param>
    void RespondToSessionBrowserOpened(bool opened)
    {
        // The flag is ignored: opening and closing both turn compare mode off.
        toggleCompareMode.isOn = false;
    }
}
