/*
 * Mirrors UI events between two SyncEventsComponent instances: each control in this instance's
 * lists gets a listener that replays its event on the control at the same index in the partner's
 * matching list. The partner is the serialized sibling if set, otherwise another instance found in
 * the scene. Initialize wires the inspector lists once; the Add methods queue controls created at
 * runtime into dynamic lists, which are normally wired at end of frame and then emptied. Listeners
 * only forward from this side, so the partner wires the reverse direction itself, and the static
 * marker fields stop the two directions from echoing each other endlessly.
 */
using Zenlanix.Workflows;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SyncEventsComponent : MonoBehaviour, ISynchronizable
{
    [SerializeField] protected List<Button> buttons = null;
    [SerializeField] protected List<TabButton> tabButtons = null;
    [SerializeField] protected List<TMPro.TMP_InputField> inputFields = null;
    [SerializeField] protected List<Toggle> toggles = null;
    [SerializeField] protected List<Scrollbar> scrollbars = null;

    [SerializeField] protected SyncEventsComponent siblingSyncComponent = null;

    /// <summary>
    /// Shared by every instance: holds the control that last forwarded a button, tab, toggle or
    /// scrollbar event, so the partner's listener can recognise the echo and stop instead of
    /// forwarding it back.
    /// </summary>
    private static object lastEventReceiver = null;
    /// <summary>
    /// Kept apart from lastEventReceiver and read only by input field listeners.
    /// </summary>
    private static object lastInputFieldEventReceiver = null;

    public bool isFirst { get; private set; } = false;
    protected List<Button> dynamicButtons = new List<Button>();
    protected List<TabButton> dynamicTabButtons = new List<TabButton>();
    protected List<TMPro.TMP_InputField> dynamicInputFields = new List<TMPro.TMP_InputField>();
    protected List<Toggle> dynamicToggles = new List<Toggle>();
    protected List<Scrollbar> dynamicScrollbars = new List<Scrollbar>();

    public SyncMediator syncMediator { get; private set; } = null;
    /// <summary>
    /// Coalesces several Add calls in one frame into a single end-of-frame coroutine.
    /// </summary>
    private bool wasDynamicSyncedThisFrame = false;
    private bool initialized = false;

    public GameObject GetGameObject => gameObject;

    public Action<ISynchronizable> OnUnsynchronized { get; set; }

    public void Initialize(SyncMediator mediator)
    {
        // Repeated calls are ignored, so listeners are not added twice through this path.
        if (initialized)
            return;
        syncMediator = mediator;
        if (!siblingSyncComponent)
            siblingSyncComponent = GetMatchingSyncComponent();
        // With no partner found, nothing is wired, but the instance still counts as initialized.
        if (siblingSyncComponent)
            Synchronize(siblingSyncComponent);
        initialized = true;
    }

    public void AddButton(Button button, bool callSync = true)
    {
        dynamicButtons.Add(button);
        // Passing false lets a caller add several controls and then call ActivateDynamicSync once.
        if(callSync)
            ActivateDynamicSync();
    }

    public void AddInputField(TMPro.TMP_InputField inputField, bool callSync = true)
    {
        dynamicInputFields.Add(inputField);
        if(callSync)
            ActivateDynamicSync();
    }

    public void AddToggle(Toggle toggle, bool callSync = true)
    {
        dynamicToggles.Add(toggle);
        if (callSync)
            ActivateDynamicSync();
    }

    public void AddScrollbar(Scrollbar scrollbar, bool callSync = true)
    {
        dynamicScrollbars.Add(scrollbar);
        if (callSync)
            ActivateDynamicSync();
    }

    /// <summary>
    /// This is will sync all dynamic UI elements.
    /// Call driven by AddXXX functions
    /// </summary>
    /// <param name="waitForEndOfFrame">Should we wait to try to sync, or regenerate a sync table this frame.  Default True</param>
    public void ActivateDynamicSync(bool waitForEndOfFrame = true)
    {
        // Example: three AddButton calls in one frame start only one coroutine, which pairs all
        // three buttons with the partner's.
        if (waitForEndOfFrame)
        {
            if (!wasDynamicSyncedThisFrame)
            {
                wasDynamicSyncedThisFrame = true;

                StartCoroutine(EndOfFrameDynamicSyncUpdate());
            }
        }
        else
        {
            // The immediate path does not clear the dynamic lists afterwards.
            DynamicSyncUpdate();
        }
    }

    private IEnumerator EndOfFrameDynamicSyncUpdate()
    {
        yield return new WaitForEndOfFrame();
        // Reset before syncing, so Add calls made later start a fresh coroutine.
        wasDynamicSyncedThisFrame = false;

        //Get all other used Sync Objects, save if it is not this one
        SyncEventsComponent[] syncObjects = FindObjectsOfType<SyncEventsComponent>();
        SyncEventsComponent syncWithThis = null;
        // With more than one other instance, the last one in the returned array wins; the sibling
        // field still takes precedence below.
        foreach (var syncObject in syncObjects)
        {
            if (syncObject != this)
            {
                syncWithThis = syncObject;
            }
        }

        SynchronizeDynamic(siblingSyncComponent ? siblingSyncComponent : syncWithThis);

        // Clearing waits past a fixed update so that a partner whose end-of-frame coroutine runs
        // after this one still finds these lists filled; clearing at once would leave it comparing
        // against empty lists and wiring nothing.
        yield return new WaitForFixedUpdate();
        // Only the list entries go; listeners already added to the controls stay.
        dynamicButtons.Clear();
        dynamicInputFields.Clear();
        dynamicScrollbars.Clear();
        dynamicToggles.Clear();
    }

    private void DynamicSyncUpdate()
    {
        SynchronizeDynamic(GetMatchingSyncComponent());
    }

    public void ClearDynamicLists()
    {
        dynamicButtons.Clear();
        dynamicInputFields.Clear();
        dynamicScrollbars.Clear();
        dynamicToggles.Clear();
    }
    /// <summary>
    /// Empties another instance's lists by reaching its protected fields directly.
    /// </summary>
    public void ClearDynamicLists(SyncEventsComponent syncEventsComponent)
    {
        syncEventsComponent.dynamicButtons.Clear();
        syncEventsComponent.dynamicInputFields.Clear();
        syncEventsComponent.dynamicScrollbars.Clear();
        syncEventsComponent.dynamicToggles.Clear();
    }

    #region Connection
    //HERE WE SYNCHRONIZE TWO UI ELEMENTS. AFTER WHAT ONE GAMEOBJECT IS CHANGED (BEING LEAD SYNCHRONIZABLE) AND AFTER THAT THE OTHER IS CHANGED (BEING FOLLOWER SYNCHRONIZABLE)
    public void Synchronize(ISynchronizable synchronizable)
    {
        // Only the inspector lists are paired here, index by index, forwarding from this side to
        // the other.
        if (synchronizable is SyncEventsComponent thatGameObject)
        {
            SynchronizeButtons(buttons, thatGameObject.buttons);
            SynchronizeTabButtons(tabButtons, thatGameObject.tabButtons);
            SynchronizeInputFields(inputFields, thatGameObject.inputFields);
            SynchronizeToggles(toggles, thatGameObject.toggles);
            SynchronizeScrollbars(scrollbars, thatGameObject.scrollbars);
        }
        else
        {
            // Any other ISynchronizable implementation is rejected.
            throw new InvalidCastException("Cannot cast ISynchronizable to SyncEventsComponent");
        }
    }

    private void SynchronizeDynamic(SyncEventsComponent syncEventsComponent)
    {
        if(syncEventsComponent != null)
        {
            SynchronizeButtons(dynamicButtons, syncEventsComponent.dynamicButtons);
            SynchronizeTabButtons(dynamicTabButtons, syncEventsComponent.dynamicTabButtons);
            SynchronizeInputFields(dynamicInputFields, syncEventsComponent.dynamicInputFields);
            SynchronizeToggles(dynamicToggles, syncEventsComponent.dynamicToggles);
            SynchronizeScrollbars(dynamicScrollbars, syncEventsComponent.dynamicScrollbars);
        }
    }

    private void SynchronizeButtons(List<Button> theseButtons, List<Button> thoseButtons)
    {
        // Lists of different lengths are skipped entirely, with no partial pairing; the same holds
        // for the other control types below.
        if (theseButtons.Count != thoseButtons.Count)
            return;

        for (int i = 0; i < theseButtons.Count; i++)
        {
            Button thisB = theseButtons[i];
            Button thatB = thoseButtons[i];
            SynchronizeButton(thisB, thatB);
        }
    }

    private void SynchronizeButton(Button thisButton, Button otherButton)
    {
        // Trace with listeners on both sides: clicking A sets the marker to A and invokes B; B's
        // listener sees its other button A as the marker, clears it and stops, so each button's
        // own handlers run once.
        thisButton.onClick.AddListener(() =>
        {
            if (lastEventReceiver is Button rec && rec == otherButton)
            {
                lastEventReceiver = null;
                return;
            }

            lastEventReceiver = thisButton;
            otherButton.onClick.Invoke();
        });
    }

    private void SynchronizeTabButtons(List<TabButton> theseButtons, List<TabButton> thoseButtons)
    {
        if (theseButtons.Count != thoseButtons.Count)
            return;

        for (int i = 0; i < theseButtons.Count; i++)
        {
            TabButton thisB = theseButtons[i];
            TabButton thatB = thoseButtons[i];
            SynchronizeTabButton(thisB, thatB);
        }
    }

    private void SynchronizeTabButton(TabButton thisButton, TabButton otherButton)
    {
        thisButton.onClick.AddListener(() =>
        {
            if (lastEventReceiver is TabButton rec && rec == otherButton)
            {
                lastEventReceiver = null;
                return;
            }

            lastEventReceiver = thisButton;
            otherButton.onClick.Invoke();
        });
    }

    private void SynchronizeInputFields(List<TMPro.TMP_InputField> theseInputFields, List<TMPro.TMP_InputField> thoseInputFields)
    {
        if (theseInputFields.Count != thoseInputFields.Count)
            return;

        for (int i = 0; i < theseInputFields.Count; i++)
        {
            TMPro.TMP_InputField thisIF = theseInputFields[i];
            TMPro.TMP_InputField thatIF = thoseInputFields[i];
            SynchronizeInputField(thisIF, thatIF);
        }
    }

    private void SynchronizeInputField(TMPro.TMP_InputField thisInputField, TMPro.TMP_InputField otherInputField)
    {
        thisInputField.onEndEdit.AddListener(value =>
        {
            // Same echo guard as for buttons, but using the input-field marker.
            if (lastInputFieldEventReceiver is TMPro.TMP_InputField rec && rec == otherInputField)
            {
                lastInputFieldEventReceiver = null;
                return;
            }

            lastInputFieldEventReceiver = thisInputField;
            // The text is copied before onEndEdit is invoked, so the other field holds the new
            // value when its handlers run.
            otherInputField.text = value;
            otherInputField.onEndEdit.Invoke(value);
        });
        thisInputField.onValueChanged.AddListener(value =>
        {
            if (lastInputFieldEventReceiver is TMPro.TMP_InputField rec && rec == otherInputField)
            {
                lastInputFieldEventReceiver = null;
                return;
            }

            lastInputFieldEventReceiver = thisInputField;
            // Live typing copies only the text; onEndEdit is forwarded separately above.
            otherInputField.text = value;
        });
    }

    private bool SynchronizeToggles(List<Toggle> theseToggles, List<Toggle> thoseToggles)
    {
        if (theseToggles.Count != thoseToggles.Count)
            return false;

        for (int i = 0; i < theseToggles.Count; i++)
        {
            Toggle thisT = theseToggles[i];
            Toggle thatT = thoseToggles[i];
            SynchronizeToggle(thisT, thatT);
        }

        return true;
    }

    private void SynchronizeToggle(Toggle thisToggle, Toggle otherToggle)
    {
        thisToggle.onValueChanged.AddListener(value =>
        {
            if (lastEventReceiver is Toggle rec && rec == otherToggle)
            {
                lastEventReceiver = null;
                // On the echo, the value is reapplied without notification, so no further
                // onValueChanged fires.
                thisToggle.SetIsOnWithoutNotify(value);
                return;
            }

            lastEventReceiver = thisToggle;
            // Assigning isOn notifies the other toggle's listeners only when its value actually
            // changes.
            otherToggle.isOn = value;
        });
    }

    private void SynchronizeScrollbars(List<Scrollbar> theseScrollbars, List<Scrollbar> thoseScrollbars)
    {
        if (theseScrollbars.Count != thoseScrollbars.Count)
            return;

        for (int i = 0; i < theseScrollbars.Count; i++)
        {
            Scrollbar thisS = theseScrollbars[i];
            Scrollbar thatS = thoseScrollbars[i];
            SynchronizeScrollbar(thisS, thatS);
        }
    }

    private void SynchronizeScrollbar(Scrollbar thisScrollbar, Scrollbar otherScrollbar)
    {
        thisScrollbar.onValueChanged.AddListener(value =>
        {
            if (lastEventReceiver is Scrollbar rec && rec == otherScrollbar)
            {
                lastEventReceiver = null;
                return;
            }

            lastEventReceiver = thisScrollbar;
            otherScrollbar.value = value;
        });
    }
    #endregion

    private SyncEventsComponent GetMatchingSyncComponent()
    {
        // The sibling field short-circuits the scene search.
        if (siblingSyncComponent)
            return siblingSyncComponent;

        // FindObjectsOfType returns only active loaded objects, so an inactive partner is not
        // found here; as in the coroutine, the last other instance wins.
        SyncEventsComponent[] synchronizables = FindObjectsOfType<SyncEventsComponent>();
        SyncEventsComponent result = null;
        foreach (var item in synchronizables)
        {
            if (item != this)
                result = item;
        }
        return result;
    }
}
