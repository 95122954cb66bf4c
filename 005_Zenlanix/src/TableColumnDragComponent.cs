/*
 * Makes a table header column draggable and removable, and stores the resulting column order in
 * the saved table configuration. Start loads the TableConfigDataModel once and keeps its
 * ParameterConfig. A click or drag broadcasts OnTableColumnIndexChangedEvent with the column's
 * parameter and current sibling index, and header and body cells use it to move into the same
 * slot. Ending a drag broadcasts -1, -1 and then reads the new order back from the container
 * hierarchy. Both that path and removal go through TriggerParametersChangedEvent, which writes the
 * JSON and raises OnTableParametersChangedEvent.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TableColumnDragComponent : DragComponent, IPointerClickHandler
{
    [SerializeField] private Button removeButton;

    private TableConfigDataModel tableConfigDataModel;
    private ParameterConfig tableConfig;

    protected override void Start()
    {
        base.Start();

        var dataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.TableConfig);
        tableConfigDataModel = dataModel as TableConfigDataModel;

        // Start throws when the save library returns no model for SystemGuids.TableConfig or one
        // of another type, so every later method can rely on both fields being set.
        if (tableConfigDataModel == null)
        {
            throw new Exception("TableConfigDataModel is null!");
        }

        tableConfig = tableConfigDataModel.GetConfig();

        removeButton.onClick.AddListener(()=> { RemoveParameter(); });

        // Column removal is blocked while the app is in SignatureFitState.
        if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
        {
            removeButton.gameObject.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TriggerDragEvent();
    }

    public override void OnDrag(PointerEventData data)
    {
        TriggerDragEvent();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().InvokeDragEvent(this, -1, -1);

        TriggerParametersChangedEvent(GetOrderedParameters());
    }

    public void RemoveParameter()
    {
        // newParams is the same list object as tableConfig.parameters, so the removal changes the
        // config in place before it is saved.
        var newParams = tableConfig.parameters;
        newParams.Remove(GetComponentInParent<TableHeaderItemComponent>().Parameter);

        TriggerParametersChangedEvent(newParams);
    }

    private void TriggerDragEvent()
    {
        var parameter = GetComponentInParent<TableHeaderItemComponent>().Parameter;
        var siblingIndex = transform.GetSiblingIndex();

        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().InvokeDragEvent(this, (int)parameter, siblingIndex);
    }

    private List<ShotParameter> GetOrderedParameters()
    {
        // Since GetComponentsInChildren will return in hierarchical order
        // we can just simply use it to get the list of parameters in the same order
        var listOfParams = container.GetComponentsInChildren<TableHeaderItemComponent>(true)
            .ToList();

        List<ShotParameter> reorderedList = new List<ShotParameter>();
        foreach (var item in listOfParams)
        {
            // Items still holding the default ShotParameter.None are left out of the saved order.
            if (item.Parameter != ShotParameter.None)
            {
                reorderedList.Add(item.Parameter);
            }
        }

        return reorderedList;
    }

    private void TriggerParametersChangedEvent(List<ShotParameter> parameters)
    {
        tableConfig.parameters = parameters;
        ServiceLocator.Instance.SaveLibrary.WriteJson(tableConfigDataModel);

        EventManager.Instance.InvokeObject<OnTableParametersChangedEvent>(tableConfigDataModel);
    }
}
