/*
 * Writes a page number onto pages of the finished fixed document using one shared style: the
 * serialized font, an outline pen of textBorderColor and textBorderWidth, and a fill of color.
 * Each page's number is its index plus one, drawn at the point the alignment gives within the
 * margins.
 */
using UnityEngine;
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Zenlanix.Reports.Modules
{
    [CreateAssetMenu(
        fileName = "WatermarkPageNumberModule-",
        menuName = "Zenlanix/Reports/Modules/WatermarkPageNumberModule")]
    public class WatermarkPageNumberModule : FixedModule
    {
        [SerializeField]
        private ModuleAlignment alignment;
        [SerializeField]
        private Margins margins;

        [SerializeField]
        private Color color;
        [SerializeField]
        private Color textBorderColor;
        [SerializeField]
        private double textBorderWidth;
        [SerializeField]
        private Font font;

        private Margins pageMargins;

        protected override void ApplyToFixedDocument(PdfFixedDocument fullGeneratedDocument, Modules.DataSources.FixedModuleDataSource dataSource)
        {
            bool userAdvertising = dataSource.UsesAdvertising;
            pageMargins = dataSource.PageMargins;

            PdfStringAppearanceOptions pdfStringOptions = new PdfStringAppearanceOptions();
            pdfStringOptions.Font = font.GetPdfFont();
            pdfStringOptions.Pen = new PdfPen(textBorderColor.GetPdfColor(), textBorderWidth);
            pdfStringOptions.Brush = new PdfBrush(color.GetPdfColor());

            int documentPageCount = fullGeneratedDocument.Pages.Count;
            // When the data source uses advertising, the last page gets no number: a 5-page
            // document numbers pages 1 to 4. With 0 pages the count becomes -1 and the loop does
            // not run.
            int numberOfPages = userAdvertising ? documentPageCount - 1 : documentPageCount;
            for (int pageIndex = 0; pageIndex < numberOfPages; pageIndex++)
            {
                PdfPage pdfPage = fullGeneratedDocument.Pages[pageIndex];
                Vector2 pageDimensions = new Vector2((float)pdfPage.Width, (float)pdfPage.Height);

                // The size passed is zero, so the alignment yields a single anchor point and the
                // text is laid out from that point.
                var position = alignment.GetPositionOnPage(pageDimensions, Vector2.zero, margins);

                PdfStringLayoutOptions pdfStringLayoutOptions = new PdfStringLayoutOptions();
                pdfStringLayoutOptions.X = position.x;
                pdfStringLayoutOptions.Y = position.y;

                pdfPage.Graphics.DrawString((pageIndex + 1).ToString(), pdfStringOptions, pdfStringLayoutOptions);
            }
        }
    }

}
