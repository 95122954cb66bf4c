/*
 * Tracks which sessions are kept for offline use, as rows in the OfflineRecord table mirrored in
 * an in-memory set of session ids. The constructor creates the table and loads the set, blocking
 * until both finish, so later queries read only memory. Additions and removals write to the
 * database first and update the set after the write completes, so a failed write leaves the set
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;

namespace SelmeDex
{  
    /// <summary>
    /// Manages sessions that have been stored locally
    /// </summary>
    public class OfflineSessionStore<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        SQLiteAsyncConn _db;

        // we'll read from this in memory to save time
        HashSet<int> _offlineSessions = new HashSet<int>();

        public OfflineSessionStore(SQLiteAsyncConn connection)
        {
            _db = connection;
            _db.CreateTableAsync(typeof(OfflineRecord)).Wait();
            // Runs synchronously inside the constructor: the caller's thread waits for the table
            // to be created and for all existing records to load.
            _db.GetAllWithChildrenAsync<OfflineRecord>().Result.ForEach(o => _offlineSessions.Add(o.SessionPrimaryKey));
        }

        /// <summary>
        /// Check in the store whether this session is offline or not
        /// </summary>
        public bool IsOffline(TSessionModel session)
        {
            // Answers from memory only, so rows written to the table by other code are not seen
            // here.
            return _offlineSessions.Contains(session.Id);
        }

        public async Task AddSessionToOfflineAvailability(TSessionModel session)
        {
            // A zero id is rejected before anything is written.
            if (session.Id == 0)
            {
                throw new OfflineStoreException("session id cannot be zero");
            }

            // A session that is already recorded hits the primary key on this insert.
            await _db.InsertAsync(new OfflineRecord(session.Id));
            _offlineSessions.Add(session.Id);
        }

        public async Task<int> RemoveSessionFromOfflineAvailblity(TSessionModel session)
        {
            // Only ids present in the set are deleted; otherwise 0 is returned without touching
            // the database. On success the result is the number of rows deleted, normally 1.
            if (_offlineSessions.Contains(session.Id))
            {
                var result = await _db.ExecuteAsync("delete from OfflineRecord where SessionPrimaryKey = ?", session.Id);
                _offlineSessions.Remove(session.Id);
                return result;
            }

            return 0;
        }

        public async Task RemoveAllFromPlayer(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            // Starts one removal per session of the player and waits for all of them. Sessions not
            // marked offline finish at once with 0.
            List<Task> tasks = new List<Task>();

            foreach (var session in player.sessions)
            {
                tasks.Add(RemoveSessionFromOfflineAvailblity(session));
            }
            await Task.WhenAll(tasks.ToArray());
        }
    }

    [Serializable]
    internal class OfflineStoreException : Exception
    {
        public OfflineStoreException()
        {
        }

        public OfflineStoreException(string message) : base(message)
        {
        }

        public OfflineStoreException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected OfflineStoreException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
