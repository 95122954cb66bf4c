// One worksheet of an Excel workbook as rows of cells (Excel, ExcelHelper, PerformanceFittingDatabaseController).
using System.Collections.Generic;
using OfficeOpenXml;

namespace ExcelConverter
{
    /// <summary>
    /// Cells of one worksheet. GetValue and GetRow take the sheet's 1-based row (and column), as
    /// EPPlus does, so GetRow(1) is the sheet's first (header) row and GetRow(numberOfRows) its last.
    /// </summary>
    public class ExcelTable
    {
        public string tableName;
        public int numberOfRows;
        public int numberOfColumns;

        private readonly List<List<ExcelTableCell>> _rows = new List<List<ExcelTableCell>>();

        public ExcelTable() { }

        public ExcelTable(ExcelWorksheet worksheet)
        {
            tableName = worksheet.Name;

            // An empty sheet has no dimension and gives an empty table.
            if (worksheet.Dimension == null)
            {
                return;
            }

            numberOfRows = worksheet.Dimension.End.Row;
            numberOfColumns = worksheet.Dimension.End.Column;

            for (int row = 1; row <= numberOfRows; row++)
            {
                var cells = new List<ExcelTableCell>();
                for (int column = 1; column <= numberOfColumns; column++)
                {
                    var value = worksheet.Cells[row, column].Value;
                    cells.Add(new ExcelTableCell(row, column, value == null ? "" : value.ToString()));
                }

                _rows.Add(cells);
            }
        }

        public List<ExcelTableCell> GetRow(int index)
        {
            return _rows[index - 1];
        }

        /// <summary>
        /// Empty for a cell outside the table.
        /// </summary>
        public string GetValue(int row, int column)
        {
            if (row < 1 || row > _rows.Count || column < 1 || column > _rows[row - 1].Count)
            {
                return "";
            }

            return _rows[row - 1][column - 1].value;
        }
    }
}
