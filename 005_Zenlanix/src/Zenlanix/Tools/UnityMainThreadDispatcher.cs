// Queues actions from any thread and runs them on the main thread when the core Updater ticks it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Tools
{
    /// <summary>
    /// Added by FSXProInitializer to its GameObject and registered with the core Updater; each
    /// Tick runs the actions queued since the last one, in order.
    /// </summary>
    public class UnityMainThreadDispatcher : MonoBehaviour, ITickable
    {
        private static UnityMainThreadDispatcher _instance;
        private readonly Queue<Action> _executionQueue = new Queue<Action>();

        public static bool Exists()
        {
            return _instance != null;
        }

        public static UnityMainThreadDispatcher Instance()
        {
            if (!Exists())
            {
                throw new InvalidOperationException("No UnityMainThreadDispatcher exists in the scene; it is added by the initializer.");
            }
            return _instance;
        }

        public void Enqueue(Action action)
        {
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(action);
            }
        }

        public void Tick()
        {
            while (true)
            {
                Action action;
                lock (_executionQueue)
                {
                    if (_executionQueue.Count == 0)
                    {
                        return;
                    }
                    action = _executionQueue.Dequeue();
                }
                action?.Invoke();
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
