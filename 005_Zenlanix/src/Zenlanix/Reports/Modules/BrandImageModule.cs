/*
 * Adds the data source's current brand image to the report and sizes it to fit a configured space
 * while keeping the sprite's aspect ratio.
 */
using Zenlanix.Reports.Modules.DataSources;
using System.IO;
using UnityEngine;

namespace Zenlanix.Reports.Modules
{

    [CreateAssetMenu(fileName = "BrandImageModule-", menuName = "Zenlanix/Reports/Modules/BrandImageModule")]
    public class BrandImageModule : ImageModule
    {
        [SerializeField] private Vector2 givenSpace;
        [SerializeField] private bool lockHeight = true;
        [SerializeField] private ImageType imageType;
        private DataSource.BrandImageData brandingData;

        protected override Stream GetImageStream(ModuleDataSource moduleDataSource)
        {
            var brandImage = moduleDataSource.CurrentBrandImage;
            // Stored so that GetDimensions, which takes no data source, can size the image from
            // the most recent call here.
            brandingData = brandImage;
            var sprite = brandImage.sprite;
            // With no sprite the stream is null, and GetDimensions then returns a zero size.
            return sprite?.texture.GetMemoryStream(imageType);
        }

        protected override ImageType GetImageType() => imageType;

        protected override Vector2 GetDimensions()
        {
            if (brandingData.sprite != null)
            {
                Rect spriteRect = brandingData.sprite.rect;
                float width = spriteRect.width;
                float height = spriteRect.height;
                float scale;

                // Only one side of givenSpace is matched and the other follows the sprite's ratio.
                // For example, givenSpace (200, 50) and a 400x100 sprite give scale 0.5 and size
                // (200, 50) with lockHeight; without it, a givenSpace.x of 300 gives (300, 75).
                if (lockHeight)
                {
                    scale = givenSpace.y / height;
                    return new Vector2(width * scale, givenSpace.y);
                }

                scale = givenSpace.x / width;
                float scaledHeight = height * scale;
                return new Vector2(givenSpace.x, scaledHeight);
            }
            return Vector2.zero;
        }
    }
}
