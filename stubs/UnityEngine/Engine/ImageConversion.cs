// Stand-in for the Unity engine: ImageConversion (PNG/JPG decode and encode hand on to StbImageSharp / StbImageWriteSharp).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>Decodes PNG/JPG bytes into the texture, resizing it; rows run bottom-up as in the engine.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
        /// <summary>
        /// markNonReadable is ignored here, so the pixels stay readable. In Unity, true drops the
        /// texture's readable copy after upload.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null || data == null || data.Length == 0) return false;
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            tex.Reinitialize(img.Width, img.Height);
            var pixels = new Color32[img.Width * img.Height];
            for (int y = 0; y < img.Height; y++)
                for (int x = 0; x < img.Width; x++)
                {
                    int src = ((img.Height - 1 - y) * img.Width + x) * 4;
                    pixels[y * img.Width + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
                }
            tex.SetPixels32(pixels);
            return true;
        }

        static byte[] TopDownRgba(Texture2D tex)
        {
            var px = tex.GetPixels32();
            int w = tex.width, h = tex.height;
            var bytes = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = px[(h - 1 - y) * w + x];
                    int i = (y * w + x) * 4;
                    bytes[i] = c.r; bytes[i + 1] = c.g; bytes[i + 2] = c.b; bytes[i + 3] = c.a;
                }
            return bytes;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(TopDownRgba(tex), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D tex) => EncodeToJPG(tex, 75);
        public static byte[] EncodeToJPG(this Texture2D tex, int quality)
        {
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(TopDownRgba(tex), tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, Math.Max(1, Math.Min(100, quality)));
            return ms.ToArray();
        }
    }
}
