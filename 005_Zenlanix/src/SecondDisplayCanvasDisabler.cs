/*
 * Switches the assigned ball status canvas on when this object awakes.
 */
using UnityEngine;

public class SecondDisplayCanvasDisabler : MonoBehaviour
{
    [SerializeField]
    private Canvas _ballStatusCanvas;

    private void Awake()
    {
        _ballStatusCanvas.enabled = true;
    }
}
