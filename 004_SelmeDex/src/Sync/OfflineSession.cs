/*
 * SQLite row in table OfflineSessions with an auto-incremented key, a type string and a guid.
 */
using SQLite;
using System;

namespace SelmeDex.Sync
{
    [Table("OfflineSessions")]
    public class OfflineSession
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string Type { get; set; }

        public string Guid { get; set; }
    }
}
