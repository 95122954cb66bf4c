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
            // In workbook order; EPPlus counts worksheets from 1 or from 0 depending on its build
            // (.NET Framework or .NET Core), so they are walked rather than indexed.
            foreach (var worksheet in workbook.Worksheets)
            {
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
