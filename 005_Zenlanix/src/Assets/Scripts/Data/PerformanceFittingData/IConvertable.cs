/*
 * Contract for filling an object from one row, at index, of a two-dimensional string table.
 */
namespace Assets.Scripts.Data.PerformanceFittingData
{
    public interface IConvertable
    {
        void ConvertRow(string[,] data, int index);
    }
}
