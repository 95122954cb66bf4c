/*
 * Drives one shot row of the table tree by binding a TableShotNodeViewModel to its enable toggle
 * and to events from a TableShotNodeEventContainer. Initialize throws unless the toggle is
 * assigned and the model and container are of those types. It then subscribes to parent collapse
 * and expand, parameter changes, shot updates and deletions, and the shot's own OnEnabled. The
 * enabled state can change from either side: both the toggle and the shot's OnEnabled call
 * SetEnabled on the view model. OnDestroy removes the handlers that Subscribe added.
 */
using System;
using System.Collections.Generic;
using DataSystem;
using Zenlanix.EventSystem;
using Zenlanix.PathTree.EventContainers;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Repositories;
using Zenlanix.Tools;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UiManagment;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TableShotNodeController : NodeController
{
    [SerializeField]
    private Toggle toggleEnable;

    private TableShotNodeViewModel tableShotNodeViewModel;
    private TableShotNodeEventContainer tableShotNodeEventContainer;
    private DataSystemFacade _dataSystemFacade;
    private IGenericSessionDataSource _dataSource;
        [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource)
    {
        _dataSystemFacade = dataSystemFacade;
        _dataSource = sessionDataSource;
    }

    /// <summary>
    /// base.Initialize is not called here. The view model, container and toggle are checked and
    /// kept in this class's own fields.
    /// </summary>
    public override void  Initialize(NodeViewModel model, Transform childContainer, EventContainer eventContainer)
    {
        if (toggleEnable == null)
        {
            throw new ArgumentNullException("toggleEnable was null on Initialize");
        }

        tableShotNodeViewModel = model as TableShotNodeViewModel;
        
        if (tableShotNodeViewModel == null)
        {
            throw new ArgumentNullException("tableShotNodeViewModel was null on Initialize");
        }

        // AddTo ties this subscription to this component's lifetime, so Unsubscribe does not
        // remove it.
        _dataSource.OnShotAddedObservable.Subscribe(OnHandleShotUpdatedWithClubData).AddTo(this);
        tableShotNodeEventContainer = eventContainer as TableShotNodeEventContainer;
        
        if (tableShotNodeEventContainer == null)
        {
            throw new ArgumentNullException("tableShotNodeEventContainer was null on Initialize");
        }
        
        Subscribe(tableShotNodeEventContainer, toggleEnable);
        // Syncs the view model with the shot's stored Enabled value once, at the start.
        tableShotNodeViewModel.SetEnabled(tableShotNodeViewModel.Shot.Enabled);
    }
    
    private void OnDestroy()
    {
        Unsubscribe(tableShotNodeEventContainer, toggleEnable);
    }

    private void Subscribe(TableShotNodeEventContainer tableShotNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.AddListener(SetEnable);
        tableShotNodeEventContainer.SubscribeToOnParentCollapse(HandleOnParentCollapse);
        tableShotNodeEventContainer.SubscribeToOnParentExpand(HandleOnParentExpand);
        tableShotNodeEventContainer.SubscribeToOnParentParametersSet(HandleOnParentParametersSet);
        tableShotNodeEventContainer.SubscribeToOnShotUpdated(HandleShotUpdated);
        tableShotNodeEventContainer.SubscribeToOnShotDeleted_SecondaryThread(HandleOnShotDeleted, _dataSystemFacade);
        tableShotNodeViewModel.Shot.OnEnabled += HandleOnEnabledFromShot;
    }

    private void Unsubscribe(TableShotNodeEventContainer tableShotNodeEventContainer, Toggle toggleEnable)
    {
        toggleEnable.onValueChanged.RemoveListener(SetEnable);

        // The container is still null if Initialize threw before assigning it.
        if (tableShotNodeEventContainer != null)
        {
            tableShotNodeEventContainer.UnsubscribeToOnParentCollapse(HandleOnParentCollapse);
            tableShotNodeEventContainer.UnsubscribeToOnParentExpand(HandleOnParentExpand);
            tableShotNodeEventContainer.UnsubscribeToOnParentParametersSet(HandleOnParentParametersSet);
            tableShotNodeEventContainer.UnsubscribeToOnShotUpdated(HandleShotUpdated);
            tableShotNodeEventContainer.UnsubscribeToOnShotDeleted_SecondaryThread(HandleOnShotDeleted, _dataSystemFacade);
        }

        tableShotNodeViewModel.Shot.OnEnabled -= HandleOnEnabledFromShot;
    }

    /// <summary>
    /// Shot rows are leaves, so asking for a child event container throws.
    /// </summary>
    protected override EventContainer ConstructChildEventContainer()
    {
        throw new NotSupportedException();
    }

    private void HandleOnParentCollapse(object sender, EventArgs args)
    {
        tableShotNodeViewModel.Hide();
    }

    private void HandleOnParentExpand(object sender, EventArgs args)
    {
        tableShotNodeViewModel.Show();
    }
    
    private void HandleOnParentParametersSet(object sender, List<ShotParameter> parameters)
    {
        tableShotNodeViewModel.HandleOnParentParametersSet(parameters);
    }

    private void SetEnable(bool isEnabled)
    {
        tableShotNodeViewModel.SetEnabled(isEnabled);
    }
    
    private void HandleOnEnabledFromShot(object sender, bool isEnabled)
    {
        tableShotNodeViewModel.SetEnabled(isEnabled);
    }

    private void HandleShotUpdated(PerformanceShot shot)
    {
        // Update events are not limited to this row's shot, so the row acts only when the shot is
        // its own, compared by reference.
        if (shot == tableShotNodeViewModel.Shot)
        {
            tableShotNodeViewModel.UpdateShot();
        }
    }

    /// <summary>
    /// For each added shot that has a shot view model, any later change to that view model
    /// refreshes this row. Each call adds one more subscription, and all of them are disposed with
    /// this component.
    /// </summary>
    private void OnHandleShotUpdatedWithClubData(PerformanceShot shot)
    {
        if (shot != null)
        {
            var shotViewModel = _dataSource.GetShotViewModelForShotGuid(shot.Guid);
            if (shotViewModel != null)
            {
                shotViewModel.OnChangeObservable.Subscribe(_ =>
                {
                    tableShotNodeViewModel.UpdateShot();
                    
                }).AddTo(this);
            }
        }
    }
    
    private void HandleOnShotDeleted(PerformanceShot shot, ShotGroup group)
    {
        // The deleted shot is not used here. Rows are refreshed from the group passed along with
        // it.
        tableShotNodeViewModel.UpdateShotRows(group);
    }
}
