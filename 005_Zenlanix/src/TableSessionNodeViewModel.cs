/*
 * View model for one session row of the table tree, wrapping a PerformanceSession. Selecting it
 * for comparison first updates the ComparisonSystem for the session. It then passes the same value
 * to each TableClubGroupNodeViewModel child and raises its own event last. It also stores the
 * table's horizontal Scrollbar and parent ScrollRect so they can be read back later.
 */
using System;
using System.Collections.Generic;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.UnitDisplay;
using UnityEngine.UI;

public class TableSessionNodeViewModel : NodeViewModel
{
    public event BooleanDelegate OnSelectForComparison;
    public EventHandler OnSessionUpdated;
    public EventHandler<ShotParameter> OnSetShotParameter;
    public EventHandler<Scrollbar> onSetTableHorizontalScrollbar;
    public EventHandler<ScrollRect> onSetTableParentScrollRect;
    
    private Scrollbar _scrollbar;
    private ScrollRect _scrollRect;
    
    public List<ShotParameter> TableParameters { get; private set; }
    
    public bool IsSelectedForComparison { get; private set; }
    public ShotParameter ShotParameter { get; private set; }
    public PerformanceSession Session => Object as PerformanceSession;

    public TableSessionNodeViewModel(NodeViewModel parent,
        object nodeObject, NodeGameObjectFactory nodeGameObjectFactory, List<ShotParameter> parameters) : base(parent, nodeObject, nodeGameObjectFactory)
    {
        // Parameters are stored once; unlike the club-group rows, nothing here listens for later
        // table-config changes.
        TableParameters = parameters;
    }

    public void SetSelectForComparison(bool isSelectedForComparison)
    {
        // Runs only on a change. Children get the call without updateAnyway, so a child already in
        // the new state raises nothing.
        if (IsSelectedForComparison != isSelectedForComparison)
        {
            IsSelectedForComparison = isSelectedForComparison;
            ServiceLocator.Instance.ComparisonSystem.SetSessionEnabledForComparison(Session, IsSelectedForComparison);

            foreach (var child in Children)
            {
                if (child is TableClubGroupNodeViewModel viewModel)
                {
                    viewModel.SetSelectForComparison(IsSelectedForComparison);
                }
            }            
            OnSelectForComparison?.Invoke(this, IsSelectedForComparison);
        }
    }

    public void UpdateSession()
    {
        OnSessionUpdated?.Invoke(this, EventArgs.Empty);
    }

    public void SetTableHorizontalScrollbar(Scrollbar scrollbar)
    {
        // Only stored; no event is raised, so consumers read it back through
        // GetTableHorizontalScrollbar.
        _scrollbar = scrollbar;
    }

    public void SetTableParentScrollRect(ScrollRect scrollRect)
    {
        _scrollRect = scrollRect;
    }

    public Scrollbar GetTableHorizontalScrollbar()
    {
        return _scrollbar;
    }
    
    public ScrollRect GetTableParentScrollRect()
    {
        return _scrollRect;
    }
}
