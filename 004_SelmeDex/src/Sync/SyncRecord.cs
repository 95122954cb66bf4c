/*
 * SQLite row in table SyncRecord, shaped like OfflineSession: auto-incremented ID, Type and Guid
 * strings.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace SelmeDex.Sync
{
    [Table("SyncRecord")]
    public class SyncRecord
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Type { get; set; }

        public string Guid { get; set; }
    }
}
