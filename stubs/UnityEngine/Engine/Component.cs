// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with their lifecycle and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        internal virtual void OnAttached() { }
        internal virtual void OnCloned() { }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // Destroying a Transform takes down its whole GameObject in this stub. Unity refuses
            // with an error and destroys nothing.
            if (this is Transform && m_GameObject != null && !m_GameObject.m_Destroying) { m_GameObject.DestroyNow(); return; }
            if (this is Behaviour b) b.OnGameObjectDeactivated();
            if (this is Behaviour bb && bb.m_Awoken) MessageCache.Invoke(this, "OnDestroy");
            m_Destroyed = true;
            EngineLoop.Forget(this);
            m_GameObject?.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken;
        internal bool m_EnableCalled;
        internal bool m_Started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_Awoken) return;
                if (value) CallEnable();
                else CallDisable();
            }
        }

        public bool isActiveAndEnabled => this && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_EnableCalled;

        internal override void OnCloned()
        {
            m_Awoken = m_EnableCalled = m_Started = false;
        }

        internal void OnGameObjectActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                MessageCache.Invoke(this, "Awake");
                if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            }
            if (m_Enabled) CallEnable();
        }

        internal void OnGameObjectDeactivated()
        {
            if (m_EnableCalled) CallDisable();
            EngineLoop.StopCoroutinesOf(this);
        }

        void CallEnable()
        {
            if (m_EnableCalled) return;
            m_EnableCalled = true;
            EngineLoop.Register(this);
            MessageCache.Invoke(this, "OnEnable");
        }

        void CallDisable()
        {
            if (!m_EnableCalled) return;
            m_EnableCalled = false;
            EngineLoop.Unregister(this);
            MessageCache.Invoke(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && !(m_GameObject != null && m_GameObject.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var result = MessageCache.Invoke(this, methodName, value) as IEnumerator;
            return result == null ? null : StartCoroutine(result);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) EngineLoop.StopCoroutine(this, routine); }
        /// <summary>
        /// This also stops coroutines that were started from an IEnumerator produced by that
        /// method. Unity stops only those started by name with StartCoroutine(string).
        /// </summary>
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutinesOf(this, methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutinesOf(this);

        public void Invoke(string methodName, float time) => EngineLoop.ScheduleInvoke(this, methodName, time, -1f);
    }
}
