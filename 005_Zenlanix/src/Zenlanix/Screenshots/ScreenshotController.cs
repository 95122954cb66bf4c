/*
 * Renders one frame from a dedicated camera and reads a rectangle of the active render texture
 * back as encoded image bytes. Before the render it can switch on one of two post-processing
 * volumes. InitializeAsync only logs which serialized references are missing. TakeScreenshot then
 * sets the active render texture, picks the gamma volume, renders, copies the pixels into a
 * temporary texture, encodes that texture and clears the active target. Nothing resets the volumes
 * afterwards, so the last chosen correction stays enabled for later renders.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;  
using UnityEngine.UI;
using Zenlanix.Tools;
using Zenlanix.Reports;
using Zenlanix.Reports.Modules;
using Zenlanix.Extensions;
using System;

namespace Zenlanix.Screenshots 
{
    public class ScreenshotController : MonoBehaviour, IInitializable
    {
        public Canvas ScreenshotCanvas;
        
        [SerializeField] Camera screenshotCamera;
        [SerializeField] RenderTexture screenshotRenderTexture;

        [SerializeField] Volume halfGammaVolume;
        [SerializeField] Volume fullGammaVolume;

        public enum GammaCorrectionType 
        {
            None,
            Half,
            Full
        }

        /// <summary>
        /// Only reports null references through the logger; it assigns no fallbacks and does not
        /// stop later calls from using the null fields.
        /// </summary>
        public void InitializeAsync()
        {
            if (ScreenshotCanvas == null)
            {
                Tools.Logger.LogError("ScreenshotCanvas was null on Awake!");
            }

            if (screenshotCamera == null)
            {
                Tools.Logger.LogError("screenshotCamera was null on Awake!");
            }

            if (screenshotRenderTexture == null)
            {
                Tools.Logger.LogError("screenshotRenderTexture was null on Awake!");
            }

            if (halfGammaVolume == null)
            {
                Tools.Logger.LogError("halfGammaVolume was null on Awake!");
            }

            if (fullGammaVolume == null)
            {
                Tools.Logger.LogError("fullGammaVolume was null on Awake!");
            }
        }

        /// <summary>
        /// The rect is in pixels of the active render texture, and its width and height are
        /// truncated to int, so a width of 800.7 gives an 800-pixel texture.
        /// </summary>
        public byte[] TakeScreenshot(ImageType imageType, Rect screenshotRect, GammaCorrectionType gammaCorrectionType = GammaCorrectionType.Full, RenderTexture rt = null)
        {
            RectTransform canvasRect = ScreenshotCanvas.GetComponent<RectTransform>();

            this.Log($"TakeScreenshot memory BEFORE: {GC.GetTotalMemory(false)}");

            // A caller-supplied texture overrides the serialized one; ReadPixels reads from
            // RenderTexture.active, so this must be set before the read.
            RenderTexture.active = (rt == null) ? screenshotRenderTexture : rt;
            // The volume must be chosen before Render so that this frame uses the requested
            // correction.
            ApplyGammaCorrection(gammaCorrectionType);
            screenshotCamera.Render();

            Texture2D screenShot = new Texture2D((int)screenshotRect.width, (int)screenshotRect.height, TextureFormat.RGBA32, false, false);
            screenShot.ReadPixels(screenshotRect, 0, 0, true);
            byte[] bytes = screenShot.EncodeToImage(imageType);
            // Texture2D holds native memory the garbage collector does not free, so the temporary
            // texture is destroyed once its bytes are encoded.
            Destroy(screenShot);

            this.Log($"TakeScreenshot memory AFTER: {GC.GetTotalMemory(false)}");

            // Resetting the active target keeps later rendering from drawing into the screenshot
            // texture.
            RenderTexture.active = null;

            return bytes;
        }

        public RenderTexture GetRenderTexture()
        {
            return screenshotRenderTexture;
        }

        /// <summary>
        /// Size of the canvas rect in its own local units, read fresh on every access.
        /// </summary>
        public Vector2 CanvasSize => 
            ScreenshotCanvas.GetComponent<RectTransform>().rect.size;

        /// <summary>
        /// Each case sets both volumes, so at most one is enabled; the default case also turns both
        /// off for out-of-range values such as (GammaCorrectionType)5.
        /// </summary>
        private void ApplyGammaCorrection(GammaCorrectionType gammaCorrectionType) 
        {
            switch (gammaCorrectionType) {
                case GammaCorrectionType.None:
                    halfGammaVolume.enabled = false;
                    fullGammaVolume.enabled = false;
                    break;
                case GammaCorrectionType.Half:
                    halfGammaVolume.enabled = true;
                    fullGammaVolume.enabled = false;
                    break;
                case GammaCorrectionType.Full:
                    halfGammaVolume.enabled = false;
                    fullGammaVolume.enabled = true;
                    break;
                default:
                    halfGammaVolume.enabled = false;
                    fullGammaVolume.enabled = false;
                    break;
            }
        }
    }
}
