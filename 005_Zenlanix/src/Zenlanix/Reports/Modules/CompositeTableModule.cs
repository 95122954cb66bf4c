/*
 * Builds one Xfinium table from rows that subclasses supply. Header rows go into the table's
 * HeaderRows and data rows into its Rows. The column count is worked out from all rows before the
 * table is created, because PdfFlowTableContent takes it in its constructor.
 */
using System.Collections.Generic;
using Xfinium.Pdf.FlowDocument;
using Zenlanix.Tools;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Reports.Modules
{
    public abstract class CompositeTableModule : ContentModule, Modules.Interfaces.IContainerModule
    {
        protected override PdfFlowContent ToPdfContent(Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            var tableHeaderRows = ConstructModuleHeaderRows(moduleDataSource);
            var tableDataRows = ConstructModuleRows(moduleDataSource);

            List<PdfFlowTableRow> tableRows = new List<PdfFlowTableRow>();
            tableRows.AddRange(tableHeaderRows);
            tableRows.AddRange(tableDataRows);

            // Header and data rows are combined only to count columns; the table receives them
            // separately below.
            int numberOfColumns = GetNumberOfColumns(tableRows);

            var table = new PdfFlowTableContent(numberOfColumns);
            foreach (var row in tableHeaderRows)
            {
                table.HeaderRows.Add(row);
            }
            foreach (var row in tableDataRows)
            {
                table.Rows.Add(row);
            }

            return table;
        }

        private int GetNumberOfColumns(List<PdfFlowTableRow> rows)
        {
            int numberOfColumns = 0;

            if (rows.Count == 0)
            {
                Logger.LogWarning("rows count was 0!");
            }
            else
            {
                // Takes the cell count of the last row that has any cells, not the largest. Rows
                // with 3, 4 and 0 cells give 4. No rows, or only empty rows, give 0 with a logged
                // warning.
                foreach (var row in rows)
                {
                    if (row.Cells.Count > 0)
                    {
                        numberOfColumns = row.Cells.Count;
                    }
                }

                if (numberOfColumns == 0)
                {
                    Logger.LogWarning("Rows did not contain any cells!");
                }
            }

            return numberOfColumns;
        }

        protected abstract List<PdfFlowTableRow> ConstructModuleHeaderRows(Modules.DataSources.ModuleDataSource moduleDataSource);
        protected abstract List<PdfFlowTableRow> ConstructModuleRows(Modules.DataSources.ModuleDataSource moduleDataSource);
        public abstract List<Module> GetContainedModules();
    }
}
