using UnityEngine;

/// <summary>
/// Caps rendering at 60 frames per second for the whole application from the first frame.
/// </summary>
public class FpsLimiter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        CheckForFpsCap();
    }

    private void CheckForFpsCap()
    {
        Application.targetFrameRate = 60;
    }
}
