/*
 * Drives one row of a virtualized tree view and shows the one child item component that matches
 * the runtime type of the bound navigator item: session, shot group, shot, shot-goes-here or null.
 * Every Bind first invokes the Unsubscribe callbacks of this row and of all five children and
 * hands them the shared actions again. It then activates the matching child, rewires the row's
 * expander and main toggles for that kind, and passes the binding data to the child. The actions
 * must be set from outside before binding. OnDestroy runs the row's own Unsubscribe callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Battlehub.UIControls;
using Zenlanix.UnitDisplay;
using Zenlanix.ShotTree;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ParentRowContainerComponent : MonoBehaviour
{
    // We need to pass actions to our different child items, but they must be populated from outside the game object we're in.
    // เพื่อที่จะเพิ่ม actions ให้กับลูกๆ ของ game object นี้ เราต้องทำการ populate มาจาก script อื่น
    public INavigatorItemActions actions;

    [SerializeField]
    private VirtualizingTreeViewItem VirtualizingTreeViewItem;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private Toggle EnabledToggle;

    [SerializeField]
    private Text Title;

    [SerializeField]
    private Text Detail;

    [SerializeField]
    private Text Detail2;

    [SerializeField]
    private Button Edit;
    [SerializeField]
    private SessionItemComponent SessionItem;

    [SerializeField]
    private ShotGroupItemComponent ShotGroupItem;

    [SerializeField]
    private ShotItemComponent ShotTreeItem;

    [SerializeField]
    private ShotGoesHereItemComponent GoHereTreeItem;

    [SerializeField]
    private NullItemComponent NullTreeItem;

    private PropertyChangedEventHandler propertyChangedEventHandler;

    // If you will add subscriptions, you must write code that unsubscribes from them in this method.
    // ถ้าคุณต้องการเพิ่มการ subscribe คุณจะต้อง unsubscribe method ด้วย
    public Action Unsubscribe;

    /// <summary>
    /// The delegate currently attached to the expander toggle, kept so it can be removed before a
    /// replacement is added; only session and shot-group binds replace it.
    /// </summary>
    private UnityAction<bool> toggleListener;

    /// <summary>
    /// UpdateHierarchy does nothing until Awake has run, so a Bind before Awake leaves child
    /// visibility unchanged.
    /// </summary>
    public bool Woken { get; private set; }

    /// <summary>
    /// Children get whatever actions holds at this moment, null if it has not been assigned yet;
    /// Bind copies it again later.
    /// </summary>
    public void Awake()
    {
        Woken = true;
        SessionItem.actions = actions;
        ShotTreeItem.actions = actions;
        ShotGroupItem.actions = actions;
        GoHereTreeItem.actions = actions;
        NullTreeItem.actions = actions;
    }


    // Called when the parent of our item is destroyed, we need to unsubscribe to avoid memory leaks.
    // จะถูกเรียกเมื่อ parent object ของ item ของเราถูกทำลาย เราจะต้อง unsubscribe handle เพื่อไม่ให้เกิด memory leaks
    private void OnDestroy()
    {
        Unsubscribe?.Invoke();
    }

    internal void Bind(VirtualizingTreeViewItemDataBindingArgs e, bool editMode, ShotParameter param)
    {
        // Runs before the type switch so that handlers from the previous binding are dropped
        // before new ones are attached.
        RefreshSubscriptionsAndActions();
        // Matches on the item's runtime type; an item of none of these types binds nothing and
        // leaves the previously shown child visible.
        switch (e.Item)
        {
            case SessionNavigatorItem sessionItem:
                SetSize(SessionItem);
                UpdateHierarchy(SessionItem);
                UpdateSessionToggleListener(e);
                // The single parameter is wrapped in a one-element list before the session is
                // bound.
                SessionItem.ReceiveDataSelection(new List<ShotParameter>(){param });
                // Sessions and shot groups get their own Selected flag and the row's expansion
                // state; the other kinds get the row's IsSelected instead.
                SessionItem.Bind(sessionItem, e, editMode, sessionItem.Selected, VirtualizingTreeViewItem.IsExpanded);
                break;
            case ShotGroupNavigatorItem shotGroupItem:
                SetSize(ShotGroupItem);
                UpdateHierarchy(ShotGroupItem);
                UpdateShotGroupToggleListener(e);
                ShotGroupItem.Bind(
                    shotGroupItem,
                    e,
                    editMode,
                    shotGroupItem.Selected,
                    VirtualizingTreeViewItem.IsExpanded
                );
                break;
            case ShotNavigatorItem shotItem:
                SetSize(ShotTreeItem);
                UpdateHierarchy(ShotTreeItem);
                UpdateShotToggleListener(e);
                ShotTreeItem.Bind(shotItem, e, VirtualizingTreeViewItem.IsSelected);
                break;
            case ShotGoesHereNavigatorItem goHereItem:
                SetSize(GoHereTreeItem);
                UpdateHierarchy(GoHereTreeItem);
                UpdateGoHereToggleListener(e);
                GoHereTreeItem.Bind(goHereItem, e, VirtualizingTreeViewItem.IsSelected);
                break;
            case NullNavigatorItem nullItem:
                SetSize(NullTreeItem);
                UpdateHierarchy(NullTreeItem);
                UpdateNullToggleListener(e);
                NullTreeItem.Bind(nullItem, e, VirtualizingTreeViewItem.IsSelected);
                break;
        }
    }

    /// <summary>
    /// Clears first and assigns second, so a callback run during unsubscribing still sees the
    /// previous actions on the children.
    /// </summary>
    private void RefreshSubscriptionsAndActions()
    {
        Unsubscribe?.Invoke();
        SessionItem.Unsubscribe?.Invoke();
        ShotGroupItem.Unsubscribe?.Invoke();
        ShotTreeItem.Unsubscribe?.Invoke();
        GoHereTreeItem.Unsubscribe?.Invoke();
        NullTreeItem.Unsubscribe?.Invoke();
        SessionItem.actions = actions;
        ShotGroupItem.actions = actions;
        ShotTreeItem.actions = actions;
        GoHereTreeItem.actions = actions;
        NullTreeItem.actions = actions;
    }

    private void SetSize<TActive>(TActive treeViewComp)
    {
    }

    /// <summary>
    /// Hides all five children and then shows the target; an argument that is not a MonoBehaviour
    /// leaves them all hidden, and any exception is logged by message and swallowed.
    /// </summary>
    private void UpdateHierarchy<TActive>(TActive treeViewComp)
    {
        if (Woken)
        {
            try
            {
                SessionItem?.gameObject?.SetActive(false);
                ShotGroupItem?.gameObject?.SetActive(false);
                ShotTreeItem?.gameObject?.SetActive(false);
                GoHereTreeItem?.gameObject?.SetActive(false);
                NullTreeItem?.gameObject?.SetActive(false);
                (treeViewComp as MonoBehaviour)?.gameObject?.SetActive(true);
            }
            catch (Exception e)
            {
                Zenlanix.Tools.Logger.Log(e.Message);
            }
        }
    }

    /// <summary>
    /// For sessions, both the expander toggle and the row's main toggle forward to
    /// SessionItem.OnCarretPressed; the main toggle's other listeners are removed first.
    /// </summary>
    private void UpdateSessionToggleListener(VirtualizingTreeViewItemDataBindingArgs e)
    {
        if (toggleListener != null)
        {
            VirtualizingTreeViewItem.m_expander.m_toggle.onValueChanged.RemoveListener(toggleListener);
        }

        toggleListener = delegate(bool change){ SessionItem.OnCarretPressed(change); };

        VirtualizingTreeViewItem.m_expander.m_toggle.onValueChanged.AddListener(toggleListener);

        VirtualizingTreeViewItem.m_toggle?.onValueChanged?.RemoveAllListeners();
        VirtualizingTreeViewItem.m_toggle?.onValueChanged.AddListener(toggleListener);
    }

    /// <summary>
    /// For shot groups only the expander forwards to OnCarretPressed; the row's main toggle is left
    /// with no listeners.
    /// </summary>
    private void UpdateShotGroupToggleListener(VirtualizingTreeViewItemDataBindingArgs e)
    {
        if (toggleListener != null)
        {
            VirtualizingTreeViewItem.m_expander.m_toggle.onValueChanged.RemoveListener(toggleListener);
        }

        toggleListener = delegate(bool change){ ShotGroupItem.OnCarretPressed(change); };
        VirtualizingTreeViewItem.m_expander.m_toggle.onValueChanged.AddListener(toggleListener);
        VirtualizingTreeViewItem.m_toggle?.onValueChanged?.RemoveAllListeners();
    }

    private bool shotToggleBodyLock = true;

    private UnityAction<bool> bodyListener;

    /// <summary>
    /// Shot rows only clear the main toggle's listeners; the expander listener is not touched here.
    /// </summary>
    private void UpdateShotToggleListener(VirtualizingTreeViewItemDataBindingArgs e)
    {
        VirtualizingTreeViewItem.m_toggle?.onValueChanged?.RemoveAllListeners();
    }

    private void UpdateGoHereToggleListener(VirtualizingTreeViewItemDataBindingArgs e)
    {
        VirtualizingTreeViewItem.m_toggle?.onValueChanged?.RemoveAllListeners();
    }

    private void UpdateNullToggleListener(VirtualizingTreeViewItemDataBindingArgs e)
    {
        VirtualizingTreeViewItem.m_toggle?.onValueChanged?.RemoveAllListeners();
    }
}
