/*
 * Animates the slider from its current value to 1 over the duration, with occasional short pauses,
 * then destroys its own GameObject one second after reaching the end.
 */
using System.Collections;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenScript : MonoBehaviour
{
    public Slider slider;

    private float duration;


    private void Start()
    {
        // The int overload excludes the upper bound, so the duration is 2 or 3 seconds.
        duration = Random.Range(2, 4);
        StartCoroutine(AnimateLoading());
    }

    private IEnumerator AnimateLoading()
    {
        float timer = 0.0f;
        float startValue = slider.value;
        float endValue = 1.0f;

        while (timer < duration)
        {
            timer += Time.deltaTime;

            slider.value = Mathf.Lerp(startValue, endValue, timer / duration);

            // About 1.5% of frames pause for 0.1 to 0.3 s; the pause is added to timer, so total
            // time stays near the duration.
            if (Random.value < 0.015f)
            {
                float randomDelay = Random.Range(0.1f, 0.3f);
                timer += randomDelay;
                yield return new WaitForSeconds(randomDelay);
            }

            yield return null;
        }

        Destroy(this.gameObject, 1);
    }
}
