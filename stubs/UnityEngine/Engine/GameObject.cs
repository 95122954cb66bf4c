// Stand-in for the Unity engine: GameObject, holding its name, active state, tag, layer and components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only Sphere is defined here, unlike Unity, whose PrimitiveType also has Capsule, Cylinder,
    /// Cube, Plane and Quad.
    /// </summary>
    public enum PrimitiveType { Sphere = 0 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_Destroying;
        internal Scene m_Scene;
        Transform m_Transform;

        // the thread that first makes a GameObject is the engine's main thread: async continuations come back to the frame loop
        static GameObject() { if (System.Threading.SynchronizationContext.Current == null && !System.Threading.Thread.CurrentThread.IsThreadPoolThread) EngineLoop.InstallSynchronizationContext(); }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Array.Empty<Type>()) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Scene = SceneManager.GetActiveScene();
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            s_All.Add(this);
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // a bare copy used by Instantiate: no components yet
        GameObject(bool bare) { s_All.Add(this); }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null ? !m_IsAsset : m_Transform.parent.gameObject.activeInHierarchy);

        // active as far as the hierarchy goes, whether or not it is an asset (component searches use this)
        bool ActiveChain => !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.ActiveChain);

        // a prefab asset: outside every scene, so it never wakes; its copies do
        internal bool m_IsAsset;

        /// <summary>For a host: makes this root object built in code a prefab asset (as Resources.Register does for one it registers by path).</summary>
        public void MarkAsAsset()
        {
            if (m_Transform.parent != null || m_IsAsset) return;
            bool was = activeInHierarchy;
            if (was) DeactivateTree();
            m_IsAsset = true;
            foreach (var g in EnumerateChildren(true)) s_All.Remove(g);
        }
        /// <summary>
        /// This stub keeps any string as the tag, unlike Unity, which rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub stores any int, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => m_Scene;

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) OnHierarchyActiveChanged(now);
        }

        internal void OnHierarchyActiveChanged(bool nowActive)
        {
            if (nowActive) ActivateTree();
            else DeactivateTree();
        }

        // Awake and OnEnable, parent first, for what is active in the hierarchy.
        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b && b) b.OnGameObjectActivated();
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (var child in m_Transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.DeactivateTree();
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b && b) b.OnGameObjectDeactivated();
        }

        void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    var rt = new RectTransform();
                    rt.CopyFrom(m_Transform);
                    m_Components.Remove(m_Transform);
                    m_Transform.m_Destroyed = true;
                    m_Transform = rt;
                    m_Components.Insert(0, rt);
                    rt.m_GameObject = this;
                    return rt;
                }
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            c.OnAttached();
            if (c is Behaviour b && activeInHierarchy) b.OnGameObjectActivated();
            return c;
        }

        internal void RemoveComponent(Component c) => m_Components.Remove(c);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (c && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => c && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => EnumerateChildren(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => EnumerateChildren(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive) => EnumerateParents(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInParent<T>(bool includeInactive) => EnumerateParents(includeInactive).SelectMany(g => g.GetComponents(typeof(T))).Cast<T>().ToArray();

        internal IEnumerable<GameObject> EnumerateChildren(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var g in child.gameObject.EnumerateChildren(includeInactive))
                    yield return g;
        }

        IEnumerable<GameObject> EnumerateParents(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.ActiveChain) yield return t.gameObject;
        }

        // ---- static lookups ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in s_All.Where(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]))
                {
                    if (parts.Length == 1) return root;
                    var t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_All.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) => s_All.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag);

        /// <summary>A primitive shape: a GameObject with a mesh filter and renderer (nothing is drawn).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));

        // ---- destroy / clone ----
        internal override void DestroyNow()
        {
            if (m_Destroyed || m_Destroying) return;
            m_Destroying = true;
            if (activeInHierarchy) DeactivateTree();
            // as the engine does: the object's own components hear OnDestroy before its children are gone
            foreach (var c in m_Components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            foreach (var child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            m_Transform.DetachFromParent();
            m_Transform.m_Destroyed = true;
            m_Destroyed = true;
            s_All.Remove(this);
        }

        internal GameObject CloneHierarchy(Dictionary<object, object> map)
        {
            var copy = new GameObject(true) { name = name, tag = tag, layer = layer, m_ActiveSelf = m_ActiveSelf, m_Scene = SceneManager.GetActiveScene() };
            map[this] = copy;
            foreach (var c in m_Components)
            {
                if (!c) continue;
                Component cc;
                if (c is Transform) { cc = (Component)c.CloneRaw(); cc.OnCloned(); }
                else cc = (Component)Cloning.NewInstance(c.GetType());
                cc.m_GameObject = copy;
                if (c is Behaviour sb && cc is Behaviour cb) cb.enabled = sb.enabled;
                copy.m_Components.Add(cc);
                if (cc is Transform t) copy.m_Transform = t;
                map[c] = cc;
            }
            foreach (var child in m_Transform.m_Children)
            {
                var cg = child.gameObject.CloneHierarchy(map);
                cg.m_Transform.m_Parent = copy.m_Transform;
                copy.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return copy;
        }
    }
}
