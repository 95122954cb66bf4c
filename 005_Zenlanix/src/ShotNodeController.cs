/*
 * Binds one shot's view model to an enable toggle, a selection toggle, events from its parent
 * container and the global reports-open and reports-close events. Initialize runs the base setup,
 * casts the model and container to their shot types and subscribes. It then syncs the view model
 * with the shot's enabled flag and the container's current shot parameter. Selection changes set
 * or clear the active shot on DataSystemFacade. Both the enable toggle and the shot's own
 * OnEnabled event feed SetEnabled. OnDestroy removes every handler, skipping the container and
 * shot parts when they are null.
 */
using System;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using UnityEngine;
using UnityEngine.UI;

public class ShotNodeController : NodeController
{
    /// <summary>
    /// The component that enables/disables a shot node
    /// </summary>
    private ShotNodeComponent shotNodeComponent;

    private ShotNodeEventContainer _shotNodeEventContainer;

    private ShotNodeViewModel _shotNodeViewModel;

    [SerializeField] private Toggle _toggleEnable;

    [SerializeField] private Toggle _toggleSelection;

    /// <summary>
    /// Written only by SetSelect, and only while the shot component reports enabled.
    /// </summary>
    private bool _isSelected;

    private DataSystemFacade _dataSystemFacade;

    /// <summary>
    /// Is the shot active or not
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        // The setter is private and SetSelect writes the backing field directly, so IsSelected
        // changes only through the selection toggle path.
        private set => _isSelected = value;
    }

    [Zenject.Inject]
    void Constructor(DataSystemFacade dataSystemFacade)
    {
        _dataSystemFacade = dataSystemFacade;
    }

    private void OnValidate()
    {
        ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _toggleEnable, _toggleSelection });
    }

    private void OnDestroy()
    {
        // The container and shot removals are guarded against null, so a node whose Initialize
        // stopped before subscribing skips those parts.
        Unsubscribe(_shotNodeEventContainer, _toggleEnable, _toggleSelection);
    }

    public override void Initialize(NodeViewModel model, Transform childContainer, EventContainer eventContainer)
    {
        // ConstructChildEventContainer throws here, so this component needs canConstructChildren
        // set to false for the base call to succeed.
        base.Initialize(model, childContainer, eventContainer);

        _shotNodeViewModel = model as ShotNodeViewModel;

        if (_shotNodeViewModel == null)
        {
            throw new ArgumentNullException("_shotNodeViewModel was null on Initialize");
        }

        _shotNodeEventContainer = eventContainer as ShotNodeEventContainer;

        if (_shotNodeEventContainer == null)
        {
            throw new ArgumentNullException("_shotNodeEventContainer was null on Initialize");
        }

        // Must run after the cast above, because Subscribe reads _shotNodeViewModel.Shot to hook
        // its OnEnabled event.
        Subscribe(_shotNodeEventContainer, _toggleEnable, _toggleSelection);

        _shotNodeViewModel.SetEnabled(_shotNodeViewModel.Shot.Enabled);
        // Takes the container's current parameter so a node created after a parameter change still
        // shows the latest one.
        _shotNodeViewModel.SetShotParameter(eventContainer.currentShotParameter);
    }

    public void SetSelectionToggle(bool isToggleSelected)
    {
        // Setting isOn to a different value raises onValueChanged, so this goes through SetSelect
        // like a user click.
        _toggleSelection.isOn = isToggleSelected;
    }

    /// <summary>
    /// Enable or disable a shot node
    /// </summary>
    /// <param name="enabled"></param>
    public void EnableShot(bool enabled)
    {
        shotNodeComponent.SetEnabled(enabled);
    }

    /// <summary>
    /// Can the shot have its state changed
    /// </summary>
    /// <returns></returns>
    public bool IsShotEnabled()
    {
        // Fetched on first use and cached in the field.
        if (shotNodeComponent == null)
        {
            shotNodeComponent = GetComponent<ShotNodeComponent>();
        }

        return shotNodeComponent.GetEnabled();
    }

    private void Subscribe(ShotNodeEventContainer shotNodeEventContainer, Toggle toggleEnable, Toggle toggleSelection)
    {
        toggleEnable.onValueChanged.AddListener(SetEnable);
        toggleSelection.onValueChanged.AddListener(SetSelect);

        shotNodeEventContainer.SubscribeToOnShotParameterChange(SetShotParameter);
        shotNodeEventContainer.SubscribeToOnParentCollapse(HandleOnParentCollapse);
        shotNodeEventContainer.SubscribeToOnParentExpand(HandleOnParentExpand);
        shotNodeEventContainer.SubscribeToOnParentEnabled(HandleOnParentComparison);
        shotNodeEventContainer.SubscribeToOnShotUpdated(HandleShotUpdated);
        shotNodeEventContainer.SubscribeToOnShotTreeExpansion(HandleShotTreeExpansion);
        // Every shot node hooks these global events, so opening reports locks all selection
        // toggles at once.
        Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent +=
            HandleReportsOpen;
        Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent +=
            HandleReportsClose;

        // Changes to the shot's enabled state made elsewhere reach the view model through this
        // handler.
        _shotNodeViewModel.Shot.OnEnabled += HandleOnEnabledFromShot;
    }

    private void Unsubscribe(ShotNodeEventContainer shotNodeEventContainer, Toggle toggleEnable, Toggle toggleSelection)
    {
        toggleEnable.onValueChanged.RemoveListener(SetEnable);
        toggleSelection.onValueChanged.RemoveListener(SetSelect);

        if (shotNodeEventContainer != null)
        {
            shotNodeEventContainer.UnsubscribeToOnShotParameterChange(SetShotParameter);
            shotNodeEventContainer.UnsubscribeToOnParentCollapse(HandleOnParentCollapse);
            shotNodeEventContainer.UnsubscribeToOnParentExpand(HandleOnParentExpand);
            shotNodeEventContainer.UnsubscribeToOnParentEnabled(HandleOnParentComparison);
            shotNodeEventContainer.UnsubscribeToOnShotUpdated(HandleShotUpdated);
            shotNodeEventContainer.UnsubscribeToOnShotTreeExpansion(HandleShotTreeExpansion);
        }

        Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -=
            HandleReportsOpen;
        Zenlanix.EventSystem.EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -=
            HandleReportsClose;

        if (_shotNodeViewModel != null && _shotNodeViewModel.Shot != null)
        {
            _shotNodeViewModel.Shot.OnEnabled -= HandleOnEnabledFromShot;
        }
    }

    protected override EventContainer ConstructChildEventContainer()
    {
        throw new System.NotSupportedException("Shot nodes do not construct child event containers");
    }

    private void HandleOnParentCollapse(object sender, EventArgs args)
    {
        _shotNodeViewModel.Hide();
    }

    private void HandleOnParentExpand(object sender, EventArgs args)
    {
        _shotNodeViewModel.Show();
    }

    private void HandleReportsOpen()
    {
        // While reports are open the selection toggle cannot be clicked, though its value can
        // still be set from code.
        _toggleSelection.interactable = false;
    }
    private void HandleReportsClose()
    {
        _toggleSelection.interactable = true;
    }

    private void HandleOnParentComparison(object sender, bool args)
    {
        _shotNodeViewModel.HandleOnParentComparison(sender, args);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="expand"></param>
    /// <param name="inMotion"></param>
    private void HandleShotTreeExpansion(bool expand, bool inMotion)
    {
        _shotNodeViewModel.NotifyShotTreeExpansion(expand, inMotion);
    }

    /// <summary>
    /// A disabled shot ignores toggle changes. Selecting makes this shot the active one.
    /// Deselecting clears the active shot only if it is this shot: for example, if shot A is active
    /// and shot B is toggled off, A stays active.
    /// </summary>
    private void SetSelect(bool isSelected)
    {
        if (!IsShotEnabled())
            return;

        _isSelected = isSelected;

        var shot = _shotNodeViewModel.Shot;

        if (isSelected == true)
        {
            _dataSystemFacade.SetActiveShot(shot, true);

            return;
        }

        if (_dataSystemFacade.GetActiveShot() == shot)
        {
            _dataSystemFacade.SetActiveShot(null, true);
        }
    }

    private void SetShotParameter(Zenlanix.UnitDisplay.ShotParameter shotParameter)
    {
        _shotNodeViewModel.SetShotParameter(shotParameter);
    }

    private void SetEnable(bool isEnabled)
    {
        _shotNodeViewModel.SetEnabled(isEnabled);
    }

    private void HandleOnEnabledFromShot(object sender, bool isEnabled)
    {
        _shotNodeViewModel.SetEnabled(isEnabled);
    }

    private void HandleShotUpdated(PerformanceShot shot)
    {
        // Updates for all shots reach every node through the container, so the reference check
        // limits the refresh to this node's shot.
        if (shot == _shotNodeViewModel.Shot)
        {
            _shotNodeViewModel.UpdateShot();
        }
    }
}
