/*
 * Builds the table's header row: one TableHeaderItemComponent per parameter, showing the
 * parameter's name and unit from ViewDataFactory. CreateHeader keeps the parameter list. While the
 * component is enabled, a unit-system change uses that list to rebuild the whole header with the
 * new units. Each rebuild destroys the existing header items before creating new ones from the
 * rowItem prefab.
 */
using System;
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;

public class TableHeaderComponent : MonoBehaviour
{
    [Header("Unit Header")]
    [SerializeField] private Transform rowLayout;
    [SerializeField] private GameObject rowItem;

    [SerializeField] private Color32 unitColor;

    private List<GameObject> rowItems = new List<GameObject>();

    // Use this constant variable for comparison. This may change
    private const string ParameterName = "Angle of Attack";
    private const string ParameterNameShot = "AoA";

    private List<ShotParameter> tableParameters = new List<ShotParameter>();

    #region Unit Subscription
    private void OnEnable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange += RespondToUnitChange;
    }

    private void OnDisable()
    {
        ServiceLocator.Instance.UnitDisplaySettings.NotifyUnitSystemChange -= RespondToUnitChange;
    }
    #endregion

    public void CreateHeader(List<ShotParameter> parameters)
    {
        CreateTableHeader(parameters);
    }

    private void ResetRow()
    {
        rowItems.Clear();

        // Destroy is deferred to the end of the frame, so the child count does not shrink during
        // this loop.
        for (var i = 0; i < rowLayout.transform.childCount; i++)
        {
            Destroy(rowLayout.transform.GetChild(i).gameObject);
        }
    }

    private void CreateTableHeader(List<ShotParameter> parameters)
    {
        if (parameters == null)
        {
            return;
        }

        // The same list reference is kept for RespondToUnitChange; a null list returns before this
        // line, leaving the previous header and list in place.
        tableParameters = parameters;
        ResetRow();

        var viewDataFactory = ServiceLocator.Instance.ViewDataFactory;

        for (var i = 0; i < parameters.Count; i++)
        {
            var displayInfo = viewDataFactory.GetDisplayInfo(parameters[i]);

            var item = Instantiate(rowItem, rowLayout);
            rowItems.Add(item);

            var itemComponent = item.GetComponent<TableHeaderItemComponent>();
            itemComponent.Parameter = parameters[i];

            // Need this to swap texts in the AoA column
            var paramValue = displayInfo.Name;
            // The full name is matched exactly, case included, and shown in its short form.
            if (string.Equals(paramValue, ParameterName, StringComparison.Ordinal))
            {
                paramValue = ParameterNameShot;
            }

            // GetComponent returns null when the text has no TextSwapComponent, in which case no
            // default text is set; SetParameterValue runs in both cases.
            var paramText = itemComponent.GetParameterText().GetComponent<TextSwapComponent>();
            if (paramText != null)
            {
                paramText.SetDefaultText(paramValue);
            }

            itemComponent.SetParameterValue(paramValue);

            var unitValue = displayInfo.Unit.ToUpper();
            // An empty unit, after upper-casing, is shown as "-".
            if (string.Equals(unitValue, string.Empty))
            {
                unitValue = "-";
            }

            // Unlike the parameter name, the unit text is set either through TextSwapComponent or
            // directly, never both.
            var unitText = itemComponent.GetUnitText().GetComponent<TextSwapComponent>();
            if (unitText != null)
            {
                unitText.SetDefaultText(unitValue);
            }
            else
            {
                itemComponent.SetUnitValue(unitValue);
            }
        }
    }

    private void RespondToUnitChange(UnitSystem system)
    {
        CreateTableHeader(tableParameters);
    }
}
