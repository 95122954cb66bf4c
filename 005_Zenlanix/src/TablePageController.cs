/*
 * Pages the table horizontally when there are more parameter columns than fit in the width of
 * tableRectTransform. Initialize records the parameter count, computes the columns per page and
 * shows page 1. Only then does it subscribe to parameter, resize and theme events, so nothing is
 * handled before it runs. Every page change goes through SetTablePage, which broadcasts the page
 * and the columns per page on OnPageTableEvent and updates which paging buttons are visible. Pages
 * are numbered from 1.
 */
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;

public class TablePageController : MonoBehaviour
{
    [SerializeField] private RectTransform tableRectTransform;
    [SerializeField] private Button leftPagingButton;
    [SerializeField] private Button rightPagingButton;

    private int parameterCount;
    private int pageIndex = 1;

    private int columnWidth = 120;
    private int maxColumns; 

    public void Initialize(int count)
    {
        parameterCount = count;
        maxColumns = GetMaxColumns();

        SetTablePage(pageIndex, maxColumns);
        SetColor();

        leftPagingButton.onClick.AddListener(() => { SetTablePage(pageIndex - 1, maxColumns); });
        rightPagingButton.onClick.AddListener(() => { SetTablePage(pageIndex + 1, maxColumns); });

        EventManager.Instance.GetEvent<OnTableParametersChangedEvent>().objectEvent += HandleParameterChange;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent += HandleOnResize;

        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme += SetColor;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnTableParametersChangedEvent>().objectEvent -= HandleParameterChange;
        EventManager.Instance.GetEvent<OnShotTreeResizeEvent>().expansionEvent -= HandleOnResize;

        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme -= SetColor;
    }

    private void HandleOnResize(bool expand, bool inMotion)
    {
        // The column count is recalculated only when the resize finishes, and the table then
        // returns to page 1.
        if (!inMotion)
        {
            maxColumns = GetMaxColumns();
            SetTablePage(1, maxColumns);
        }
    }

    public int GetMaxColumns()
    {
        // Example: a width of 850.4 rounds up to 851, 851 / 120 is 7.09, which floors to 7, and
        // subtracting 2 gives 5 columns.
        return Mathf.FloorToInt((Mathf.Ceil(tableRectTransform.rect.width) / columnWidth)) - 2;
    }

    private void HandleParameterChange(object dataModel)
    {
        try
        {
            // If dataModel is not a TableConfigDataModel, the cast gives null and the resulting
            // exception is logged instead of thrown.
            var config = (dataModel as TableConfigDataModel).GetConfig();
            parameterCount = config.parameters.Count;

            var pages = GetPagesCount();

            // After columns are removed the current page may no longer exist: with 6 parameters
            // and 5 columns per page there are 2 pages, so page 3 moves to page 2.
            if (pageIndex > pages)
            {
                SetTablePage(pages, maxColumns);
            }
            else
            {
                SetTablePage(pageIndex, maxColumns);
            }
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.LogError(e);
        }
    }

    private void SetTablePage(int page, int max)
    {
        pageIndex = page;
        EventManager.Instance.GetEvent<OnPageTableEvent>().InvokePaging(page, max);
        CheckActive();
    }

    private int GetMaxPages()
    {
        return Mathf.CeilToInt((float)parameterCount / maxColumns);
    }

    private int GetPagesCount()
    {
        // Same as GetMaxPages but never below 1, so zero parameters still give a valid page 1.
        return Mathf.Max(Mathf.CeilToInt((float)parameterCount / maxColumns), 1);
    }

    private void CheckActive()
    {
        leftPagingButton.gameObject.SetActive(pageIndex > 1);
        // Example: 12 parameters at 5 per page give 3 pages, so the right button shows on pages 1
        // and 2 and is hidden on page 3.
        rightPagingButton.gameObject.SetActive(parameterCount >= maxColumns && pageIndex < GetMaxPages());
    }

    private void SetColor()
    {
        // Have to do this because text doesn't get colored properly on customize page for some reason
        leftPagingButton.GetComponent<Image>().color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableHeaderText);
        rightPagingButton.GetComponent<Image>().color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableHeaderText);
    }
}
