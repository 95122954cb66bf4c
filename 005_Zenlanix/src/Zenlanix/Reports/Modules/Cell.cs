/*
 * Describes one table cell in serializable settings and turns it into an Xfinium composite cell
 * for a given data source. GetPdfCell picks the background, applies borders, spans and inner
 * margins, then adds whatever content GeneratePdfContent returns. The base version returns null,
 * so a plain Cell renders as an empty styled box and subclasses supply the content.
 */
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    [System.Serializable]
    public class Cell
    {
        public Color background = new Color(255, 255, 255, 0);
        public string injectedBackgroundColorData = "";
        public Borders borders = new Borders();

        public uint colSpan = 1;
        public uint rowSpan = 1;

        public Margins innerMargins = new Margins();

        public Cell() { }

        /// <summary>
        /// Copies each setting field by plain assignment, so borders and innerMargins take the
        /// source's values as they are rather than being rebuilt.
        /// </summary>
        public Cell(Cell cell)
        {
            background = cell.background;
            injectedBackgroundColorData = cell.injectedBackgroundColorData;
            borders = cell.borders;
            colSpan = cell.colSpan;
            rowSpan = cell.rowSpan;
            innerMargins = cell.innerMargins;
        }

        public PdfFlowTableCell GetPdfCell(Modules.DataSources.ModuleDataSource moduleDataSource, bool transparent = false)
        {
            var pdfCell = new PdfFlowTableCompositeCell();

            var derivedColorInterpreter = moduleDataSource.ColorDataInterpreter;
            // Without an interpreter on the data source, the injected colour data is ignored and
            // the serialized background is used as is.
            if (derivedColorInterpreter != null)
            {
                // Falls back to the serialized background when the injected data yields no colour.
                Color dynamicColor = derivedColorInterpreter.TryGetColor(injectedBackgroundColorData, background);
                pdfCell.Background = dynamicColor.GetPdfBrush();
            }
            else
            {
                pdfCell.Background = background.GetPdfBrush();
            }
            pdfCell.Borders = borders.GetPdfBorders();
            // This runs after the background is chosen, so a transparent cell always ends with the
            // fixed half-alpha fill, whatever the data source gives.
            if (transparent)
            {
                pdfCell.Background = new Color(1, 1, 1, 0.5f).GetPdfBrush();
            }

            // Spans below 2, including 0, become 1. For example, colSpan 0 gives 1 and colSpan 3
            // gives 3.
            pdfCell.ColSpan = 1;
            if (colSpan > 1)
            {
                pdfCell.ColSpan = colSpan;
            }

            pdfCell.RowSpan = 1;
            if (rowSpan > 1)
            {
                pdfCell.RowSpan = rowSpan;
            }

            pdfCell.InnerMargins = innerMargins.GetPdfMargins();

            var pdfContent = GeneratePdfContent(moduleDataSource);
            if (pdfContent != null)
            {
                pdfCell.Content.Add(pdfContent);
            }

            return pdfCell;
        }

        protected virtual PdfFlowContent GeneratePdfContent(Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            return null;
        }
    }
}
