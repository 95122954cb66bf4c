/*
 * Data access for player rows over a shared SQLiteAsyncConn, wrapping sqlite-net and the async
 * SQLiteNetExtensions helpers. Initialize must run first so that the table exists. Recursive calls
 * also insert, load or delete sessions through the cascading sessions relationship. The
 * non-recursive key lookup reads only the player's own columns.
 */
using SQLite;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLiteNetExtensionsAsync.Extensions;

namespace SelmeDex
{
    public class Players<TSessionModel, TShotModel>
        where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()
    {
        SQLiteAsyncConn db;

        public Players(SQLiteAsyncConn db)
        {
            this.db = db;
        }

        public async Task Initialize()
        {
            await db.CreateTableAsync<FsxLivePlayer<TSessionModel, TShotModel>>().ConfigureAwait(false);
        }

        internal async Task<FsxLivePlayer<TSessionModel, TShotModel>> Add(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            // The recursive insert also stores the sessions collection and whatever it cascades
            // to. The same object is returned, with its key set by the insert.
            await db.InsertWithChildrenAsync(player,true).ConfigureAwait(false);
            return player;
        }

        internal async Task<FsxLivePlayer<TSessionModel, TShotModel>> Update(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            await db.UpdateWithChildrenAsync(player).ConfigureAwait(false);
            return player;
        }

        internal Task<List<FsxLivePlayer<TSessionModel, TShotModel>>> GetPlayers()
        {
            return db.GetAllWithChildrenAsync<FsxLivePlayer<TSessionModel, TShotModel>>(null,true);
        }


        internal Task<List<FsxLivePlayer<TSessionModel, TShotModel>>> GetPlayersNonRecursive()
        {
            // Loads relationships only one level deep.
            return db.GetAllWithChildrenAsync<FsxLivePlayer<TSessionModel, TShotModel>>();
        }
        
        internal Task RemovePlayerAsync(FsxLivePlayer<TSessionModel, TShotModel> player)
        {
            // The recursive delete also removes the player's sessions through the cascade on
            // sessions.
            return db.DeleteAsync(player, true);
        }

        internal async Task<FsxLivePlayer<TSessionModel, TShotModel>> GetPlayerByPrimaryKeyRecursive(int playerId)
        {
            return await db.GetWithChildrenAsync<FsxLivePlayer<TSessionModel, TShotModel>>(playerId, true);
        }

        internal async Task<FsxLivePlayer<TSessionModel, TShotModel>> GetPlayerByPrimaryKeyNonRecursive(int playerId)
        {      
            // The table name comes from the generic type's Name, which contains a backtick and the
            // generic arity, so it has to be quoted.
            var statement = "SELECT * from \"" + typeof(FsxLivePlayer<TSessionModel, TShotModel>).Name + "\" where id = ?";
            var results = await db.QueryAsync<FsxLivePlayer<TSessionModel, TShotModel>>(statement, playerId);

            // Returns null when no row matches. The raw query fills only columns, so sessions
            // stays as the empty initial collection.
            if (results.Count == 0)
            {
                return null;
            }

            return results[0];
        }
    }
}
