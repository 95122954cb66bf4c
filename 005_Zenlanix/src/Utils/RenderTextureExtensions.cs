using System;
using UnityEngine;

namespace Utils
{
    public static class RenderTextureExtensions
    {
        /// <summary>
        /// Calculates the estimated memory size of a RenderTexture.
        /// </summary>
        /// <param name="renderTexture">The RenderTexture for which to calculate the memory size.</param>
        /// <returns>The estimated memory size in bytes.</returns>
        public static int CalculateMemorySize(this RenderTexture renderTexture)
        {
            // A null or not-yet-created texture logs an error and reports zero bytes.
            if (renderTexture == null || !renderTexture.IsCreated())
            {
                Debug.LogError("RenderTexture is either null or not created.");
                return 0;
            }

            int width = renderTexture.width;
            int height = renderTexture.height;
            // A depth of 0 is raised to 1 so the product never becomes zero.
            int depth = Math.Max(renderTexture.volumeDepth, 1);

            int bitsPerPixel;
            switch (renderTexture.format)
            {
                case RenderTextureFormat.ARGB32:
                case RenderTextureFormat.RG32:
                    bitsPerPixel = 32;
                    break;
                case RenderTextureFormat.RGB565:
                case RenderTextureFormat.ARGB4444:
                    bitsPerPixel = 16;
                    break;
                // Any other format is sized as if it used 32 bits per pixel, with a warning.
                default:
                    Debug.LogWarning("RenderTexture format not explicitly handled. Assuming 32 bits per pixel.");
                    bitsPerPixel = 32;
                    break;
            }

            // Calculate the size
            long size = (long)width * height * depth * bitsPerPixel / 8; // Convert bits to bytes
            return (int)Math.Min(size, int.MaxValue);
        }
    }
}
