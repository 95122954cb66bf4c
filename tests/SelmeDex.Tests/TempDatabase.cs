using System;
using System.IO;
using System.Threading.Tasks;
using SelmeDex.Apis;
using SelmeDex.Models;

namespace SelmeDex.Tests
{
    /// <summary>
    /// A database file of its own per test, opened through SelmeDex as the program opens it.
    /// </summary>
    public sealed class TempDatabase : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "selmedex-" + Guid.NewGuid().ToString("N") + ".db");

        public SelmeDex<FsxMobileSession, FsxMobileShot> Open(bool addDefaultPlayer = false)
        {
            var dex = new SelmeDex<FsxMobileSession, FsxMobileShot>("Tests", "0", "1", "app-guid", ZenlanixApiType.DEV);
            dex.Initialize(true, Path, addDefaultPlayer);
            return dex;
        }

        /// <summary>
        /// Closes the first start's connection and starts again on the same file.
        /// </summary>
        public async Task<SelmeDex<FsxMobileSession, FsxMobileShot>> Reopen(SelmeDex<FsxMobileSession, FsxMobileShot> dex)
        {
            await dex.Database.CloseAsync();
            return Open();
        }

        public void Dispose()
        {
            File.Delete(Path);
        }
    }
}
