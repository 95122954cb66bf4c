// The app-wide event hub. One instance of each event type is made on first use
// and handed out for every later GetEvent, so listeners added and removed through it meet the same delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.EventSystem
{
    public class EventManager
    {
        private static readonly EventManager _instance = new EventManager();

        private readonly Dictionary<Type, BaseEvent> _events = new Dictionary<Type, BaseEvent>();

        public static EventManager Instance => _instance;

        public T GetEvent<T>() where T : BaseEvent, new()
        {
            // Device and worker threads raise events too, so the first creation of an event is locked.
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(T), out BaseEvent baseEvent))
                {
                    baseEvent = new T();
                    _events.Add(typeof(T), baseEvent);
                }

                return (T)baseEvent;
            }
        }

        public void Invoke<T>() where T : BaseEvent, new()
        {
            GetEvent<T>().Invoke();
        }

        public void InvokeBool<T>(bool value) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeBool(value);
        }

        public void InvokeInt<T>(int value) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeInt(value);
        }

        public void InvokeFloat<T>(float value) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeFloat(value);
        }

        public void InvokeString<T>(string value) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeString(value);
        }

        public void InvokeObject<T>(object value) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeObject(value);
        }

        public void InvokeBoolString<T>(bool boolValue, string stringValue) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeBoolString(boolValue, stringValue);
        }

        public void InvokeTripleFloat<T>(float first, float second, float third) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeTripleFloat(first, second, third);
        }

        public void InvokeTwoGameObject<T>(GameObject first, GameObject second) where T : BaseEvent, new()
        {
            GetEvent<T>().InvokeTwoGameObject(first, second);
        }
    }
}
