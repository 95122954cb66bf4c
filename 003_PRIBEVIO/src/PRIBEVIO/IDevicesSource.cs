// A place devices are found.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PRIBEVIO
{
    public interface IDevicesSource
    {
        Task<List<Device>> GetDevicesAsync(int timeoutOrIndex);

        void SetAppKey(string appKey);
    }
}
