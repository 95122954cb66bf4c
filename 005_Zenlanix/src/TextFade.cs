/*
 * Drives the color of a TMP_Text. Fade lerps from the current color to clear over time seconds.
 * FadeOnRun lerps from clear to the color captured in Start, then asks a nearby lockable component
 * to unlock. Show and Hide set opaque or transparent red at once. Each entry point first stops the
 * stored coroutine, so only one fade runs at a time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Zenlanix.UI.Fades;

public class TextFade : MonoBehaviour, IFade
{
    /// <summary>
    /// Fade length in seconds. The loops start at 0.01, so a time at or below that skips the
    /// animation, and FadeOnText goes straight to its final color.
    /// </summary>
    [SerializeField] private float time;
    private Coroutine coroutine;

    private Color originalStart;
    
    private void Start()
    {
        TMP_Text text = GetComponent<TMP_Text>();
        originalStart = text.color;
    }

    public void Show()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        TMP_Text text = GetComponent<TMP_Text>();
        Color color = Color.red;
        color.a = 1;
        text.color = color;
    }

    public void Hide()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        TMP_Text text = GetComponent<TMP_Text>();
        Color color = Color.red;
        color.a = 0;
        text.color = color;
    }

    public void Fade() 
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(FadeText());
    }

    public void FadeOnRun()
    {
        if (coroutine != null) 
        {
            StopCoroutine(coroutine);
        }

        coroutine = StartCoroutine(FadeOnText());
    }

    /// <summary>
    /// Looks for a LockableUiComponent anywhere under the parent, siblings included, and unlocks it
    /// only when its UnlockAfterFadeOn flag is set.
    /// </summary>
    public void UnlockAfterFade()
    {
        if (transform.parent.GetComponentInChildren<LockableUiComponent>() != null &&
            transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFadeOn)
        {
            transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFade();
        }
    }

    private IEnumerator FadeText()
    {
        TMP_Text text = GetComponent<TMP_Text>();
        Color original = text.color;
        for (float t = 0.01f; t < time; t += Time.deltaTime) {
            text.color = Color.Lerp(original, Color.clear, Mathf.Min(1, t / time));
            yield return null;
        }
        
    }

    private IEnumerator FadeOnText()
    {
        TMP_Text text = GetComponent<TMP_Text>();
        for (float t = 0.01f; t < time; t += Time.deltaTime) {
            text.color = Color.Lerp(Color.clear, originalStart, Mathf.Min(1, t / time));
            yield return null;
        }
        text.color = originalStart;
        UnlockAfterFade();
    }
    
    /// <summary>
    /// Restores the color captured in Start and runs the unlock check, so disabling mid-fade leaves
    /// the starting color.
    /// </summary>
    private void OnDisable()
    {
        GetComponent<TMP_Text>().color = originalStart;
        UnlockAfterFade();
    }
}
