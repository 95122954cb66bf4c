/*
 * Lists the kinds of table cell in the Excel converter; None is first, so it is the default.
 */
namespace ExcelConverter
{
    public enum ExcelTableCellType
    {
        None,
        TextField,
        Label,
        Popup
    }
}
