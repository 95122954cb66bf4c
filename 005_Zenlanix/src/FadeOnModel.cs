using System.Collections;
using UnityEngine;
using Zenlanix.UI.Fades;

/// <summary>
/// This class is different from FadeOn that the aesthetic of the fade is different.
/// </summary>
public class FadeOnModel : MonoBehaviour, IFade
{
    /// <summary>
    /// Grows by 25 per frame, so reaching 750 takes 30 frames and the duration depends on frame
    /// rate.
    /// </summary>
    public Vector3 endScale = new Vector3(750, 750, 750);
    float scaler = 25;
    float time = .4f;

    private Coroutine coroutine;

    void Start()
    {

    }

    public void Hide()
    {
        if (coroutine != null) { StopCoroutine(coroutine); }
        gameObject.SetActive(false);
    }

    public void FadeOnRun()
    {
        if (coroutine != null) { StopCoroutine(coroutine); }
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        coroutine = StartCoroutine(FadeOn());
    }

    /// <summary>
    /// When the coroutine completes, run any functionality that comes after the fade is completed, 
    /// that is stored inside of the LockableUIComponent class.
    /// </summary>
    public void UnlockAfterFade()
    {
        if (transform.parent.GetComponentInChildren<LockableUiComponent>() && transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFadeOn)
        {
            transform.parent.GetComponentInChildren<LockableUiComponent>().UnlockAfterFade();
        }
    }

    private IEnumerator FadeOn()
    {
        while (transform.localScale.x < endScale.x)
        {
            transform.localScale += new Vector3(scaler, scaler, scaler);
            yield return null;
        }
        // Snaps to the exact end scale in case the last step overshoots.
        transform.localScale = endScale;
        UnlockAfterFade();
    }

    private void OnDisable()
    {
        // Restores the full scale and unlocks so a fade cut short does not leave the model small
        // or the UI locked.
        transform.localScale = endScale;
        UnlockAfterFade();
    }
}
