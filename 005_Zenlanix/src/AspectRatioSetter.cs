/*
 * Keeps the AspectRatioFitter on this object in step with the screen. A coroutine started in Start
 * resets the fitter's ratio every tenth of a second, so screen resizes are picked up without
 * listening for any event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AspectRatioSetter : MonoBehaviour
{
    private AspectRatioFitter Fitter;
    private float aspectIncrement = 0.5f;
    private float checkStep = 0.1f;
    private void Awake()
    {
        Fitter = GetComponent<AspectRatioFitter>();
    }
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CheckScreenSize());
    }

    IEnumerator CheckScreenSize()
    {
        while (true)
        {
            // Example: a 1920x1080 screen gives 1.777..., and adding 0.5 yields about 2.28.
            Fitter.aspectRatio = ((float)Screen.width / (float)Screen.height) + aspectIncrement;
            yield return new WaitForSeconds(checkStep);
        }
    }
}
