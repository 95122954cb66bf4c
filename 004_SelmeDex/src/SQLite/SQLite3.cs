// SQLite3.Config, which SelmeDex calls and sqlite-net 1.11 lacks (its SQLite3 has no Config). Internal,
// so only 004's own SQLite3.Config calls see it; it sets SQLite's threading mode through SQLitePCLRaw.
using System.Runtime.CompilerServices;

namespace SQLite
{
    internal static class SQLite3
    {
        public enum ConfigOption : int
        {
            SingleThread = 1,
            MultiThread = 2,
            Serialized = 3
        }

        /// <summary>
        /// Returns SQLite's result code. SQLite takes the setting only before its first connection
        /// opens; later calls answer SQLITE_MISUSE (21) and change nothing.
        /// </summary>
        public static int Config(ConfigOption option)
        {
            // sqlite-net's connection type picks the native provider in its static constructor.
            RuntimeHelpers.RunClassConstructor(typeof(SQLiteConnection).TypeHandle);
            return SQLitePCL.raw.sqlite3_config((int)option);
        }
    }
}
