/*
 * Copies the current screen contents into a new RGB24 texture with mipmaps, reading from the
 * active render target and uploading the pixels with Apply.
 */
using UnityEngine;

public class ScreenPixelReader : MonoBehaviour
{
    public Texture2D GetScreenTexture()
    {
        var screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        return screenShot;
    }
}
