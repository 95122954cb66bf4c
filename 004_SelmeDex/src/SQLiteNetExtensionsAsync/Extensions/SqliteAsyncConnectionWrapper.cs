/*
 * Reaches the synchronous SQLiteConnectionWithLock behind a SQLiteAsyncConn by calling its
 * non-public GetConnection method through reflection.
 */
using System.Reflection;
using SQLite;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class SqliteAsyncConnectionWrapper
    {
        /// <summary>
        /// Looked up once per process. GetDeclaredMethod searches only SQLiteAsyncConn itself, not
        /// its base types.
        /// </summary>
        static readonly MethodInfo GetConnectionMethodInfo = typeof(SQLiteAsyncConn).GetTypeInfo().GetDeclaredMethod("GetConnection");

        static SQLiteConnectionWithLock GetConnectionWithLock(SQLiteAsyncConn asyncConnection)
        {
            return (SQLiteConnectionWithLock)GetConnectionMethodInfo.Invoke(asyncConnection, null);
        }
                
        /// <summary>
        /// Despite the name, this takes no lock; callers lock the result with the Lock extension.
        /// </summary>
        public static SQLiteConnectionWithLock Lock(SQLiteAsyncConn asyncConnection)
        {
            return GetConnectionWithLock(asyncConnection);
        }
    }
}
