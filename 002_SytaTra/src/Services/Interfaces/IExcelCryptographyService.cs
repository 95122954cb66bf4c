

namespace SytaTra.Services.Interfaces
{
    /// <summary>
    /// ExcelCryptographyService's public surface.
    /// </summary>
    public interface IExcelCryptographyService
    {
        void SaveAs(byte[] data, string filePath, string password);
    }
}
