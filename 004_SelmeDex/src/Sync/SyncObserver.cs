using System;

namespace SelmeDex.Sync
{
    /// <summary>
    /// Callbacks for one sync Id. ClubSync calls only Updated, passing the club guid.
    /// </summary>
    public class SyncObserver
    {
      public  int Id;

        //Called when a sync is successful with the shot guid
        public Action<String> Created;

        public Action<String> Updated;

        public Action Deleted;
    }
}
