/*
 * Loads workbook bytes into an EPPlus package and saves them to filePath, encrypted with the given
 * password; the stream and package are disposed afterwards.
 */
using SytaTra.Services.Interfaces;
using OfficeOpenXml;
using System.IO;
namespace SytaTra.Services
{
    public class ExcelCryptographyService: IExcelCryptographyService
    {
        public void SaveAs(byte[] data, string filePath, string password)
        {
            using (var memoryStream = new MemoryStream(data))
            {
                using (var excelPackage = new ExcelPackage(memoryStream))
                {
                    excelPackage.SaveAs(new FileInfo(filePath),password);
                }
            }
        }
    }
}
