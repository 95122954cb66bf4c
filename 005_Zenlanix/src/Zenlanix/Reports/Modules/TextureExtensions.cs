/*
 * Texture helpers for report images: a brightening curve applied to a texture's pixels, and
 * encoding to the configured image type.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

namespace Zenlanix.Reports.Modules
{
    public static class TextureExtensions
    {
        public static void ConvertToGammaSpace(this Texture2D texture)
        {
            // result color's should become gamma space (C# math doesn't handle gamma by default)
            Color[] pixels = texture.GetPixels();
            // Each RGB channel is raised to the power 0.7 and alpha is left alone; 0 and 1 stay
            // the same and 0.5 becomes about 0.62, so mid-tones brighten.
            for (var i = 0; i < pixels.Length; i++) // each pixel => c = color
            {
                var c = pixels[i];
                pixels[i].r = Mathf.Pow(c.r, 0.7f);
                pixels[i].g = Mathf.Pow(c.g, 0.7f);
                pixels[i].b = Mathf.Pow(c.b, 0.7f);
            }

            texture.SetPixels(pixels);
        }

        public static byte[] EncodeToImage(this Texture2D texture, ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.Png:
                    return texture.EncodeToPNG();
                case ImageType.Jpeg:
                    // JPEG quality is 50 on Unity's 1 to 100 scale; any ImageType other than Png
                    // or Jpeg throws.
                    return texture.EncodeToJPG(50);
                default:
                    throw new ArgumentOutOfRangeException($"imageType is not a valid enumeration in ImageType");
            }
        }
    }
}
