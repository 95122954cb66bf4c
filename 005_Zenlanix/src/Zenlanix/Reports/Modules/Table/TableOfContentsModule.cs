/*
 * Builds the table of contents for a cover data source. GetNumRows first counts the header lines
 * to work out a starting row index. Then each header entry is walked in order: string headers use
 * the summary templates, ShotGroup headers the details templates, and IsClubStatistic picks the
 * club variant. The row index advances on every entry, skipped ones included, picks the background
 * color and goes into each row's TocHeaderDataSource.
 */
using Zenlanix.Reports.Modules.DataSources;
using Zenlanix.Reports.Modules.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xfinium.Pdf.FlowDocument;
using Color = UnityEngine.Color;

namespace Zenlanix.Reports.Modules.Table
{
    [CreateAssetMenu(fileName = "TableOfContentsModule-", menuName = "Zenlanix/Reports/Modules/TableOfContentsModule")]
    public class TableOfContentsModule : CompositeTableModule
    {
        [SerializeField]
        private Color _oddRowColor;

        [SerializeField]
        private Color _evenRowColor;

        [SerializeField]
        private ModuleRow _headerRow;

        [SerializeField]
        private ModuleRow _shotGroupSummaryRowTemplate;

        [SerializeField]
        private ModuleRow _shotGroupClubSummaryRowTemplate;

        [SerializeField]
        private ModuleRow _shotGroupDetailsRowTemplate;

        [SerializeField]
        private ModuleRow _shotGroupDetailsClubRowTemplate;

        private const int ExtraPagesLimit = 18;

        public override List<Module> GetContainedModules() { return new List<Module>(); }

        protected override List<PdfFlowTableRow> ConstructModuleRows(ModuleDataSource moduleDataSource)
        {
            // Throws InvalidCastException for any other source type, and nothing here catches it.
            var coverModuleDataSource = CoverModuleDataSource.TryCast(moduleDataSource);
            List<PdfFlowTableRow> moduleRows = new List<PdfFlowTableRow>();
            var headerInformation = coverModuleDataSource.HeaderInformation;

            var numberOfRows = GetNumRows(headerInformation);
            // Integer division: 40 counted lines give 40 / 18 = 2, so rowIndex starts at 4, while
            // 17 lines leave it at 2.
            var numberOfExtraPages = numberOfRows / ExtraPagesLimit;
            var rowIndex = 2 + numberOfExtraPages;

            object lastHeaderObject = null;
            // Starts true, so a first entry with a null header object and IsClubStatistic set
            // counts as a repeat and is skipped.
            var lastIsClubStatistic = true;

            foreach (var info in headerInformation)
            {
                if (info == null)
                {
                    rowIndex++;
                    continue;
                }

                var headerLevel = info.HeaderLevel;
                var headerText = info.HeaderText;
                var headerObject = info.HeaderObject;
                var isClubStatistic = info.IsClubStatistic;

                // Header objects are typed object, so == compares references. A repeat needs the
                // same club flag as well, which GetNumRows ignores, so its count can differ from
                // the rows emitted.
                if (headerObject == lastHeaderObject && isClubStatistic == lastIsClubStatistic)
                {
                    rowIndex++;
                    continue;
                }
                // Set before the type check, so an object that is neither a string nor a ShotGroup
                // still becomes the comparison baseline and advances rowIndex without adding a
                // row.
                lastHeaderObject = headerObject;

                // Color follows rowIndex parity, not the count of emitted rows, so skipped entries
                // can leave two same-colored rows next to each other.
                Color color = rowIndex % 2 != 0 ? _oddRowColor : _evenRowColor;

                if (headerObject is string)
                {
                    var dataSource = new TocHeaderDataSource(coverModuleDataSource, headerText, rowIndex, moduleDataSource.sessionDataAggregator);
                    PdfFlowTableRow pdfRow = CreateRow(dataSource, isClubStatistic ? _shotGroupClubSummaryRowTemplate : _shotGroupSummaryRowTemplate, color);
                    moduleRows.Add(pdfRow);
                }
                else if (headerObject is ShotGroup)
                {
                    var dataSource = new TocHeaderDataSource(coverModuleDataSource, headerText, rowIndex, moduleDataSource.sessionDataAggregator);
                    PdfFlowTableRow pdfRow = CreateRow(dataSource, isClubStatistic ? _shotGroupDetailsClubRowTemplate : _shotGroupDetailsRowTemplate, color);
                    moduleRows.Add(pdfRow);
                }
                lastIsClubStatistic = isClubStatistic;
                rowIndex++;
            }

            return moduleRows;
        }

        private PdfFlowTableRow CreateRow(TocHeaderDataSource dataSource, ModuleRow moduleRow, Color color)
        {
            // The color is written onto the shared template, so each call must set it again before
            // generating, and the template keeps the last color.
            moduleRow.background = color;
            var cells = moduleRow.GetCells();
            List<PdfFlowTableCell> moduleCells = new List<PdfFlowTableCell>();

            for (int columnIndex = 0; columnIndex < cells.Count; columnIndex++)
            {
                var pdfCell = cells[columnIndex].GetPdfCell(dataSource);
                moduleCells.Add(pdfCell);
            }
            return moduleRow.GetPdfRow(dataSource, moduleCells);
        }

        protected override List<PdfFlowTableRow> ConstructModuleHeaderRows(ModuleDataSource moduleDataSource)
        {
            return new List<PdfFlowTableRow> { _headerRow.GetPdfRow(moduleDataSource) };
        }

        /// <summary>
        /// Counts lines for the start-index calculation, skipping null entries and consecutive
        /// repeats of the same header object.
        /// </summary>
        private int GetNumRows(List<HeaderInformation> headerInfos)
        {
            object lastHeaderObject = null;
            var numRows = 0;

            foreach(var info in headerInfos)
            {
                if (info == null)
                {
                    continue;
                }

                var headerLevel = info.HeaderLevel;
                var headerText = info.HeaderText;
                var headerObject = info.HeaderObject;

                if (headerObject == lastHeaderObject)
                {
                    continue;
                }

                if (headerLevel == 2)
                {
                    // Headers with a level of 2 take 2 lines, so add an extra
                    numRows += 2;
                }
                else
                {
                    numRows++;
                }

                lastHeaderObject = headerObject;
            }

            return numRows;
        }
    }
}
