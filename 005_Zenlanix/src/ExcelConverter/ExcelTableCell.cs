/*
 * Holds one cell's row and column, its text value and a list of selected values, plus a width that
 * starts at 50 and a type that starts as TextField; the constructor sets only position and value.
 */
using System.Collections.Generic;

namespace ExcelConverter
{
    
    public class ExcelTableCell
    {
        public int rowIndex;
        public int columnIndex;

        public string value;
        public List<string> valueSelected = new List<string>();

        public float width = 50;
        public ExcelTableCellType Type = ExcelTableCellType.TextField;

        public ExcelTableCell(int row, int column, string value)
        {
            rowIndex = row;
            columnIndex = column;
            this.value = value;
        }
    }
}
