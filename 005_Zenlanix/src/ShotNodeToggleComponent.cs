using Zenlanix;
using Zenlanix.ColorChangeSystem;
using Zenlanix.UiManagment.Pages;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A component for switching tree visibility on and off.
/// The system uses four images(colors) for the combinations of the on/off and selected/unselected states.
/// </summary>
public class ShotNodeToggleComponent : MonoBehaviour
{
    [SerializeField] public Image isOnImage;
    [SerializeField] public Image isSelectedImage;
    [SerializeField] public Image isDisabledImage;
    [SerializeField] public Image isDisabledSelectedImage;

    [SerializeField] private Toggle toggle;
    private bool selected = false;
    private float alpha = 1;

    /// <summary>
    /// Sets the shot node selected refreshed the toggle ui component.
    /// </summary>
    /// <param name="select"><c>true</c>if the current component controls the selected shot node, otherwise <c>false</c>.</param>
    public void SetSelected(bool select)
    {
        selected = select;
        if (toggle != null && gameObject.activeInHierarchy)
        {
            // Unity cannot start a coroutine on an inactive object, so while hidden only the
            // stored state changes and the images refresh on the next OnEnable.
            StartCoroutine(SwapImageCoroutine(toggle.isOn, selected));
        }
    }

    /// <summary>
    /// Sets the alpha refreshed the toggle ui component.
    /// </summary>
    /// <param name="alpha">The alpha value.</param>
    public void SetAlpha(float alpha)
    {
        this.alpha = alpha;
        if (toggle != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(SwapImageCoroutine(toggle.isOn, selected));
        }
    }

    /// <summary>
    /// Handles the on value changed.
    /// </summary>
    /// <param name="isOn">if set to <c>true</c> [is on].</param>
    public void HandleOnValueChanged(bool isOn)
    {
        if (toggle != null)
        {
            // Reads toggle.isOn rather than the argument. Both hold the same value when the toggle
            // raises the event.
            StartCoroutine(SwapImageCoroutine(toggle.isOn, selected));
        }
    }

    /// <summary>
    /// Components OnEnable.
    /// </summary>
    private void OnEnable()
    {
        // The listener is added here and removed in OnDisable, so repeated enable cycles never
        // stack listeners. The direct call then shows any state change made while the object was
        // disabled.
        toggle.onValueChanged.AddListener(HandleOnValueChanged);
        HandleOnValueChanged(toggle.isOn);
    }

    /// <summary>
    /// Components OnDisable.
    /// </summary>
    private void OnDisable()
    {
        toggle.onValueChanged.RemoveListener(HandleOnValueChanged);
    }

    /// <summary>
    /// The component performs multiple cross faces to switch the current ui.
    /// </summary>
    /// <param name="isOn"><c>true</c>if the toggle is on, otherwise <c>false</c>.</param>
    /// <param name="isSelected"><c>true</c>if the component controls the selected shot node, otherwise <c>false</c>.</param>
    /// <returns>An <c>IEnumerator</c> that waits one frame to execute the code.</returns>
    private IEnumerator SwapImageCoroutine(bool isOn, bool isSelected)
    {
        // Exactly one of the four images is shown for each on/selected combination, and the other
        // three are faded to zero.
        if (isOn && isSelected)
        {
            SetBackground(isSelectedImage, true);
            SetBackground(isOnImage, false);
            SetBackground(isDisabledImage, false);
            SetBackground(isDisabledSelectedImage, false);
        }

        else if (!isOn && isSelected)
        {
            SetBackground(isDisabledSelectedImage, true);
            SetBackground(isSelectedImage, false);
            SetBackground(isOnImage, false);
            SetBackground(isDisabledImage, false);
        }

        else if (isOn && !isSelected)
        {
            SetBackground(isOnImage, true);
            SetBackground(isSelectedImage, false);
            SetBackground(isDisabledSelectedImage, false);
            SetBackground(isDisabledImage, false);
        }
        else
        {
            SetBackground(isDisabledImage, true);
            SetBackground(isSelectedImage, false);
            SetBackground(isOnImage, false);
            SetBackground(isDisabledSelectedImage, false);
        }
        // Every image change happens before this yield, so the swap completes inside the
        // StartCoroutine call. The yield only ends the coroutine one frame later.
        yield return null;
    }

    /// <summary>
    /// Sets the background image component active or inactive
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="enabled"><c>true</c>for image enabled otherwise <c>false</c></param>
    private void SetBackground(Image image, bool enabled)
    {
        if (enabled)
        {
            // A zero duration applies the fade at once. CrossFadeAlpha works on the canvas
            // renderer, not on image.color, so it does not interfere with the alpha that SetColor
            // keeps.
            image.CrossFadeAlpha(alpha, 0, true);
        }
        else
        {
            image.CrossFadeAlpha(0, 0, false);
        }
    }

    private void Awake()
    {
        var colorChangeController = ServiceLocator.Instance.ColorChangeController;
        // Subscribed for the object's whole lifetime (Awake to OnDestroy), so theme changes still
        // apply while the object is disabled.
        colorChangeController.OnChangeColorTheme += SetColor;
        SetColor();
    }

    private void OnDestroy()
    {
        var colorChangeController = ServiceLocator.Instance.ColorChangeController;
        colorChangeController.OnChangeColorTheme -= SetColor;
    }

    private void SetColor()
    {
        ApplyColorWithAlpha(isOnImage, ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.activeEyeUnselected));
        ApplyColorWithAlpha(isSelectedImage, ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.activeEyeSelected));
        ApplyColorWithAlpha(isDisabledImage, ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.unactiveEyeUnselected));
        ApplyColorWithAlpha(isDisabledSelectedImage, ServiceLocator.Instance.ColorChangeController.GetColor<DefaultLayoutPage>(ContentTypes.unactiveEyeSelected));
    }

    private void ApplyColorWithAlpha(Image image, Color color)
    {
        Color oldColor = image.color;
        Color newColor = color;
        // Only the RGB channels come from the theme. Any alpha authored on the image stays as it
        // is.
        newColor.a = oldColor.a; // saving initial alpha value
        image.color = newColor;
    }
}
