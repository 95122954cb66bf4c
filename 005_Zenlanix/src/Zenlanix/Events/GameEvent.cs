// The shared event object an EventRaiser raises (an asset set in the inspector).
// Raisers write the values to send into it just before raising; listeners read them from the event they receive.
using System;
using UnityEngine;

namespace Zenlanix.Events
{
    public class GameEvent : ScriptableObject
    {
        public string sentString;
        public int sentInt;
        public float sentFloat;
        public bool sentBool;
        public object sentObject;

        /// <summary>
        /// The listeners of this event; each receives the event, and with it the values sent.
        /// </summary>
        public event Action<GameEvent> Raised;

        public void Raise()
        {
            Raised?.Invoke(this);
        }
    }
}
