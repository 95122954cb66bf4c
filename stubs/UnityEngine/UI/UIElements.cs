// Stand-in for the Unity engine's UI packages: UI Toolkit visual trees (VisualElement with children, classes,
// names, Q, inline style, callbacks, panels and a plain layout from the inline sizes). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public interface IPanel { }

    /// <summary>A panel: the root of one attached tree, sized to the screen; it knows the focused element.</summary>
    sealed class Panel : IPanel
    {
        internal readonly VisualElement visualTree;
        internal Focusable focusedElement;

        internal Panel()
        {
            visualTree = new VisualElement { name = "rootVisualElement" };
            visualTree.m_IsPanelRoot = true;
            visualTree.SetPanel(this);
        }
    }

    public static class RuntimePanelUtils
    {
        /// <summary>Panels are screen-sized at scale 1, with y running down from the top.</summary>
        public static Vector2 ScreenToPanel(IPanel panel, Vector2 screenPosition) =>
            new Vector2(screenPosition.x, Screen.height - screenPosition.y);
    }

    public interface ITransform
    {
        Vector3 position { get; set; }
        Quaternion rotation { get; set; }
        Vector3 scale { get; set; }
    }

    sealed class ElementTransform : ITransform
    {
        public Vector3 position { get; set; } = Vector3.zero;
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 scale { get; set; } = Vector3.one;
    }

    public abstract class Focusable : CallbackEventHandler
    {
        public virtual bool focusable { get; set; } = true;

        /// <summary>Takes the panel's focus: the previous element gets FocusOut/Blur, this one FocusIn/Focus.</summary>
        public virtual void Focus()
        {
            var panel = (this as VisualElement)?.panel as Panel;
            if (panel == null || !focusable || panel.focusedElement == this) return;
            panel.focusedElement?.Blur();
            panel.focusedElement = this;
            SendEvent(new FocusInEvent());
            SendEvent(new FocusEvent());
        }

        public virtual void Blur()
        {
            var panel = (this as VisualElement)?.panel as Panel;
            if (panel == null || panel.focusedElement != this) return;
            panel.focusedElement = null;
            SendEvent(new FocusOutEvent());
            SendEvent(new BlurEvent());
        }
    }

    public class VisualElement : Focusable
    {
        public enum MeasureMode { Undefined = 0, Exactly = 1, AtMost = 2 }

        public class UxmlTraits : UIElements.UxmlTraits
        {
            readonly UxmlStringAttributeDescription m_Name = new UxmlStringAttributeDescription { name = "name" };
            readonly UxmlStringAttributeDescription m_Class = new UxmlStringAttributeDescription { name = "class" };

            public override void Init(VisualElement ve, IUxmlAttributes bag, CreationContext cc)
            {
                base.Init(ve, bag, cc);
                ve.name = m_Name.GetValueFromBag(bag, cc);
                var classes = m_Class.GetValueFromBag(bag, cc);
                if (!string.IsNullOrEmpty(classes))
                    foreach (var c in classes.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ve.AddToClassList(c);
            }
        }

        readonly List<VisualElement> m_Children = new List<VisualElement>();
        readonly List<string> m_Classes = new List<string>();
        readonly InlineStyle m_Style = new InlineStyle();
        internal List<StyleSheet> m_StyleSheets;
        internal bool m_IsPanelRoot;
        IResolvedStyle m_Resolved;
        IPanel m_Panel;
        bool m_EnabledSelf = true;
        Rect m_LastLayout = new Rect(float.NaN, float.NaN, float.NaN, float.NaN);

        public VisualElement()
        {
            m_Resolved = new ResolvedStyle(this);
            transform = new ElementTransform();
        }

        public string name { get; set; }
        public PickingMode pickingMode { get; set; }
        public VisualElement parent { get; private set; }
        public IPanel panel => m_Panel;
        public ITransform transform { get; }
        public IStyle style => m_Style;
        public IResolvedStyle resolvedStyle => m_Resolved;
        public ICustomStyle customStyle { get; } = new EmptyCustomStyle();
        public VisualElementStyleSheetSet styleSheets => new VisualElementStyleSheetSet(this);
        public virtual VisualElement contentContainer => this;
        public int childCount => contentContainer == this ? m_Children.Count : contentContainer.childCount;
        public VisualElement this[int index] => contentContainer == this ? m_Children[index] : contentContainer[index];

        public bool visible
        {
            get => m_Style.visibility.keyword != StyleKeyword.Undefined || m_Style.visibility.value == Visibility.Visible;
            set => m_Style.visibility = value ? Visibility.Visible : Visibility.Hidden;
        }

        internal bool enabledInHierarchy => m_EnabledSelf && (parent == null || parent.enabledInHierarchy);
        public void SetEnabled(bool value) => m_EnabledSelf = value;

        // ---- classes ----
        public void AddToClassList(string className)
        {
            if (!string.IsNullOrEmpty(className) && !m_Classes.Contains(className)) m_Classes.Add(className);
        }

        public void RemoveFromClassList(string className) => m_Classes.Remove(className);
        public bool ClassListContains(string cls) => m_Classes.Contains(cls);

        public void EnableInClassList(string className, bool enable)
        {
            if (enable) AddToClassList(className);
            else RemoveFromClassList(className);
        }

        // ---- children ----
        public void Add(VisualElement child) => Insert(childCount, child);

        public void Insert(int index, VisualElement element)
        {
            if (element == null) throw new ArgumentException("Cannot insert null element");
            var container = contentContainer;
            if (container != this) { container.Insert(index, element); return; }
            HierarchyInsert(index, element);
        }

        /// <summary>Inserts into this element's own children, whatever its content container is.</summary>
        internal void HierarchyInsert(int index, VisualElement element)
        {
            if (element == this) throw new ArgumentException("Cannot insert element as its own child");
            if (element.parent == this)
            {
                var old = m_Children.IndexOf(element);
                m_Children.RemoveAt(old);
                if (old < index) index--;
                m_Children.Insert(Math.Min(index, m_Children.Count), element);
                return;
            }
            element.RemoveFromHierarchy();
            m_Children.Insert(index, element);
            element.parent = this;
            if (m_Panel != null) element.SetPanel(m_Panel);
        }

        public void Remove(VisualElement element)
        {
            var container = contentContainer;
            if (container != this) { container.Remove(element); return; }
            if (element == null || element.parent != this) throw new ArgumentException("This VisualElement is not my child");
            RemoveChild(element);
        }

        public void RemoveAt(int index)
        {
            var container = contentContainer;
            if (container != this) { container.RemoveAt(index); return; }
            RemoveChild(m_Children[index]);
        }

        public void Clear()
        {
            var container = contentContainer;
            if (container != this) { container.Clear(); return; }
            foreach (var c in m_Children.ToArray()) RemoveChild(c);
        }

        void RemoveChild(VisualElement element)
        {
            m_Children.Remove(element);
            element.parent = null;
            if (element.m_Panel != null) element.SetPanel(null);
        }

        public void RemoveFromHierarchy() => parent?.RemoveChild(this);

        public bool Contains(VisualElement child)
        {
            for (var e = child; e != null; e = e.parent)
                if (e.parent == this) return true;
            return false;
        }

        public int IndexOf(VisualElement element) => contentContainer == this ? m_Children.IndexOf(element) : contentContainer.IndexOf(element);
        public IEnumerable<VisualElement> Children() => contentContainer == this ? m_Children.ToArray() : contentContainer.Children();

        internal IEnumerable<VisualElement> HierarchyChildren => m_Children;

        internal void SetPanel(IPanel panel)
        {
            if (m_Panel == panel) return;
            var old = m_Panel;
            if (old != null)
            {
                if (old is Panel p && p.focusedElement == this) p.focusedElement = null;
                SendEvent(new DetachFromPanelEvent());
            }
            m_Panel = panel;
            m_LastLayout = new Rect(float.NaN, float.NaN, float.NaN, float.NaN);
            if (panel != null) SendEvent(new AttachToPanelEvent());
            foreach (var child in m_Children.ToArray()) child.SetPanel(panel);
        }

        // ---- layout (plain: inline sizes in pixels or percent of the parent, else the parent's size) ----
        static float Resolve(StyleLength l, float parentSize, float fallback)
        {
            if (l.keyword != StyleKeyword.Undefined) return fallback;
            return l.value.unit == LengthUnit.Percent ? parentSize * l.value.value / 100f : l.value.value;
        }

        internal virtual float DefaultHeight(float parentHeight) =>
            parent is ScrollView.ContentContainer ? 0f : parentHeight;

        // The inline height when it is set in pixels and shown, else 0 (no layout is asked for).
        internal float PixelHeight =>
            (m_Style.display.keyword == StyleKeyword.Undefined && m_Style.display.value == DisplayStyle.None)
            || m_Style.height.keyword != StyleKeyword.Undefined || m_Style.height.value.unit != LengthUnit.Pixel
                ? 0f
                : m_Style.height.value.value;

        // As in the engine, an element is laid out by the layout pass after it joins a panel: until then its layout is NaN.
        public Rect layout => m_IsPanelRoot || !float.IsNaN(m_LastLayout.width) ? Computed : m_LastLayout;

        /// <summary>
        /// Unlike the engine's flex layout, siblings are never stacked in a column. Each child is
        /// placed at its own inline left and top inside the parent, so children with no offsets
        /// overlap at the parent's origin.
        /// </summary>
        Rect Computed
        {
            get
            {
                if (m_Panel == null) return new Rect(float.NaN, float.NaN, float.NaN, float.NaN);
                if (m_IsPanelRoot) return new Rect(0f, 0f, Screen.width, Screen.height);
                if (m_Style.display.keyword == StyleKeyword.Undefined && m_Style.display.value == DisplayStyle.None)
                    return new Rect(0f, 0f, 0f, 0f);
                var p = parent.layout;
                var x = Resolve(m_Style.left, p.width, 0f);
                var y = Resolve(m_Style.top, p.height, 0f);
                var w = Resolve(m_Style.width, p.width, float.NaN);
                if (float.IsNaN(w))
                {
                    var right = Resolve(m_Style.right, p.width, 0f);
                    w = Mathf.Max(0f, p.width - x - right);
                }
                var h = Resolve(m_Style.height, p.height, float.NaN);
                if (float.IsNaN(h))
                {
                    var bottom = Resolve(m_Style.bottom, p.height, 0f);
                    h = Mathf.Max(0f, DefaultHeight(p.height) - y - bottom);
                }
                w = Mathf.Max(w, Resolve(m_Style.minWidth, p.width, w));
                h = Mathf.Max(h, Resolve(m_Style.minHeight, p.height, h));
                w = Mathf.Min(w, Resolve(m_Style.maxWidth, p.width, w));
                h = Mathf.Min(h, Resolve(m_Style.maxHeight, p.height, h));
                return new Rect(x, y, w, h);
            }
        }

        public Rect localBound => layout;

        public Rect worldBound
        {
            get
            {
                var l = layout;
                var origin = LocalToWorld(Vector2.zero);
                return new Rect(origin.x, origin.y, l.width, l.height);
            }
        }

        Vector2 WorldOffset()
        {
            var offset = Vector2.zero;
            for (var e = this; e != null; e = e.parent)
            {
                var l = e.layout;
                if (float.IsNaN(l.x)) return new Vector2(float.NaN, float.NaN);
                offset += new Vector2(l.x + e.transform.position.x, l.y + e.transform.position.y);
            }
            return offset;
        }

        public Vector2 WorldToLocal(Vector2 p) => p - WorldOffset();
        public Vector2 LocalToWorld(Vector2 p) => p + WorldOffset();

        /// <summary>Sends GeometryChangedEvent to each element of the tree whose layout changed since the last pass.</summary>
        internal void UpdateLayout()
        {
            var now = Computed;
            if (!SameRect(now, m_LastLayout))
            {
                m_LastLayout = now;
                SendEvent(new GeometryChangedEvent());
            }
            foreach (var child in m_Children.ToArray()) child.UpdateLayout();
        }

        static bool SameRect(Rect a, Rect b) =>
            Same(a.x, b.x) && Same(a.y, b.y) && Same(a.width, b.width) && Same(a.height, b.height);

        static bool Same(float a, float b) => a.Equals(b);

        /// <summary>
        /// Empty in this stub, since nothing is drawn. In the engine, this call schedules a repaint
        /// of the element.
        /// </summary>
        public void MarkDirtyRepaint() { }

        // ---- events ----
        public override void SendEvent(EventBase e)
        {
            if (e == null) return;
            e.target ??= this;
            var target = this;
            var path = new List<VisualElement>();
            for (var p = target.parent; p != null; p = p.parent) path.Add(p);

            if (e.tricklesDown)
                for (var i = path.Count - 1; i >= 0 && !e.isPropagationStopped; i--)
                    path[i].InvokeCallbacks(e, PropagationPhase.TrickleDown);
            if (!e.isPropagationStopped) target.InvokeCallbacks(e, PropagationPhase.AtTarget);
            if (e.bubbles)
                for (var i = 0; i < path.Count && !e.isPropagationStopped; i++)
                    path[i].InvokeCallbacks(e, PropagationPhase.BubbleUp);
            if (target.enabledInHierarchy) target.RunDefaultAction(e);
        }
    }

    public class TemplateContainer : VisualElement
    {
        public TemplateContainer() { }
        public TemplateContainer(string templateId) { name = templateId; }
    }

    /// <summary>A UXML asset. No UXML is parsed here: a clone holds a blank element for each (type, name, parent's name) a host gives the asset.</summary>
    public class VisualTreeAsset : ScriptableObject
    {
        [NonSerialized] public readonly List<(Type Type, string Name, string Parent)> Elements = new List<(Type Type, string Name, string Parent)>();

        public TemplateContainer CloneTree()
        {
            var root = new TemplateContainer(name);
            var made = Elements.Select(e => { var element = (VisualElement)Activator.CreateInstance(e.Type); element.name = e.Name; return element; }).ToList();
            for (var i = 0; i < made.Count; i++)
                (made.FirstOrDefault(e => Elements[i].Parent != null && e.name == Elements[i].Parent) ?? root).Add(made[i]);
            return root;
        }
    }

    public class PanelSettings : ScriptableObject
    {
        public int targetDisplay { get; set; }
        public float sortingOrder { get; set; }

        [NonSerialized] internal readonly Panel m_Panel = new Panel();
    }

    /// <summary>Holds a panel's root element; its content comes from the visual tree asset (empty here).</summary>
    public class UIDocument : MonoBehaviour
    {
        PanelSettings m_PanelSettings;
        VisualTreeAsset sourceAsset;

        // runtime state: a copy builds its own tree
        [NonSerialized] VisualElement m_Root;
        [NonSerialized] Panel m_OwnPanel;

        public PanelSettings panelSettings { get => m_PanelSettings; set => m_PanelSettings = value; }

        public VisualElement rootVisualElement
        {
            get
            {
                if (m_Root == null)
                {
                    m_Root = sourceAsset != null ? sourceAsset.CloneTree() : new TemplateContainer(gameObject.name + "-container");
                    var panel = m_PanelSettings != null ? m_PanelSettings.m_Panel : (m_OwnPanel ??= new Panel());
                    panel.visualTree.Add(m_Root);
                }
                return m_Root;
            }
        }

        void OnEnable()
        {
            if (m_Root != null) m_Root.style.display = DisplayStyle.Flex;
        }

        void OnDisable()
        {
            // This stub only hides the tree and keeps its elements, callbacks and state for the
            // next enable. In Unity, disabling a UIDocument takes its tree off the panel, and
            // enabling it again clones the source asset anew.
            if (m_Root != null) m_Root.style.display = DisplayStyle.None;
        }

        // the layout pass: geometry events for what changed this frame
        void LateUpdate() => m_Root?.UpdateLayout();
    }

    public static class UQueryExtensions
    {
        public static VisualElement Q(this VisualElement e, string name = null, params string[] classes) => Find<VisualElement>(e, name, classes);
        public static VisualElement Q(this VisualElement e, string name = null, string className = null) => Find<VisualElement>(e, name, className == null ? null : new[] { className });
        public static T Q<T>(this VisualElement e, string name = null, params string[] classes) where T : VisualElement => Find<T>(e, name, classes);
        public static T Q<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement => Find<T>(e, name, className == null ? null : new[] { className });

        /// <summary>The first of the root and its descendants (depth first) of type T with the name and all the classes given.</summary>
        static T Find<T>(VisualElement root, string name, string[] classes) where T : VisualElement
        {
            if (root == null) return null;
            if (root is T t && (name == null || root.name == name) && (classes == null || classes.All(root.ClassListContains))) return t;
            foreach (var child in root.HierarchyChildren)
            {
                var found = Find<T>(child, name, classes);
                if (found != null) return found;
            }
            return null;
        }
    }
}
