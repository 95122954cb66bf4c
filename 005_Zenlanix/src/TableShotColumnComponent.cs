/*
 * Fills a shot-number column for a shot group, listing the group's shots in reverse order, each
 * with the highlighted shot-column background. The first two children of columnLayout are never
 * removed or hidden; only the cells after them are rebuilt and shown or hidden. Whether those rows
 * are shown is saved per group in DataManager, keyed by the group's hash code.
 */
using System.Linq;
using Zenlanix.ColorChangeSystem;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;

public class TableShotColumnComponent : MonoBehaviour
{
    [SerializeField] private Transform columnLayout;
    [SerializeField] private GameObject columnItem;
    [SerializeField] private Toggle _collapsedToggle;
    private const int ColumnHideStartingIndex = 2;
    private string _shotGroupHash;

    private bool _isCollapsed
    {
        get => ServiceLocator.Instance.DataManager.TableClubShotColumnSaveData.GetTableShotColumnSaveData(_shotGroupHash);
        set => ServiceLocator.Instance.DataManager.TableClubShotColumnSaveData.SetTableShotColumnSaveData(value, _shotGroupHash);
    }

    public void SetValues(ShotGroup group)
    {
        ResetColumn();
        // group must not be null. Its hash code is the key for the saved collapsed state, so the
        // _isCollapsed getter and SetCollapsed use the key of the group last passed to SetValues.
        _shotGroupHash = group.GetHashCode().ToString();
        foreach (var shot in group.Shots.AsEnumerable().Reverse())
        {
            var item = Instantiate(columnItem, columnLayout);
            var itemComponent = item.GetComponent<TableItemComponent>();

            var text = itemComponent.GetText();
            text.text = shot.ShotNumber.ToString();
            text.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText2);

            itemComponent.SetShotColumnBackground();
        }
        
        _collapsedToggle.isOn = _isCollapsed;
        ShowHideRows(_isCollapsed);
    }
    
    /// <summary>
    /// SetCollapsed only stores the flag; the rows change only when ShowHideRows is called.
    /// </summary>
    public void SetCollapsed(bool isCollapsed)
    {
        _isCollapsed = isCollapsed;
    }

    public void ShowHideRows(bool isActive)
    {
        for (int i = ColumnHideStartingIndex; i < columnLayout.childCount; i++)
        {
            columnLayout.GetChild(i).gameObject.SetActive(isActive);
        }
    }

    private void ResetColumn()
    {
        for (var i = ColumnHideStartingIndex; i < columnLayout.childCount; i++)
        {
            Destroy(columnLayout.transform.GetChild(i).gameObject);
        }
    }
}
