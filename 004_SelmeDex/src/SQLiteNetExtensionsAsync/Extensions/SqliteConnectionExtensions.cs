/*
 * Takes the connection's lock by invoking its Lock method through reflection. Disposing the
 * returned object releases the lock, so callers wrap it in using.
 */
using System;
using System.Reflection;
using SQLite;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class SqliteConnectionExtensions
    {
        public static IDisposable Lock(this SQLiteConnectionWithLock connection)
        {
            // The method is looked up on every call rather than cached.
            var lockMethod = connection.GetType().GetTypeInfo().GetDeclaredMethod("Lock");

            return (IDisposable)lockMethod.Invoke(connection, null);
        }
    }
}
