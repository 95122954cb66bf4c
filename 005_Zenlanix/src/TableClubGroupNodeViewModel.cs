/*
 * View model for one club-group row of a table tree, wrapping a ShotGroup. Each setter changes
 * state and then raises the matching event, so a view attached later must read the properties to
 * get current values. Comparison selection is also pushed to the ComparisonSystem. SetCompareMode
 * drives both whether the toggle is shown and that selection. Table columns come from the
 * constructor or from the global table-parameter event.
 */
using System;
using System.Collections.Generic;
using Zenlanix.EventSystem;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;

public class TableClubGroupNodeViewModel : NodeViewModel
{
    public event BooleanDelegate OnSelectForComparison;
    public event BooleanDelegate OnSetActiveGroup;
    public event BooleanDelegate OnToggleShow;
    public EventHandler<List<ShotParameter>> OnSetTableParameters;
    public EventHandler<ShotParameter> OnSetShotParameter;
    public EventHandler OnShotUpdated;
    
    public EventHandler<Scrollbar> onSetTableHorizontalScrollbar;
    public EventHandler<ScrollRect> onSetTableParentScrollRect;

    /// <summary>
    /// Starts true, so the first SetCompareMode(true) changes nothing unless updateAnyway is set.
    /// </summary>
    public bool IsToggleShown { get; private set; } = true;
    public bool IsSelectedForComparison{ get; private set; }
    public bool IsActiveGroup { get; private set; }
    public List<ShotParameter> TableParameters { get; private set; }
    public ShotParameter ShotParameter { get; private set; }

    public ShotGroup ShotGroup => Object as ShotGroup;
    
    /// <summary>
    /// Starts true and is never reassigned here, so compare mode alone decides the selection.
    /// </summary>
    private bool selectionSetByUser = true;

    public TableClubGroupNodeViewModel(NodeViewModel parent, NodeGameObjectFactory nodeGameObjectFactory, object nodeObject, List<ShotParameter> parameters) :
        base(parent, nodeObject, nodeGameObjectFactory)
    {
        // Subscribes to the global table-parameter event so every row follows config changes;
        // Destroy unsubscribes, so a discarded row is not kept alive by the event.
        var onTableParametersChanged = EventManager.Instance.GetEvent<OnTableParametersChangedEvent>();
        onTableParametersChanged.objectEvent += HandleOnSetTableParameters;
        SetTableParameters(parameters);
    }

    /// <summary>
    /// Reuses an existing game object and only re-runs controller initialization. Parent must be a
    /// NodeViewModel, because its childContainerTransform is read without a null check.
    /// </summary>
    public override void Instantiate()
    {
        NodeViewModel parentViewModel = Parent as NodeViewModel;

        if (_nodeGameObject == null)
        {
            _nodeGameObject = _nodeGameObjectFactory.InstantiateNodeGameObject(this, parentViewModel.childContainerTransform);
        }
        _nodeGameObjectFactory.InitializeNodeController(this, _nodeGameObject, parentViewModel.childContainerTransform);
    }

    public override void Destroy()
    {
        EventManager.Instance.GetEvent<OnTableParametersChangedEvent>().objectEvent -= HandleOnSetTableParameters;
        base.Destroy();
    }

    public void SetSelectForComparison(bool isSelectedForComparison, bool updateAnyway = false)
    {
        // updateAnyway forces the ComparisonSystem call and the event even when the value is
        // unchanged.
        if (IsSelectedForComparison != isSelectedForComparison || updateAnyway)
        {
            IsSelectedForComparison = isSelectedForComparison;
            // Enabled is set before the ComparisonSystem call and written again afterwards from
            // tempEnabled, so the group ends with the requested value whatever that call does to
            // it.
            bool tempEnabled = IsSelectedForComparison;
            ShotGroup.Enabled = IsSelectedForComparison;
            ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(ShotGroup, tempEnabled);
            ShotGroup.Enabled = tempEnabled;
            OnSelectForComparison?.Invoke(this, isSelectedForComparison);
        }
    }

    public void SetActiveGroup(bool isActiveGroup)
    {
        if (isActiveGroup != IsActiveGroup)
        {
            IsActiveGroup = isActiveGroup;
            // Only activation reorders anything. The row's game object moves to sibling 0 and its
            // child container to sibling 1, right below it. The model moves to index 0 of its
            // parent. Deactivating leaves all positions unchanged, but the event still fires.
            if (IsActiveGroup)
            {
                _nodeGameObject.transform.SetSiblingIndex(0);
                
                if (childContainerTransform != null)
                {
                    childContainerTransform.SetSiblingIndex(1);
                }

                Parent.MoveChild(this, 0);
            }

            OnSetActiveGroup?.Invoke(this, isActiveGroup);
        }
    }

    public void SetTableParameters(List<ShotParameter> parameters)
    {
        // There is no equality check, so every call, including each config change, raises
        // OnSetTableParameters again.
        TableParameters = parameters;
        OnSetTableParameters?.Invoke(this, parameters);
    }

    public void SetTableHorizontalScrollbar(Scrollbar scrollbar)
    {
        onSetTableHorizontalScrollbar?.Invoke(this, scrollbar);
    }

    public void SetTableParentScrollRect(ScrollRect scrollRect)
    {
        onSetTableParentScrollRect?.Invoke(this, scrollRect);
    }

    public void SetShotParameter(ShotParameter shotParameter)
    {
        if (ShotParameter != shotParameter)
        {
            ShotParameter = shotParameter;
            OnSetShotParameter?.Invoke(this, shotParameter);
        }
    }

    public void UpdateShotGroup()
    {
        OnShotUpdated?.Invoke(this, EventArgs.Empty);
    }

    private void HandleOnSetTableParameters(object dataModel)
    {
        // dataModel must be a TableConfigDataModel; any other type makes the cast null and throws
        // here.
        var config = (dataModel as TableConfigDataModel).GetConfig();
        SetTableParameters(config.parameters);
    }
    
    public void SetCompareMode(bool compareMode, bool updateAnyway = false)
    {
        if (IsToggleShown != compareMode || updateAnyway)
        {
            IsToggleShown = compareMode;
            OnToggleShow?.Invoke(this, IsToggleShown);

            // Example: compareMode false hides the toggle and deselects the group, which removes
            // it from comparison. compareMode true shows the toggle and selects the group.
            bool isSelectedForComparison = compareMode && selectionSetByUser;
            SetSelectForComparison(isSelectedForComparison, updateAnyway);
        }
    }
}
