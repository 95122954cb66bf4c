/*
 * Test harness that captures the full canvas as JPEG with full gamma correction, writes it to
 * screenshot.jpeg under the persistent data path and shows the bytes in a UI Image. It runs once
 * in Start and again on each Space key press; Awake only logs missing references.
 */
using System.IO;
using Zenlanix;
using Zenlanix.Reports;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Screenshots
{
    public class TestScreenshotComponent : MonoBehaviour
    {
        const string screenshotFileName = "/screenshot.jpeg";
	
        [SerializeField] ScreenshotController screenshotController;
        [SerializeField] Image bytesImageOutput;

        void Awake() 
        {
            if (screenshotController == null)
            {
                Logger.LogError("screenshotController was null!");
            }

            if (bytesImageOutput == null)
            {
                Logger.LogError("bytesImageOutput was null!");
            }
        }
		
        void Start()
        {
            TakeTestScreenshot();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                TakeTestScreenshot();
            }
        }

        public void TakeTestScreenshot()
        {
            var rect = new Rect(Vector2.zero, screenshotController.CanvasSize);
            byte[] bytes = screenshotController.TakeScreenshot(ImageType.Jpeg, rect, ScreenshotController.GammaCorrectionType.Full);
        
            // FileMode.Create overwrites the previous file; the constant's leading slash joins the
            // file name to the directory path.
            using (var fileStream = new FileStream(Application.persistentDataPath + screenshotFileName, FileMode.Create))
            {
                fileStream.Write(bytes, 0, bytes.Length);
            }

            var canvasSize = screenshotController.CanvasSize;
            // The placeholder texture sized to the canvas is then filled by LoadImage with the
            // decoded JPEG bytes.
            bytesImageOutput.sprite = Sprite.Create(new Texture2D((int)canvasSize.x, (int)canvasSize.y), new Rect(Vector2.zero, canvasSize), Vector2.zero);
            bytesImageOutput.sprite.texture.LoadImage(bytes);
        }
    }
}
