/*
 * Async versions of the SQLiteNetExtensions write calls for a SQLiteAsyncConn, built like the read
 * helpers: the synchronous call runs on the thread pool while the underlying connection's lock is
 * held. As a result, writes and reads through these helpers run one at a time per connection. None
 * of these methods take a cancellation token. Recursive defaults to false, so cascading to deeper
 * levels happens only when the caller passes true, as Players.Add does.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class WriteOperations
    {
        public static Task UpdateWithChildrenAsync(this SQLiteAsyncConn conn, object element)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    // This overload has no recursive flag.
                    connection.UpdateWithChildren(element);
                }
            });
        }

        public static Task InsertWithChildrenAsync(this SQLiteAsyncConn conn, object element,
            bool recursive = false)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    connection.InsertWithChildren(element, recursive);
                }
            });
        }

        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConn conn, object element,
            bool recursive = false)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    // Insert-or-replace overwrites a row that already has the same primary key
                    // instead of failing.
                    connection.InsertOrReplaceWithChildren(element, recursive);
                }
            });
        }

        public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConn conn, IEnumerable elements,
            bool recursive = false)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    connection.InsertAllWithChildren(elements, recursive);
                }
            });
        }

        public static Task InsertOrReplaceAllWithChildrenAsync(this SQLiteAsyncConn conn, IEnumerable elements,
            bool recursive = false)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    connection.InsertOrReplaceAllWithChildren(elements, recursive);
                }
            });
        }

        public static Task DeleteAllAsync(this SQLiteAsyncConn conn, IEnumerable objects, bool recursive = false)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    // Deletes each object in the sequence. With recursive set to true,
                    // cascade-delete relationships are followed as well.
                    connection.DeleteAll(objects, recursive);
                }
            });
        }

        public static Task DeleteAsync(this SQLiteAsyncConn conn, object element, bool recursive)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    // Here recursive must be passed explicitly; Players.RemovePlayerAsync passes
                    // true.
                    connection.Delete(element, recursive);
                }
            });
        }

        public static Task DeleteAllIdsAsync<T>(this SQLiteAsyncConn conn, IEnumerable<object> primaryKeyValues)
        {
            return Task.Run(() =>
            {
                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    // Takes only key values, so T names the table to delete from.
                    connection.DeleteAllIds<T>(primaryKeyValues);
                }
            });
        }
    }
}
