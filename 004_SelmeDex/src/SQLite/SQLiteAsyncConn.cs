// The async connection that 004 and 005 open their database with, over sqlite-net's
// SQLiteAsyncConnection.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace SQLite
{
    public class SQLiteAsyncConn : SQLiteAsyncConnection
    {
        /// <summary>
        /// Only the plain SQLite file is built here: the encrypted layer (SQLCipherCommands) is not
        /// in this build, so asking for an encrypted database fails rather than writing it plain.
        /// </summary>
        public SQLiteAsyncConn(string databasePath, bool generateUnencrypted, bool storeDateTimeAsTicks)
            : base(databasePath, storeDateTimeAsTicks)
        {
            if (!generateUnencrypted)
            {
                throw new NotSupportedException("the encrypted database layer is not in this build");
            }
        }

        /// <summary>
        /// Declared here because SQLiteNetExtensionsAsync looks it up among this type's own methods.
        /// </summary>
        public new SQLiteConnectionWithLock GetConnection()
        {
            return base.GetConnection();
        }

        /// <summary>
        /// With replace, rows whose key is already stored are replaced (INSERT OR REPLACE).
        /// </summary>
        public new Task<int> InsertAllAsync(IEnumerable objects, bool replace)
        {
            return base.InsertAllAsync(objects, replace ? "OR REPLACE" : "", true);
        }
    }
}
