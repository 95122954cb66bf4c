/*
 * Stamps one sprite image onto every page of the finished fixed document. The sprite's texture is
 * converted to a PDF image once and reused for every page. For each page, the alignment places a
 * box of the serialized width and height within the margins, and the image is drawn there at that
 * size. Without a sprite, nothing is drawn and an error is logged.
 */
using UnityEngine;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(
        fileName = "WatermarkImageModule-",
        menuName = "Zenlanix/Reports/Modules/WatermarkImageModule")]
    public class WatermarkImageModule : FixedModule
    {
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private ImageType imageType;

        [SerializeField]
        private Margins margins;
        [SerializeField]
        private ModuleAlignment alignment;
        [SerializeField]
        private float width;
        [SerializeField]
        private float height;

        protected override void ApplyToFixedDocument(PdfFixedDocument fullGeneratedDocument, Modules.DataSources.FixedModuleDataSource dataSource)
        {
            if (sprite)
            {
                PdfImage pdfImage = sprite.texture.GetPdfImage(imageType);

                for (int pageIndex = 0; pageIndex < fullGeneratedDocument.Pages.Count; pageIndex++)
                {
                    PdfPage pdfPage = fullGeneratedDocument.Pages[pageIndex];
                    Vector2 pageDimensions = new Vector2((float)pdfPage.Width, (float)pdfPage.Height);

                    Vector2 imageDimensions = new Vector2(width, height);

                    Vector2 position = alignment.GetPositionOnPage(pageDimensions, imageDimensions, margins);

                    // Switching to the background position before drawing puts the image in the
                    // page's background layer, beneath content already on the page.
                    pdfPage.SetGraphicsPosition(PdfPageGraphicsPosition.Background);

                    pdfPage.Graphics.DrawImage(pdfImage, position.x, position.y, width, height);
                }
            }
            else
            {
                Logger.LogError(nameof(sprite) + " was null!");
            }
        }
    }

}
