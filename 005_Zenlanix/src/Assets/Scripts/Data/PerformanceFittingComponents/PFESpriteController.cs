/*
 * Loads PNG files saved under the app's persistent data folder and turns them into sprites, with
 * one folder for brand images and another for club images keyed by reference ID. Both public
 * methods build a path and hand it to CreateImage, which returns null when the file is absent, so
 * callers must handle a missing sprite.
 */
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Data.PerformanceFittingComponents
{
    /// <accessModifier>Public</accessModifier>
    /// <summary>
    /// Controller for loading saved images from disk as sprites.
    /// </summary>
    public class PFESpriteController
    {
        private const string BrandDirectoryPath = "/PerformanceFitting/Brands/";
        private const string ClubDirectoryPath = "/PerformanceFitting/Images/";
        private const string Extension = ".png";

        private const int Width = 295;
        private const int Height = 116;

        private const float PivotPosition = 0.5f;
        private const float PixelPerUnit = 100F;

        private const float ImagePosition = 0.0f;

        /// <summary>
        /// Gets brand image.
        /// </summary>
        public Sprite GetBrandSprite(string brandName)
        {
            // A brand name X resolves to persistentDataPath/PerformanceFitting/Brands/X.png.
            return CreateImage(Application.persistentDataPath + BrandDirectoryPath + brandName + Extension);
        }

        /// <summary>
        /// Gets club item image.
        /// </summary>
        public Sprite GetClubSpriteByRefId(string referenceId)
        {
            return CreateImage(Application.persistentDataPath + ClubDirectoryPath + referenceId + Extension);
        }

        /// <summary>
        /// Creates image on texture and return it object.
        /// </summary>
        /// <param name="path">Target path.</param>
        private static Sprite CreateImage(string path)
        {
            Texture2D texture = new Texture2D(Width, Height);

            byte[] fileData = null;
            if (File.Exists(path))
            {
                fileData = File.ReadAllBytes(path);
            }
            else
            {
                return null;
            }

            // LoadImage resizes the texture to the decoded image, so Width and Height only set its
            // starting size.
            texture.LoadImage(fileData);
            texture.Apply();
            var texturePivot = new Vector2(PivotPosition, PivotPosition);
            // The rect spans the whole loaded texture, with the pivot at the center and 100 pixels
            // per world unit.
            var size = new Rect(ImagePosition, ImagePosition, texture.width, texture.height);
            return Sprite.Create(texture, size, texturePivot, PixelPerUnit);
        }
    }
}
