/*
 * Draws a black filled rectangle of the serialized dimensions on every page of the finished fixed
 * document. One brush is shared across all pages. For each page, the alignment gives a point
 * within the margins and the rectangle is drawn from that point.
 */
using UnityEngine;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(
        fileName = "WatermarkRectangleModule-",
        menuName = "Zenlanix/Reports/Modules/WatermarkRectangleModule")]
    public class WatermarkRectangleModule : FixedModule
    {
        [SerializeField]
        private ModuleAlignment alignment;
        [SerializeField]
        private Margins margins;
        [SerializeField]
        private Vector2 dimensions;

        protected override void ApplyToFixedDocument(PdfFixedDocument fullGeneratedDocument, Modules.DataSources.FixedModuleDataSource dataSource)
        {
            PdfBrush pdfBrush = new PdfBrush(PdfRgbColor.Black);

            for (int pageIndex = 0; pageIndex < fullGeneratedDocument.Pages.Count; pageIndex++)
            {
                PdfPage pdfPage = fullGeneratedDocument.Pages[pageIndex];
                Vector2 pageDimensions = new Vector2((float)pdfPage.Width, (float)pdfPage.Height);
                
                // Alignment is computed with zero size, so the rectangle's own dimensions do not
                // shift the point. Unlike the image module, this one does not switch the page to
                // the background position first.
                Vector2 position = alignment.GetPositionOnPage(pageDimensions, Vector2.zero, margins);

                pdfPage.Graphics.DrawRectangle(pdfBrush, position.x, position.y, dimensions.x, dimensions.y);
            }
        }
    }

}
