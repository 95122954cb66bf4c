/*
 * Persistence contract for the sync queue: a dictionary of SessionSyncs keyed by int, read
 * synchronously, saved asynchronously as a whole, and clearable.
 */
using SelmeDex.Models;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace SelmeDex.Sync
{
    public interface ISyncLocalStorage<TSessionModel,TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        System.Collections.Generic.Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> GetSyncStore();

        void Clear();
        Task SaveQueueAsync(Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> queue);
    }
}
