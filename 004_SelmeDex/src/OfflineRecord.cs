/*
 * One row per session marked as available offline, keyed by that session's primary key. The empty
 * constructor lets sqlite-net build rows.
 */
using SQLite;

namespace SelmeDex
{
    public class OfflineRecord
    {
        [PrimaryKey]
        public int SessionPrimaryKey { get; set; }

        public OfflineRecord() { }
        public OfflineRecord(int id)
        {
            SessionPrimaryKey = id;
        }
    }
}
