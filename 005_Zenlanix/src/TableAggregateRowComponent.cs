/*
 * Builds one row of aggregate cells for a shot group, with one cell per requested parameter, and
 * keeps a label in that row in the current theme color. SetValues checks its inputs and then
 * queues the rebuild on UnityMainThreadDispatcher. The old cells are destroyed and new ones are
 * created from the rowItem prefab later, on the main thread. Each cell's text comes from
 * ViewDataFactory for the given group, parameter and calculation type. SetColor runs on every
 * theme change and finds its label lazily, from the first grandchild of rowLayout.
 */
using System.Collections.Generic;
using Zenlanix.ColorChangeSystem;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableAggregateRowComponent : MonoBehaviour
{
    [SerializeField] private Transform rowLayout;
    [SerializeField] private GameObject rowItem;

    private TMP_Text label;
    private List<GameObject> rowItems = new List<GameObject>();

    #region Event Subscription

    private void Awake()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme += SetColor;
    }

    private void OnDestroy()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme -= SetColor;
    }

    #endregion
    
    /// <summary>
    /// Unity's Destroy is deferred until the end of the frame, so childCount stays the same while
    /// the loop runs and each child is visited once.
    /// </summary>
    private void ResetRow()
    {
        rowItems.Clear();
        
        if (rowLayout == null)
        {
            return;
        }

        for (var i = 0; i < rowLayout.childCount; i++)
        {
            Destroy(rowLayout.transform.GetChild(i).gameObject);
        }
    }

    public void SetValues(ShotGroup group, List<ShotParameter> parameters, CalculationType calcType)
    {
        if (group == null)
        {
            return;
        }

        if (parameters == null)
        {
            return;
        }
        
        // The lambda captures parameters by reference, so the list is read when the queued action
        // runs, not when SetValues is called.
        UnityMainThreadDispatcher.Instance().Enqueue(()=> {
            ResetRow();

            for (var i = 0; i < parameters.Count; i++)
            {
                var item = Instantiate(rowItem, rowLayout);
                rowItems.Add(item);
                var parameter = parameters[i];
                var itemComponent = item.GetComponent<TableItemComponent>();
                itemComponent.Parameter = parameter;

                ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
                var info = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(group, parameter, calcType);

                info.SetCalculation(calcType);
                var value = info.DisplayValue();

                var text = itemComponent.GetText();
                text.text = value;
                text.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText2);
            }
        });
    }

    private void SetColor()
    {
        if (label == null)
        {
            Transform avgRow = rowLayout.GetChild(0).GetChild(0);

            if (avgRow != null)
            {
                label = avgRow.GetComponent<TMP_Text>();
            }
            else
            {
                return;
            }
        }
        label.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText2);
    }
}
