/*
 * Turns this RectTransform to -90 degrees on z to open and back to 0 to close; each coroutine sets
 * the rotation at once and then waits one frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class CaretButtonAnimComponent : MonoBehaviour
{
    private RectTransform rectTransform;

    private bool debugIsOpen = false;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Alternates open and close on each call, starting from closed, with debugIsOpen recording
    /// which ran last.
    /// </summary>
    public void DebugOnButtonClick()
    {
        if (debugIsOpen)
        {
            OnClose();
            debugIsOpen = false;
        }
        else
        {
            OnOpen();
            debugIsOpen = true;
        }
    }
    
    public void OnOpen()
    {
        StartCoroutine(OnOpenAnimation());
    }

    public void OnClose()
    {
        StartCoroutine(OnCloseAnimation());
    }
    
    private IEnumerator OnOpenAnimation()
    {
        rectTransform.rotation = Quaternion.Euler(0, 0, -90f);
        yield return null;
    }

    private IEnumerator OnCloseAnimation()
    {
        rectTransform.rotation = Quaternion.Euler(0, 0, 0);
        yield return null;
    }
}
