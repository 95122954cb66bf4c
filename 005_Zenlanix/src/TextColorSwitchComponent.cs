/*
 * Colors a text with one of two theme colors depending on an active flag. The last flag is cached
 * and reapplied whenever the color theme changes or the object is enabled.
 */
using Zenlanix;
using Zenlanix.ColorChangeSystem;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class TextColorSwitchComponent : MonoBehaviour
{
    [SerializeField]
    private ContentTypes activeColor;
    [SerializeField]
    private ContentTypes inactiveColor;

    private TMP_Text text;

    private bool activityCache;

    private void Awake()
    {
        text = GetComponent<TMP_Text>();
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += ChangeColor;
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= ChangeColor;
    }

    private void ChangeColor()
    {
        // Until IsActive is first called the cache is false, so the inactive color is applied.
        IsActive(activityCache);
    }

    private void OnEnable()
    {
        ChangeColor();
    }

    /// <summary>
    /// Sets the color of the text based on the activity status of the ColorChooser element
    /// </summary>
    /// <param name="isActive"></param>
    public void IsActive(bool isActive)
    {
        // Guards calls made before Awake has fetched the text; such a call is dropped and does not
        // update the cache.
        if (text == null)
            return;

        activityCache = isActive;
        // Both colors are looked up under the AnalysisConfigurationPage type argument.
        var activeColorTheme = ServiceLocator.Instance.ColorChangeController.GetColor<Zenlanix.UiManagment.Pages.AnalysisConfigurationPage>(activeColor);
        var inactiveColorTheme = ServiceLocator.Instance.ColorChangeController.GetColor<Zenlanix.UiManagment.Pages.AnalysisConfigurationPage>(inactiveColor);

        if (isActive)
        {
            text.color = activeColorTheme;
        }
        else
        {
            text.color = inactiveColorTheme;
        }
    }
}
