/*
 * Opens and writes Excel workbooks with EPPlus, using a key from EncryptionController as the
 * package password for both opening and saving. SaveExcel builds a brand-new package from the
 * Excel wrapper's tables, so only sheet names and cell values reach the file. CreateExcel adds one
 * empty sheet and saves it at once through SaveExcel.
 */
using System.IO;
using Zenlanix.Data.Encryption;
using OfficeOpenXml;

namespace ExcelConverter
{
    public class ExcelHelper
    {
        public Excel LoadExcel(string path)
        {
            var fi = new FileInfo(path);
            var encryption = new EncryptionController();

            return new Excel(new ExcelPackage(fi, encryption.GetKey(true)).Workbook);
        }

        public Excel CreateExcel(string path, string sheetName)
        {
            var excelPackage = new ExcelPackage();
            excelPackage.Workbook.Worksheets.Add(sheetName);
            var xlsx = new Excel(excelPackage.Workbook);
            // The file exists on disk, password-protected, before CreateExcel returns.
            SaveExcel(xlsx, path);
            return xlsx;
        }

        public void SaveExcel(Excel xls, string path)
        {
            var encryption = new EncryptionController();
            var fileInfo = new FileInfo(path);
            ExcelPackage pkg = new ExcelPackage();

            for (int i = 0; i < xls.tables.Count; i++)
            {
                ExcelTable table = xls.tables[i];
                var xlWorksheet = pkg.Workbook.Worksheets.Add(table.tableName);

                // Cells are addressed from 1 in both EPPlus and GetValue, so both loops run from 1
                // through the counts inclusive.
                for (int j = 1; j <= table.numberOfRows; j++)
                {
                    for (int k = 1; k <= table.numberOfColumns; k++)
                    {
                        xlWorksheet.Cells[j, k].Value = table.GetValue(j, k);
                    }
                }
            }

            pkg.SaveAs(fileInfo, encryption.GetKey(true));
        }
    }
}
