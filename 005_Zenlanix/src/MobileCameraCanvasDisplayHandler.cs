/*
 * Requires a Canvas and keeps a serialized camera reference, but its Awake does nothing.
 */
using Zenlanix.Tools;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class MobileCameraCanvasDisplayHandler : MonoBehaviour
{
    #region Private

    [SerializeField]
    private Camera _desiredDisplayCamera;

    private void Awake()
    {
    }

    #endregion
}
