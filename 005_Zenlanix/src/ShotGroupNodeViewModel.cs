/*
 * Tree node view model for one shot group, holding quick-select, comparison, active-group,
 * expansion and toggle-visibility state. Each setter stores the new value and raises its own event
 * so views can follow. Comparison selection is also written into the ShotGroup and the comparison
 * system, and compare mode drives that selection through the user-selection flag. Setting the
 * active group reorders both the scene hierarchy and the parent's child list so the group comes
 * first.
 */
using UnityEngine;
using Zenlanix.PathTree.ViewModel;
using Zenject;
using Zenlanix.UnitDisplay;
using Zenlanix;
using System;
using System.Collections.Generic;
using System.Linq;
using NativeShare.Scripts;
using UnityEngine.UI;
using Zenlanix.PathTree;

public class ShotGroupNodeViewModel : NodeViewModel
{

	public bool IsQuickSelected { get; private set; }
	public bool IsSelectedForComparison { get; private set; }
	public bool IsActiveGroup { get; private set; } = false;
    public bool IsShotTreeExpanded { get; private set; } = true;
    public bool IsToggleShown { get; private set; } = true;
	public ShotParameter ShotParameter { get; private set; }
	public ShotGroup ShotGroup => Object as ShotGroup;
    public event BooleanDelegate? OnQuickSelect;
    public event BooleanDelegate? OnSelectForComparison;
    public event BooleanDelegate? OnSetActiveGroup;
    public event BooleanDelegate? OnShotTreeExpansion;
    public event BooleanDelegate? OnToggleShow;
    private bool selectionSetByUser = true;
    public EventHandler<ShotParameter>? OnSetShotParameter;
    public EventHandler? OnShotUpdated;
    public BooleanDelegate? OnShadowUpdated;

	public ShotGroupNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory, bool isFromSession = false)
        : base(parent, nodeObject, nodeGameObjectFactory)
    {
        // When true, the parent must already have its child container, because its
        // ContentSizeFitter is looked up there.
        if(isFromSession)
        {
            // Prevent attached node's transform from resizing when toggling shot visibility with comparison mode toggled.
            var contentFitter = parent.childContainerTransform.GetComponent<ContentSizeFitter>();
            if(contentFitter != null)
            {
                contentFitter.enabled = false;
            }
        }
    }

    public void SetQuickSelect(bool isQuickSelected)
    {
        if(IsQuickSelected != isQuickSelected)
        {
            IsQuickSelected = isQuickSelected;

            // Selection works like a radio group: turning this one on turns off every other
            // shot-group sibling. The recursion stops because a sibling asked to turn off skips
            // this loop. Example: A is on and B.SetQuickSelect(true) runs; A switches off and
            // raises its event first, then B raises true.
            if(IsQuickSelected)
            {
                foreach(var node in Parent.Children)
                {
                    if (node != this && node as ShotGroupNodeViewModel is ShotGroupNodeViewModel shotGroupNodeViewModel)
                        shotGroupNodeViewModel.SetQuickSelect(false);
                }
            }

            OnQuickSelect?.Invoke(this, isQuickSelected);
        }
    }

    public void SetSelectForComparison(bool isSelectedForComparison, bool updateAnyway = false)
    {
        // updateAnyway forces the write and the notifications even when the state is unchanged, so
        // a compare-mode refresh can resync the group.
        if(IsSelectedForComparison != isSelectedForComparison || updateAnyway)
        {
            IsSelectedForComparison = isSelectedForComparison;
            var enable = IsSelectedForComparison;
			// Enabled is written before the comparison-system call so the call sees the new value,
			// and again after it so the group ends with that value whatever the call did.
			ShotGroup.Enabled = enable;
            ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(ShotGroup, enable);
			ShotGroup.Enabled = enable;
			OnSelectForComparison?.Invoke(this, isSelectedForComparison);
        }
    }

    public void SetActiveGroup(bool isActiveGroup, bool updateAnyway = false)
    {
        if(isActiveGroup != IsActiveGroup || updateAnyway)
        {
            IsActiveGroup = isActiveGroup;

            if(IsActiveGroup)
            {
                // Reordering needs both objects. If either is missing, the new state is kept but
                // nothing is reordered and no event is raised.
                if (_nodeGameObject == null || childContainerTransform == null) return;

                // Putting the row at index 0 and its child container at index 1 keeps the pair
                // together at the top of the parent. MoveChild keeps the view-model order
                // matching. Deactivating moves nothing.
                _nodeGameObject.transform.SetSiblingIndex(0);
                childContainerTransform.SetSiblingIndex(1);
                Parent.MoveChild(this, 0);
            }

            OnSetActiveGroup?.Invoke(this, isActiveGroup);
        }
    }
    
    public void SetShotParameter(ShotParameter shotParameter)
    {
        if(ShotParameter != shotParameter)
        {
            ShotParameter = shotParameter;
            OnSetShotParameter?.Invoke(this, shotParameter);
        }
    }

    public void UpdateShotGroup() => OnShotUpdated?.Invoke(this, EventArgs.Empty);

    public void SetShadow(bool isLastGroup)
    {
        // The last group hides its shadow. Every other group shows it, along with each
        // AccessibleImage under its child container.
        bool showShadow = !isLastGroup;
        OnShadowUpdated?.Invoke(this, showShadow);

        foreach (AccessibleImage shot in this.childContainerTransform.GetComponentsInChildren<AccessibleImage>())
        {
            shot.gameObject.SetActive(showShadow);
        }
    }

    public void SetShotTreeExpansion(bool expand, bool inMotion)
    {
        // Ignored while in motion and raised only on a real change; the tree starts expanded.
        if(!inMotion && IsShotTreeExpanded != expand)
        {
            IsShotTreeExpanded = expand;
            OnShotTreeExpansion?.Invoke(this, IsShotTreeExpanded);
        }
    }

    public void SetCompareMode(bool compareMode, bool updateAnyway = false)
    {
        if(IsToggleShown != compareMode || updateAnyway)
        {
            IsToggleShown = compareMode;
            OnToggleShow?.Invoke(this, IsToggleShown);
            // Leaving compare mode always deselects, and entering it selects only when
            // selectionSetByUser is true. Example: compareMode true with the flag false shows the
            // toggle but leaves the group unselected.
            bool toggleOn = compareMode && selectionSetByUser;
            SetSelectForComparison(toggleOn, updateAnyway);
        }
    }

    public void SetSelectionFromUser(bool set) => selectionSetByUser = set;

    /// <summary>
    /// Children must be a List&lt;Node&gt;. The node is complete when it has one child per shot, so
    /// 2 children for 3 shots gives false.
    /// </summary>
    public bool AllChildrenInitialized() => (Children as List<Node>).Count == ShotGroup.Shots.Count;
}
