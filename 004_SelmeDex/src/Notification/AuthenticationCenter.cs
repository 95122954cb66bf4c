/*
 * Tracks, for each player id, whether the player needs authentication and which listeners want to
 * hear about changes. NotifyPlayerNeedsAuth and OnAuth set the state. Each one calls every
 * registered listener with true when the new state is OK and false when it is NeedsAuth. A player
 * with no entry counts as not needing auth. Adding a listener for an unknown player creates an
 * entry in the NeedsAuth state.
 */
using System;
using System.Collections.Generic;
using SelmeDex.Notification;

namespace SelmeDex.Notification
{
    public class AuthenticationCenter : IAuthenticationCenter
    {
        private enum State
        {
            NeedsAuth,
            OK
        }

        private class Status
        {
            public State AuthState;

            public List<Action<bool>> listeners = new List<Action<bool>>();

            public Status(State state)
            {
                AuthState = state;
            }
        }

        /// <summary>
        /// Entries are never removed, so a player's listeners and state persist once created.
        /// </summary>
        Dictionary<int, Status> store = new Dictionary<int, Status>();

        public bool DoesPlayerNeedAuth(int playerId)
        {
            // An unknown player reports false here, but AddZenlanixStatusListener creates a
            // NeedsAuth entry. Registering a listener therefore turns this result true.
            if (!store.ContainsKey(playerId))
            {
                return false;
            }
            return store[playerId].AuthState == State.NeedsAuth;
        }

        internal void NotifyPlayerNeedsAuth(int playerId)
        {
            if (!store.ContainsKey(playerId))
            {
                // A new entry has no listeners yet, so no one is notified on this path.
                store.Add(playerId, new Status(State.NeedsAuth));
            }
            else
            {
                Status s = store[playerId];
                s.AuthState = State.NeedsAuth;

                // The listener list is copied before iterating, so a listener that registers
                // another listener during its callback does not change the collection being
                // enumerated.
                List<Action<bool>> actions = new List<Action<bool>>(s.listeners);

                // Always passes false here, because the state was just set to NeedsAuth.
                actions.ForEach(l=>l.Invoke(s.AuthState == State.OK));


            }
        }

        public void OnAuth(int playerId)
        {
            if (!store.ContainsKey(playerId))
            {
                store.Add(playerId, new Status(State.OK));
            }
            else
            {
                Status s = store[playerId];
                s.AuthState = State.OK;

                List<Action<bool>> actions = new List<Action<bool>>(s.listeners);

                // Always passes true here, because the state was just set to OK.
                actions.ForEach(l => l.Invoke(s.AuthState == State.OK));
            }
        }

        /// <summary>
        /// The listener is only stored and is not called with the current state. Adding the same
        /// action twice makes it run twice for each change.
        /// </summary>
        public void AddZenlanixStatusListener(int playerId, Action<bool> action)
        {
            if (!store.ContainsKey(playerId))
            {
                store.Add(playerId, new Status(State.NeedsAuth));
            }

            Status s = store[playerId];

            s.listeners.Add(action);
        }
    }
}
