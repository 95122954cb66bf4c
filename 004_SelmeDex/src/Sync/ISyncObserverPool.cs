/*
 * Looks up a SyncObserver by integer id for sync callbacks.
 */
namespace SelmeDex.Sync
{
    public interface ISyncObserverPool
    {
        SyncObserver Get(int Id);
    }
}
