/*
 * Async versions of the SQLiteNetExtensions read calls for a SQLiteAsyncConn. Each method runs the
 * synchronous call on the thread pool, reaches the underlying connection by reflection, and holds
 * that connection's lock for the whole call so the read cannot interleave with other work on the
 * same connection. Cancellation is checked before the lock is acquired and again after, because
 * waiting for the lock may take a while. Once the read itself has started, it runs to the end.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class ReadOperations
    {
        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConn conn,
            Expression<System.Func<T, bool>> filter = null, bool recursive = false, CancellationToken cancellationToken = default(CancellationToken)) where T : new()
        {
            // Passing the token to Task.Run also cancels the task if the token is cancelled before
            // the task starts. A null filter returns every row.
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    return connection.GetAllWithChildren(filter, recursive);
                }
            }, cancellationToken);
        }

        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConn conn, object pk,
            bool recursive = false, CancellationToken cancellationToken = default(CancellationToken)) where T : new()
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // GetWithChildren goes through sqlite-net's Get, which throws when no row has
                    // the key. For rows that may be missing, FindWithChildrenAsync below is the
                    // variant to use.
                    return connection.GetWithChildren<T>(pk, recursive);
                }
            }, cancellationToken);
        }

        public static Task<T> FindWithChildrenAsync<T>(this SQLiteAsyncConn conn, object pk,
            bool recursive = false, CancellationToken cancellationToken = default(CancellationToken)) where T : new()
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Returns default instead of throwing when the key is not found.
                    return connection.FindWithChildren<T>(pk, recursive);
                }
            }, cancellationToken);
        }

        public static Task GetChildrenAsync<T>(this SQLiteAsyncConn conn, T element, bool recursive = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Fills the relationship properties of the given object in place; the task has
                    // no result.
                    connection.GetChildren(element, recursive);
                }
            }, cancellationToken);
        }

        public static Task GetChildAsync<T>(this SQLiteAsyncConn conn, T element, string relationshipProperty,
            bool recursive = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // The property is looked up by name on the element's runtime type, so a name
                    // that matches nothing passes a null property to GetChild.
                    connection.GetChild(element, element.GetType().GetRuntimeProperty(relationshipProperty), recursive);
                }
            }, cancellationToken);
        }

        public static Task GetChildAsync<T>(this SQLiteAsyncConn conn, T element,
            Expression<System.Func<T, object>> propertyExpression, bool recursive = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Turns a lambda such as x => x.sessions into its PropertyInfo, so no string name is
            // needed, then hands off to the PropertyInfo overload.
            var prop = propertyExpression.GetProperty();

            return GetChildAsync(conn, element, prop, recursive, cancellationToken);
        }

        public static Task GetChildAsync<T>(this SQLiteAsyncConn conn, T element,
            PropertyInfo relationshipProperty, bool recursive = false,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() =>
            {
                cancellationToken.ThrowIfCancellationRequested();

                var connection = SqliteAsyncConnectionWrapper.Lock(conn);

                using (connection.Lock())
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    connection.GetChild(element, relationshipProperty, recursive);
                }
            }, cancellationToken);
        }

    }


}
