/*
 * Tree node view model for a performance session. It tracks whether the session is chosen for
 * comparison, reports that choice to the comparison system, and raises events for listeners on
 * selection, shot-tree expansion and session updates.
 */
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenject;
using Zenlanix.UnitDisplay;
using Zenlanix;
using System.Linq;
using System;
using NativeShare.Scripts;
using Zenlanix.PathTree;

public class SessionNodeViewModel : NodeViewModel
{

	public bool IsSelectedForComparison { get; private set; }
	public ShotParameter ShotParameter { get; private set; }
	public PerformanceSession Session => Object as PerformanceSession;
    public bool ComparisonToggleShown = false;
    private bool selectionSetByUser = true;
    public event BooleanDelegate? OnSelectForComparison;
    public event BooleanDelegate? OnShotTreeExpansion;
    public EventHandler<ShotParameter>? OnSetShotParameter;
    public EventHandler? OnSessionUpdated;

	public SessionNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory)
        : base(parent, nodeObject, nodeGameObjectFactory) { }

    public void SetSelectForComparison(bool isSelectedForComparison)
    {
        if(IsSelectedForComparison != isSelectedForComparison)
        {
            // The stored value is the request ANDed with selectionSetByUser. With that flag false,
            // asking for true stores false, yet the comparison system and the event are still
            // notified with false.
            IsSelectedForComparison = isSelectedForComparison && selectionSetByUser;
            ServiceLocator.Instance.ComparisonSystem.SetSessionEnabledForComparison(Session, IsSelectedForComparison);
			OnSelectForComparison?.Invoke(this, IsSelectedForComparison);
        }
    }

    public void UpdateSession() => OnSessionUpdated?.Invoke(this, EventArgs.Empty);

    public void SetShotTreeExpansion(bool expand, bool inMotion)
    {
        // Nothing is stored and there is no change check, so each call made outside motion raises
        // the event again.
        if(!inMotion)
        {
            OnShotTreeExpansion?.Invoke(this, expand);
        }
    }

    /// <summary>
    /// Every child must be a ShotGroupNodeViewModel, because a failed cast gives null and the call
    /// on it throws. A session with no children counts as initialized.
    /// </summary>
    public bool AllChildrenInitialized() => Children.All(node => (node as ShotGroupNodeViewModel).AllChildrenInitialized());

    public void SetSelectionFromUser(bool set) => selectionSetByUser = set;
}
