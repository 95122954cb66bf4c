/*
 * On Awake, points the attached camera at the configured display, casting the enum value straight
 * to the display index. It sets camera depth only when that option is enabled.
 */
using Zenlanix.Tools;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MobileCameraDisplayHandler : MonoBehaviour
{
    #region Private
    
    [SerializeField]
    private bool _doNotDestroy;
    
    [SerializeField]
    private DisplayHandler.Display _desiredDisplayToSet;
    
    [SerializeField]
    private bool _setDesiredCameraDepth;
    
    [SerializeField]
    private int _desiredCameraDepth;

    private void Awake()
    {
        Camera camera = GetComponent<Camera>();
        camera.targetDisplay = (int)_desiredDisplayToSet;
        // With the option off, the camera keeps the depth it already has.
        if (_setDesiredCameraDepth)
        {
            camera.depth = _desiredCameraDepth;
        }
    }

    #endregion
}
