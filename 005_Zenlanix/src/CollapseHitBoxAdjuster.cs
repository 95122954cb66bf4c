using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// used to make sure the user can click the whole panel that needs to be collapsed regardless of parameter data
/// </summary>
public class CollapseHitBoxAdjuster : MonoBehaviour
{
    /// <summary>
    /// Disabling the image stops it drawing and also stops it taking raycasts until it is enabled
    /// again.
    /// </summary>
    [SerializeField]
    Image BigDragImage;
    void Awake()
    {       
        BigDragImage.enabled = false;
    }
}
