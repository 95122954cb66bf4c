/*
 * Draws a black band across the full width of the first page only, 40 units tall from the origin,
 * into the page's background layer. The document must have at least one page.
 */
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Zenlanix.Reports.Modules
{
    [UnityEngine.CreateAssetMenu(
        fileName = "WatermarkSessionHeaderBackgroundModule-",
        menuName = "Zenlanix/Reports/Modules/WatermarkSessionHeaderBackgroundModule")]
    public class WatermarkSessionHeaderBackgroundModule : FixedModule
    {
        protected override void ApplyToFixedDocument(PdfFixedDocument fullGeneratedDocument, Modules.DataSources.FixedModuleDataSource dataSource)
        {
            PdfBrush pdfBrush = new PdfBrush(PdfRgbColor.Black);

            PdfPage pdfPage = fullGeneratedDocument.Pages[0];

            pdfPage.SetGraphicsPosition(PdfPageGraphicsPosition.Background);
            pdfPage.Graphics.DrawRectangle(pdfBrush, 0, 0, pdfPage.Width, 40);
        }
    }
}
