/*
 * Persists the sync queue, a dictionary from int keys to SessionSyncs, as one JSON string in the
 * SyncStore SQLite table. SaveQueueAsync turns the dictionary into a list of key/value pairs,
 * serializes it, and inserts or replaces the row whose Id is 0. GetSyncStore reads the first row
 * back, deserializes the list and rebuilds the dictionary. The constructor blocks until the table
 * exists, and GetSyncStore blocks on its query. Both JSON strings are written to the console.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelmeDex.Models;
using SelmeDex.SyncManager;
using SQLite;

namespace SelmeDex.Sync
{
    public class SyncLocalStorage<TSessionModel, TShotModel> : ISyncLocalStorage<TSessionModel, TShotModel> where TSessionModel : Session<TSessionModel, TShotModel>, new() where TShotModel : Shot<TSessionModel, TShotModel>, new()
    {
        private SQLiteAsyncConn _db;

        public SyncLocalStorage(SQLiteAsyncConn db)
        {
            _db = db;
            // Wait() blocks the constructing thread until the table exists, so later calls can
            // rely on it.
            _db.CreateTableAsync<SyncStore>(CreateFlags.None).Wait();
        }

        public void Clear()
        {
            // The returned task is not awaited, so the deletion may still be running when Clear
            // returns.
            _db.DeleteAllAsync<SyncStore>();
        }

        /// <summary>
        /// Synchronous
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> GetSyncStore()
        {
            Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> queue = new Dictionary<int, SessionSyncs<TSessionModel, TShotModel>>();
            // Blocks on Result. An empty table yields an empty dictionary rather than null.
            var res = _db.QueryAsync<SyncStore>("select * from SyncStore").Result;
            if (res.Count > 0)
            {
                // Only the first row is used. SaveQueueAsync always writes Id 0, so one row is
                // expected.
                var store = res[0];
                var json = store.Json;
                Console.WriteLine(json);
                var serializeSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                // The JSON holds a list of pairs such as [{"Key":5,"Value":{...}}], mirroring the
                // form SaveQueueAsync writes. Unknown members and nulls in the JSON are skipped.
                List<KeyValuePair<int, SessionSyncs<TSessionModel, TShotModel>>> list = JsonConvert.DeserializeObject<List<KeyValuePair<int, SessionSyncs<TSessionModel, TShotModel>>>>(json, serializeSettings);

                foreach (var kvp in list)
                {
                    // Add throws on a repeated key, so a stored list with two entries for the same
                    // key fails the whole load.
                    queue.Add(kvp.Key, kvp.Value);
                }
            }

            return queue;
        }

        public async Task SaveQueueAsync(Dictionary<int, SessionSyncs<TSessionModel, TShotModel>> queue)
        {
            var list = new List<KeyValuePair<int, SessionSyncs<TSessionModel, TShotModel>>>();
            foreach (var pair in queue)
            {
                list.Add(pair);
            }
            // A list of KeyValuePair is serialized rather than the dictionary itself, so that
            // GetSyncStore can read it back with the same list type.
            var save = JsonConvert.SerializeObject(list);
            Console.WriteLine(save);
            // The fixed Id 0 makes every save replace the previous snapshot instead of adding a
            // row.
            SyncStore selection = new SyncStore { Id = 0, Json = save };
            await _db.InsertOrReplaceAsync(selection).ConfigureAwait(false);
        }
    }
}
