/*
 * Message-only exception; ClubSync throws it when a shot lacks its guid.
 */
using System;

namespace SelmeDex.Sync
{
    public class SyncException: Exception
    {
        public SyncException(string message) : base(message)
        {

        }
    }
}
