using System.Collections.Generic;
using OfficeOpenXml;

namespace ExcelConverter
{
    /// <summary>
    /// Holds one ExcelTable per worksheet, in workbook order.
    /// </summary>
    public class Excel
    {
        public List<ExcelTable> tables = new List<ExcelTable>();
        public Excel() { }

        public Excel(ExcelWorkbook workbook)
        {
            // EPPlus worksheet indexing starts at 1 here, so the loop runs from 1 to Count
            // inclusive.
            for (int i = 1; i <= workbook.Worksheets.Count; i++)
            {
                var worksheet = workbook.Worksheets[i];

                ExcelTable table = new ExcelTable(worksheet);
                tables.Add(table);
            }
        }

        public void AddTable(string name)
        {
            ExcelTable newTable = new ExcelTable();
            newTable.tableName = name;
            tables.Add(newTable);
        }
    }
}
