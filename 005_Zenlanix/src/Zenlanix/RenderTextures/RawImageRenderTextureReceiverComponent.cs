/*
 * Shows the isometric render texture chosen in the Inspector on this object's RawImage, assigned
 * once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.RenderTextures
{
    [RequireComponent(typeof(RawImage))]
    public class RawImageRenderTextureReceiverComponent : RenderTextureReceiverComponent
    {
        [SerializeField] private RenderTextureType renderTextureType;

        private void Start()
        {
            GetComponent<RawImage>().texture = GetRenderTextureFromType(renderTextureType);
        }
    }
}
