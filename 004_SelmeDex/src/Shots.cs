/*
 * Stores shots in the local SQLite database through a connection it receives, using
 * relationship-aware calls so a shot's related objects are written and read with it. Initialize
 * has to run before the other calls so the shot table exists.
 */
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Threading.Tasks;
using SelmeDex;



namespace SelmeDex
{
    public class Shots<TSessionModel, TShotModel>
         where TSessionModel : Session<TSessionModel, TShotModel>, new()
        where TShotModel : Models.Shot<TSessionModel, TShotModel>, new()

    {
        private SQLite.SQLiteAsyncConn db;

        public Shots(SQLite.SQLiteAsyncConn db)
        {
            this.db = db;
        }

        public async Task<TShotModel> CreateOrUpdateAsync(TShotModel shot)
        {
            // Inserts or replaces by primary key, so the same call handles both new and
            // already-saved shots; InsertAsync instead always inserts.
            await db.InsertOrReplaceWithChildrenAsync(shot, recursive: true).ConfigureAwait(false);
            return shot;
        }

        public async Task<TShotModel> InsertAsync(TShotModel shot)
        {
            await db.InsertWithChildrenAsync(shot,recursive:true).ConfigureAwait(false);
            return shot;
        }

        public async Task<TShotModel> UpdateAsync(TShotModel shot)
        {
            await db.UpdateWithChildrenAsync(shot).ConfigureAwait(false);
            return shot;
        }

        public async Task DeleteShot(TShotModel shot)
        {
            // The true argument asks for a recursive delete of cascaded children.
            await db.DeleteAsync(shot, true);
        }

        internal async Task Initialize()
        {
            await db.CreateTableAsync<TShotModel>().ConfigureAwait(false);
        }

        internal async Task<TShotModel> GetShotByPrimaryKey(int id)
        {
            // Loads the shot by its local primary key, recursively including its related objects.
            return await db.GetWithChildrenAsync<TShotModel>(id, true);

        }
    }

}
