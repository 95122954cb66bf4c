/*
 * Renders the camera on this GameObject into a RenderTexture the size of the screen, created once
 * in Awake and exposed through RenderTexture.
 */
using UnityEngine;

namespace Tools.Displays
{
    public class CameraTargetTextureController : MonoBehaviour
    {
        private const int RenderTextureDepth = 24;
        [SerializeField] private Camera _camera;
        private RenderTexture _renderTexture;
        public RenderTexture RenderTexture => _renderTexture;

        private void Awake()
        {
            CreateRenderTexture();
        }

        private void OnValidate()
        {
            // OnValidate runs in the editor and fills _camera from this GameObject, replacing any
            // camera assigned by hand.
            TryGetComponent(out _camera);
        }

        private void CreateRenderTexture()
        {
            var width = Screen.width;
            var height = Screen.height;
            // Width and height are read only here, so the texture keeps its Awake size after the
            // screen changes; the depth buffer uses 24 bits.
            _renderTexture = new RenderTexture(width, height,RenderTextureDepth);
            _renderTexture.Create();
            _camera.targetTexture = _renderTexture;
        }
    }
}
