/*
 * Listens to the table's paging, parameter and column-drag events and places itself over the
 * dragged column. Paging stores the current page and the number of columns per page. HandleDrag
 * uses them to turn a column's sibling index into a position on the visible page. The remove
 * action calls back into the TableColumnDragComponent that raised the latest drag.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating column selector that follows the column being dragged and, outside the signature fit,
/// offers to remove it; the paging, parameter-change and drag events all hide it.
/// </summary>
public class TableColumnSelector : MonoBehaviour
{
    [SerializeField] private Button blocker;
    [SerializeField] private Button removeButton;

    private TableColumnDragComponent tableColumnComponent;

    /// <summary>
    /// This is the same 120-unit column width that TablePageController uses for paging;
    /// columnOffset shifts the first column.
    /// </summary>
    private int columnWidth = 120;
    private int columnOffset = 15;

    private int page;
    private int numColumns;

    #region Event Subscription

    private void Awake()
    {
        EventManager.Instance.GetEvent<OnPageTableEvent>().pageEvent += HandleOnSetTablePage;
        EventManager.Instance.GetEvent<OnTableParametersChangedEvent>().objectEvent += HandleOnParametersChanged;
        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent += HandleDrag;

        blocker.onClick.AddListener(() => { DisableSelector(); });
        removeButton.onClick.AddListener(() => { RemoveParameter(); });

        DisableSelector();
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnPageTableEvent>().pageEvent -= HandleOnSetTablePage;
        EventManager.Instance.GetEvent<OnTableParametersChangedEvent>().objectEvent -= HandleOnParametersChanged;
        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent -= HandleDrag;
    }

    #endregion

    private void HandleOnSetTablePage(int index, int max)
    {
        // The page event sends a 1-based page, which is kept here 0-based.
        page = index - 1;
        numColumns = max;

        DisableSelector();
    }

    private void HandleOnParametersChanged(object tableData)
    {
        DisableSelector();
    }

    private void HandleDrag(object sender, int parameter, int index)
    {
        // The drag component sends index -1 when a drag ends, and that hides the selector here.
        if (index < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        tableColumnComponent = sender as TableColumnDragComponent;

        EnableSelector();

        // Example: on page 2 with 5 columns per page, page is 1, so sibling index 7 gives
        // pageIndex 2 and an x of 15 + 2 * 120 = 255.
        var pageIndex = index - page * numColumns;

        GetComponent<RectTransform>().anchoredPosition =
            new Vector2(columnOffset + pageIndex * columnWidth, 0);
    }

    private void RemoveParameter()
    {
        // tableColumnComponent is set only by HandleDrag, so removal depends on a drag or click
        // having come first.
        tableColumnComponent.RemoveParameter();
        DisableSelector();
    }

    private void DisableSelector()
    {
        blocker.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void EnableSelector()
    {
        blocker.gameObject.SetActive(true);
        gameObject.SetActive(true);
        // Columns cannot be removed while the app is in SignatureFitState, as on the column's header.
        removeButton.gameObject.SetActive(!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>());
    }
}
