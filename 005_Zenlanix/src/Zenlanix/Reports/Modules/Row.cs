/*
 * Describes one table row in serializable settings and turns it into an Xfinium table row. The
 * one-argument GetPdfRow renders the cells from the virtual GetCells, which returns an empty list
 * in the base class, and hands them to the overload. The overload sets the row background, minimum
 * height and split flag, lets the row's borders soft-overwrite each cell's borders, and adds the
 * cells in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules
{
    [System.Serializable]
    public class Row
    {
        public Color background = new Color(255, 255, 255, 0);
        public string injectedBackgroundColorData = "";
        public bool enableRowSplit = false;
        public double minHeight = 0;

        public Borders borders;

        public Row() { }

        /// <summary>
        /// The copy takes background, injected colour data, split flag and minimum height; borders
        /// keeps its default of null.
        /// </summary>
        public Row(Row row)
        {
            background = row.background;
            injectedBackgroundColorData = row.injectedBackgroundColorData;
            enableRowSplit = row.enableRowSplit;
            minHeight = row.minHeight;
        }

        public PdfFlowTableRow GetPdfRow(Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            List<PdfFlowTableCell> pdfCells = new List<PdfFlowTableCell>();
            foreach (var cell in GetCells())
            {
                pdfCells.Add(cell.GetPdfCell(moduleDataSource));
            }

            return GetPdfRow(moduleDataSource, pdfCells);
        }

        public PdfFlowTableRow GetPdfRow(Modules.DataSources.ModuleDataSource moduleDataSource, List<PdfFlowTableCell> pdfCells, float borderAlpha = 1.0f)
        {
            var pdfRow = new PdfFlowTableRow();

            SetupRow(pdfRow, moduleDataSource);

            foreach (var pdfCell in pdfCells)
            {
                // A null borders leaves every cell's own borders as they are. Cells carrying a
                // StructureElement get the extra argument 0 in the soft overwrite; other cells use
                // the call's default.
                if (borders != null)
                {
                    if (pdfCell.StructureElement == null)
                    {
                        borders.ApplySoftOverwrite(pdfCell.Borders);
                    }
                    else
                    {
                        borders.ApplySoftOverwrite(pdfCell.Borders, 0);
                    }
                }

                pdfRow.Cells.Add(pdfCell);
            }

            return pdfRow;
        }

        private void SetupRow(PdfFlowTableRow pdfRow, Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            // Without an interpreter, the serialized background is used directly and
            // injectedBackgroundColorData is ignored.
            var derivedColorInterpreter = moduleDataSource.ColorDataInterpreter;
            if (derivedColorInterpreter != null)
            {
                // As in Cell, the interpreted colour keeps its alpha.
                Color dynamicColor = derivedColorInterpreter.TryGetColor(injectedBackgroundColorData, background);
                pdfRow.Background = dynamicColor.GetPdfBrush();
            }
            else
            {
                pdfRow.Background = background.GetPdfBrush();
            }

            pdfRow.EnableRowSplit = enableRowSplit;
            pdfRow.MinHeight = minHeight;
        }

        public virtual List<Cell> GetCells()
        {
            return new List<Cell>();
        }
    }
}
