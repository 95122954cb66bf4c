/*
 * Per-player auth check plus a subscription for a boolean status callback.
 */
using System;

namespace SelmeDex.Notification
{
    public interface IAuthenticationCenter
    {
        bool DoesPlayerNeedAuth(int playerId);

        void AddZenlanixStatusListener(int playerId, Action<bool> action);
    }
}
