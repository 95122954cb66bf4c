// The base of every event handed out by EventManager. It holds the delegate
// channels that listeners join with += / -= and the Invoke methods that call them; channels that only one
// event uses live on that event.
using System;
using UnityEngine;

namespace Zenlanix.EventSystem
{
    public class BaseEvent
    {
        public Action simpleEvent;
        public Action<bool> boolEvent;
        public Action<int> intEvent;
        public Action<float> floatEvent;
        public Action<string> stringEvent;
        public Action<object> objectEvent;
        public Action<bool, string> boolStringEvent;
        public Action<float, float, float> tripleFloatEvent;
        public Action<GameObject, GameObject> twoGameObjectsEvent;
        /// <summary>
        /// A type to act on: the page to hide, create or destroy, or the workflow state to move to.
        /// </summary>
        public Action<Type> typeEvent;

        public virtual void Invoke()
        {
            simpleEvent?.Invoke();
        }

        public virtual void InvokeBool(bool value)
        {
            boolEvent?.Invoke(value);
        }

        public virtual void InvokeInt(int value)
        {
            intEvent?.Invoke(value);
        }

        public virtual void InvokeFloat(float value)
        {
            floatEvent?.Invoke(value);
        }

        public virtual void InvokeString(string value)
        {
            stringEvent?.Invoke(value);
        }

        public virtual void InvokeObject(object value)
        {
            objectEvent?.Invoke(value);
        }

        public virtual void InvokeBoolString(bool boolValue, string stringValue)
        {
            boolStringEvent?.Invoke(boolValue, stringValue);
        }

        public virtual void InvokeTripleFloat(float first, float second, float third)
        {
            tripleFloatEvent?.Invoke(first, second, third);
        }

        public virtual void InvokeTwoGameObject(GameObject first, GameObject second)
        {
            twoGameObjectsEvent?.Invoke(first, second);
        }

        public void InvokeType(Type type)
        {
            typeEvent?.Invoke(type);
        }

        public void InvokeType<T>()
        {
            InvokeType(typeof(T));
        }
    }
}
