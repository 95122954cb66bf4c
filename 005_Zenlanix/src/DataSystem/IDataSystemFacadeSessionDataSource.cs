/*
 * Supplies whichever performance session is currently active.
 */
using Data;
using Data.PerformanceFitting;
using UniRx;

namespace DataSystem
{
    public interface IDataSystemFacadeSessionDataSource
    {
        PerformanceSession GetActiveSession();
    }
}
