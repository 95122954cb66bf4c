/*
 * Fades the alpha of the Image on the same object in or out and keeps its RGB. Each Show or Hide
 * call starts one coroutine, and the instant variants run that same coroutine with zero duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DropShadowView : MonoBehaviour
{
    [SerializeField] private float fadeDuration;

    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    /// <summary>
    /// Function to be used either by a button or simply called when a panel should be visible
    /// </summary>
    public void Show(bool isInstant = false)
    {
        
        if (!image)
        {
            return;
        }

        if (!isInstant)
        {
            
            StartCoroutine(ImageAlphaTransition(0, 1, fadeDuration));
        }
        else
        {
            StartCoroutine(ImageAlphaTransition(1, 1, 0));
        }
    }

    public void Hide(bool isInstant = false)
    {
        if (!isInstant)
        {
            StartCoroutine(ImageAlphaTransition(1, 0, fadeDuration));
        }
        else
        {
            StartCoroutine(ImageAlphaTransition(0, 0, 0));
        }
    }

    /// <summary>
    /// Interpolates alpha linearly each frame; with a duration of 0.5 from 0 to 1, a frame 0.25 s
    /// in gets 0 + 1 × 0.5 = 0.5.
    /// </summary>
    private IEnumerator ImageAlphaTransition(float startingAlpha, float endingAlpha, float transitionDelay)
    {
        float startTime = Time.time;
        float endTime = Time.time + transitionDelay;
        float alphaDifference = endingAlpha - startingAlpha;

        Color color = image.color;
        // With zero duration endTime equals startTime, so the loop never runs and nothing divides
        // by zero.
        while (Time.time < endTime)
        {
            float deltaTime = (Time.time - startTime) / transitionDelay;
            float newAlpha = startingAlpha + alphaDifference * deltaTime;
            image.color = new Color(color.r, color.g, color.b, newAlpha);
            yield return null;
        }

        // The loop exits on a frame before the full duration is reached, so the end alpha is set
        // here.
        image.color = new Color(color.r, color.g, color.b, endingAlpha);
    }
}
