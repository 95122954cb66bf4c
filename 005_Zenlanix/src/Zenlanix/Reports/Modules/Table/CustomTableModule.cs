/*
 * A table module whose header rows and body rows are fixed lists of module rows configured on the
 * asset. Each row becomes one PDF table row through GetPdfRow with the same module data source, in
 * configured order. GetContainedModules exposes each cell's module, header cells first.
 */
using Zenlanix.Reports.Modules.DataSources;
using System.Collections.Generic;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;

namespace Zenlanix.Reports.Modules.Table
{
    [CreateAssetMenu(fileName = "CustomTableModule-", menuName = "Zenlanix/Reports/Modules/CustomTableModule")]
    public class CustomTableModule : CompositeTableModule
    {
        [SerializeField]
        private List<ModuleRow> headerRows = new List<ModuleRow>();

        [SerializeField]
        protected List<ModuleRow> rows = new List<ModuleRow>();

        /// <summary>
        /// Collects modules row by row, left to right, and a cell with no module adds a null entry.
        /// </summary>
        public override List<Module> GetContainedModules()
        {
            var result = new List<Module>();

            foreach (var row in this.headerRows)
            {
                foreach (var cell in row.cells)
                {
                    result.Add(cell.module);
                }
            }
            foreach (var row in this.rows)
            {
                foreach (var cell in row.cells)
                {
                    result.Add(cell.module);
                }
            }

            return result;
        }

        protected override List<PdfFlowTableRow> ConstructModuleHeaderRows(ModuleDataSource moduleDataSource)
        {
            List<PdfFlowTableRow> pdfRows = new List<PdfFlowTableRow>();

            foreach (var row in this.headerRows)
            {
                pdfRows.Add(row.GetPdfRow(moduleDataSource));
            }

            return pdfRows;
        }

        /// <summary>
        /// Every body row receives the same data source, so any per-row difference comes only from
        /// the cells' own modules.
        /// </summary>
        protected override List<PdfFlowTableRow> ConstructModuleRows(ModuleDataSource moduleDataSource)
        {
            List<PdfFlowTableRow> pdfRows = new List<PdfFlowTableRow>();

            foreach (var row in this.rows)
            {
                pdfRows.Add(row.GetPdfRow(moduleDataSource));
            }

            return pdfRows;
        }
    }
}
