/*
 * Fades a UI image from clear to its starting color over 0.4 seconds, then optionally enables a
 * parent button and unlocks a nearby LockableUiComponent. Start captures the original color from
 * this object's Image or from the first device image; Hide blanks it and FadeOnRun restarts the
 * fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.UI.Fades;

/// <summary>
/// This class is used on UI elements that need special transitional graphics ("dec stuff")
/// </summary>
public class FadeOn : MonoBehaviour, IFade
{
    float time = .4f;

    private Coroutine coroutine;

    [SerializeField]
    private Image[] deviceImages;

    [SerializeField]
    private bool buttonEnabler;

    [SerializeField]
    private Button parentButton;
    private Color originalColor;
    private Image image;

    void Start()
    {
        image = GetComponent<Image>();
        if (image)
        {
            originalColor = image.color;
        }
        else
        {
            // Without an Image here, deviceImages needs at least two entries, since the fade
            // writes indices 0 and 1.
            originalColor = deviceImages[0].color;
        }
    }

    private void OnDisable()
    {
        // Restores color and unlocks, so a fade interrupted by disabling does not leave the
        // element clear or locked.
        if (image != null)
        {
            image.color = originalColor;
        }
        UnlockAfterFade();
    }

    /// <summary>
    /// Used if fade on is meant to be hidden instead of "off".
    /// </summary>
    public void Hide()
    {
        if (coroutine != null) { StopCoroutine(coroutine); }
        if (buttonEnabler)
            parentButton.interactable = false;
        Color clear = Color.clear;
        clear.a = 0;
        if (image)
            image.color = clear;
    }

    /// <summary>
    /// Fades the UI element on.
    /// </summary>
    public void FadeOnRun()
    {
        if (coroutine != null) { StopCoroutine(coroutine); }

        if (gameObject.activeSelf)
            coroutine = StartCoroutine(FadeOnImage());
    }

    public void UnlockAfterFade()
    {
        // Searches the parent's children, siblings included, and unlocks only when that
        // component's UnlockAfterFadeOn is set.
        if (transform.parent.GetComponentInChildren<LockableUiComponent>() && transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFadeOn)
        {
            transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFade();
        }
    }

    private IEnumerator FadeOnImage()
    {
        // At t = 0.2 the color is halfway from clear to original; the loop stops before reaching
        // 1, so the color is set exactly afterwards.
        for (float t = 0.01f; t < time; t += Time.deltaTime)
        {
            if (image)
            {
                image.color = Color.Lerp(Color.clear, originalColor, Mathf.Min(1, t / time));
            }
            else
            {
                deviceImages[0].color = deviceImages[1].color = Color.Lerp(Color.clear, originalColor, Mathf.Min(1, t / time));
            }
            yield return null;
        }
        if (image)
            image.color = originalColor;
        else
            deviceImages[0].color = deviceImages[1].color = originalColor;
        if (buttonEnabler)
            parentButton.interactable = true;
        UnlockAfterFade();
    }
}
