/*
 * Colors one table background image from the current theme (light for odd rows, dark for even
 * rows, highlighted for the shot column), and the color changes only when one of these methods is
 * called.
 */
using Zenlanix.ColorChangeSystem;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;


public class TableSpriteSwapComponent : MonoBehaviour
{
    [SerializeField] private Image backgroundImage;

    public void SetOddRowBackground()
    {
        backgroundImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowLight);
    }

    public void SetEvenRowBackground()
    {
        backgroundImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowDark);
    }

    public void SetShotColumnBackground()
    {
        backgroundImage.color = ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.tableRowHighlighted);
    }
}
