/*
 * Header cell for one table column: it holds the column's ShotParameter, its name and unit texts,
 * and a delete image colored from the theme. It recolors when created and on every theme change.
 * It also listens to OnTableColumnIndexChangedEvent, so the cell whose parameter matches a dragged
 * column moves to the same sibling index. Pooling support only toggles the GameObject's active
 * state.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Pooling;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableHeaderItemComponent : MonoBehaviour, IPoolable
{
    [SerializeField] private TMP_Text text;
    [SerializeField] private TMP_Text unitText;
    [SerializeField] private Image deleteButton;

    /// <summary>
    /// None marks a cell with no assigned column; TableColumnDragComponent leaves such cells out of
    /// the saved order.
    /// </summary>
    public ShotParameter Parameter { get; set; } = ShotParameter.None;

    public Transform GetTransform()
    {
        return transform;
    }

    public TMP_Text GetParameterText()
    {
        return text;
    }

    public TMP_Text GetUnitText()
    {
        return unitText;
    }

    #region Event Subscription

    private void Awake()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme += SetColor;

        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent += HandleDrag;

        SetColor();
    }

    private void OnDestroy()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme -= SetColor;

        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent -= HandleDrag;
    }

    #endregion

    public void InitializePooledObject(bool isObjectActive)
    {
        gameObject.SetActive(isObjectActive);
    }

    public void SetParameterValue(string value)
    {
        // The value passes through LanguageProcessor.GetString before the split, so the split
        // applies to the text that GetString returns.
        value = LanguageProcessor.GetString(value);

        string headerText;
        // Only the first space becomes a line break: "Ball Speed Max" becomes "Ball" and "Speed
        // Max" on two lines.
        var spaceIndex = value.IndexOf(" ");
        if (spaceIndex >= 0)
        {
            var firstLine = value.Substring(0, spaceIndex);
            var secondLine = value.Substring(spaceIndex + 1);
            headerText = firstLine + "\n" + secondLine;
        }
        else
        {
            headerText = value;
        }

        text.text = headerText;
        SetColor();
    }

    public void SetUnitValue(string value)
    {
        unitText.text = value;
        SetColor();
    }

    private void SetColor()
    {
        text.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableHeaderText);
        unitText.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableHeaderUnitText);
        deleteButton.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableHeaderImage);
    }

    private void HandleDrag(object sender, int parameter, int index)
    {
        // The event passes the parameter as an int, so the enum is cast for the comparison.
        if ((int)Parameter == parameter)
        {
            // This will set the index of the column properly
            transform.SetSiblingIndex(index);
        }
    }
}
