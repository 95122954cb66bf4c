/*
 * Body cell of the table: it holds the column's ShotParameter and exposes its text and background
 * image to the row and column builders. Theme changes recolor only the text. The background is
 * colored only when one of the row or shot-column background methods is called, and it keeps that
 * color until the next such call. Like the header cell, it moves to the dragged column's sibling
 * index when its parameter matches the drag event.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Pooling;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TableItemComponent : MonoBehaviour, IPoolable
{
    [SerializeField] private TMP_Text text;
    [SerializeField] private Image image;

    /// <summary>
    /// Only cells whose Parameter equals the dragged parameter follow a drag; None is the value
    /// until a builder assigns one.
    /// </summary>
    public ShotParameter Parameter { get; set; } = ShotParameter.None;

    public Transform GetTransform()
    {
        return transform;
    }

    public TMP_Text GetText()
    {
        return text;
    }

    public Image GetImage()
    {
        return image;
    }

    public void InitializePooledObject(bool isObjectActive)
    {
        gameObject.SetActive(isObjectActive);
    }

    public void SetValue(string value)
    {
        text.text = value;
        SetColor();
    }

    #region Event Subscription

    private void Awake()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme += SetColor;

        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent += HandleDrag;

        // Called once here so the text matches the current theme before the first theme-change
        // event arrives.
        SetColor();
    }

    private void OnDestroy()
    {
        var controller = ServiceLocator.Instance.ColorChangeController;
        controller.OnChangeColorTheme -= SetColor;

        EventManager.Instance.GetEvent<OnTableColumnIndexChangedEvent>().dragColumnEvent -= HandleDrag;
    }

    #endregion

    private void SetColor()
    {
        text.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableBodyText2);
    }

    private void HandleDrag(object sender, int parameter, int index)
    {
        if ((int)Parameter == parameter)
        {
            // This will set the index of the column properly
            transform.SetSiblingIndex(index);
        }
    }

    public void SetOddRowBackground()
    {
        image.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowLight);
    }

    public void SetEvenRowBackground()
    {
        image.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowDark);
    }

    public void SetShotColumnBackground()
    {
        image.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowHighlighted);
    }
}
