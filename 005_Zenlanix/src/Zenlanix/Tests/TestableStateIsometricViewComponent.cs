/*
 * Checks that the isometric view renders something: the test action copies the RawImage's
 * RenderTexture into a 1920×1080 texture and throws if every pixel is near black.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Tests
{
    [RequireComponent(typeof(RawImage))]
    public class TestableStateIsometricViewComponent : TestableStateComponent
    {
        private RawImage rawImage;

        #region monobehaviour life cycle
        protected override void Awake()
        {
            base.Awake();
            rawImage = GetComponent<RawImage>();
        }
        #endregion

        protected override bool IsCorrectTestableComponent()
        {
            return true;
        }

        protected override void ExecuteTestableAction()
        {
            var rt = (RenderTexture)rawImage.texture;
            var texture2d = new Texture2D(1920, 1080, TextureFormat.ARGB32, false);

            // ReadPixels reads from RenderTexture.active, so the previous active target is saved
            // here and restored right after the copy.
            var renderTexture = RenderTexture.active;
            RenderTexture.active = rt;
            texture2d.ReadPixels(new Rect(0, 0, 1920, 1080), 0, 0);
            texture2d.Apply();
            RenderTexture.active = renderTexture;

            if (texture2d.GetPixels().All(IsColorBlank))
            {
                throw new Exception("The isometric view was blank!");
            }
        }
        private static bool IsColorBlank(Color color)
        {
            // A pixel counts as blank when red, green and blue are all under 0.1, alpha ignored;
            // (0.05, 0.08, 0.02) is blank, (0.05, 0.2, 0.02) is not.
            return color.r < 0.1f && color.g < 0.1f && color.b < 0.1f;
        }
    }
}
