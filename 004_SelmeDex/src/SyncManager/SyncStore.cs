using System;
using SelmeDex.Models;
using SelmeDex.SyncManager;
using SQLite;

namespace SelmeDex.SyncManager
{
    /// <summary>
    /// One row holds the whole sync queue serialized as JSON; the row is always written with Id 0.
    /// </summary>
    public class SyncStore
    {
        [PrimaryKey]
        public int Id { get; set; }

        //for the moment, we'll store and pull the sessions/shots as a JSON object.
        public String Json { get; set; }
    }
}
