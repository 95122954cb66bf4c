/*
 * Gets a worksheet by a zero-based index whether the package numbers worksheets from zero or one;
 * index 0 reads worksheet 1 when numbering is one-based.
 */
using OfficeOpenXml;

namespace SytaTra.Extensions
{
    public static class ExcelPackageExtensions
    {
        public static ExcelWorksheet GetWorksheetByIndex(this ExcelPackage excelPackage, int index) =>
        excelPackage.Compatibility.IsWorksheets1Based ? excelPackage.Workbook.Worksheets[index + 1] : excelPackage.Workbook.Worksheets[index];
    }
}
