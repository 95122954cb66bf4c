/*
 * Points this object's camera at the isometric render texture chosen in the Inspector, assigned
 * once in Start.
 */
using UnityEngine;

namespace Zenlanix.RenderTextures
{
    [RequireComponent(typeof(Camera))]
    public class CameraRenderTextureReceiverComponent : RenderTextureReceiverComponent
    {
        [SerializeField] private RenderTextureType renderTextureType;

        private void Start()
        {
            GetComponent<Camera>().targetTexture = GetRenderTextureFromType(renderTextureType);
        }
    }
}
