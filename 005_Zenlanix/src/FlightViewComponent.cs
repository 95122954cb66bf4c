/*
 * Debug toggle that, when L is pressed, renders the top camera once per frame until L is pressed
 * again. Update flips a flag, and EnableCameraUntil starts a coroutine whose stop test reads that
 * flag. The coroutine calls Render on the chosen camera each frame, then waits for the end of the
 * frame.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using Zenlanix.Components.FlightView;
using Zenlanix.Tools;
using UnityEngine;

[UsedImplicitly]
public class FlightViewComponent : MonoBehaviour, IInitializable
{
    [SerializeField] private Camera topCamera;
    [SerializeField] private Camera sideCamera;

    private Coroutine cameraRenderCoroutine;

    private bool testCamEnabled;

    public void InitializeAsync()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            if (!testCamEnabled)
            {
                testCamEnabled = true;
                EnableCameraUntil(() => !testCamEnabled,  FlightViewType.Top);
            }
            else
                testCamEnabled = false;
        }
    }

    /// <summary>
    /// Stops any running render coroutine first, so at most one camera loop runs at a time and the
    /// stored handle always refers to the live one.
    /// </summary>
    private void EnableCameraUntil(Func<bool> test, FlightViewType type)
    {
        if (cameraRenderCoroutine != null)
            StopCoroutine(cameraRenderCoroutine);

        cameraRenderCoroutine = StartCoroutine(ToggleCamera(test, type));
    }

    /// <summary>
    /// Checks the test before every render, so a test that is already true renders nothing;
    /// clearing the handle afterwards lets the next start skip StopCoroutine.
    /// </summary>
    private IEnumerator ToggleCamera(Func<bool> test, FlightViewType type)
    {
        while (!test())
        {
            RenderCamera(type);
            yield return new WaitForEndOfFrame();
        }

        cameraRenderCoroutine = null;
        yield return null;
    }

    private void SetCamera(Vector3 cameraPosition, FlightViewType type)
    {
        switch (type)
        {
            case FlightViewType.Side:
                sideCamera.transform.position = cameraPosition;
                break;
            case FlightViewType.Top:
                topCamera.transform.position = cameraPosition;
                break;
            default:
                break;
        }
    }
    private void RenderCamera(FlightViewType type)
    {
        switch (type)
        {
            case FlightViewType.Side:
                sideCamera.Render();
                break;
            case FlightViewType.Top:
                topCamera.Render();
                break;
            default:
                break;
        }
    }
}
