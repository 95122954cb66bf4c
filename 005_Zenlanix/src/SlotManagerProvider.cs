using DeviceConnections;
using UnityEngine;
using Zenject;

/// <summary>
/// Wires the left and right device slots into the slot manager and keeps it told of every
/// auto-connection and connection-state change on either slot.
/// </summary>
public class SlotManagerProvider : MonoBehaviour
{
    [SerializeField]
    public DeviceStateProvider LeftProvider;
    [SerializeField]
    public DeviceStateProvider RightProvider;
    public ISlotManager SlotManager;
    public IDeviceConnector Connector;
    private bool isInited = false;
    protected readonly bool DebugEnabled = false;

    private void Start()
    {
        Debugger("SlotManagerProvider - start");
        Initialize();
    }

    /// <summary>
    /// Does nothing unless SlotManager is set before this runs; Start calls it too, so a later call
    /// still works because isInited stays false until the wiring is done.
    /// </summary>
    public void Initialize()
    {
        // only init once per lifecyclee
        if (isInited) return;

        // verify that we have a slot manager, else this will do nothing
        if (SlotManager != null)
        {
            // if providers slots are null, init them to force a setup
            if (LeftProvider.Slot == null)
            {
                // A provider whose Slot is still null gets initialized here so the manager and the
                // event hooks below never see a null slot.
                LeftProvider.Initialize();
            }
            if (RightProvider.Slot == null)
            {
                RightProvider.Initialize();
            }

            // set references in the manager
            SlotManager.Left = LeftProvider.Slot;
            // Assigned before the first OnStateChanges so the manager holds the same slot objects
            // it is handed.
            SlotManager.Right = RightProvider.Slot;

            // inject the initial states
            SlotManager.OnStateChanges(LeftProvider.Slot, RightProvider.Slot);

            // subscribe to state changed events
            LeftProvider.Slot.AutoConnectionChange += (sender, e) =>
            {
                Debugger("SlotManagerProvider - Left - AutoConnectionChange");
                SlotManager.OnStateChanges(LeftProvider.Slot, RightProvider.Slot);
            };
            RightProvider.Slot.AutoConnectionChange += (sender, e) =>
            {
                Debugger("SlotManagerProvider - Right - AutoConnectionChange");
                SlotManager.OnStateChanges(LeftProvider.Slot, RightProvider.Slot);
            };
            // Each handler passes both slots, so the manager always sees the full pair, not just
            // the one that changed.
            LeftProvider.Slot.ConnectionStateChange += (sender, e) =>
            {
                SlotManager.OnStateChanges(LeftProvider.Slot, RightProvider.Slot);
            };
            RightProvider.Slot.ConnectionStateChange += (sender, e) =>
            {
                SlotManager.OnStateChanges(LeftProvider.Slot, RightProvider.Slot);
            };

            // flag as done
            isInited = true;
        }
    }

    private void Debugger(string log)
    {
        if (DebugEnabled)
        {
            Zenlanix.Tools.Logger.Log(log);
        }
    }
}
