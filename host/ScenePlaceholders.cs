// Blank scene objects as the engine would load them from a scene that held them with no content: an object the start
// finds by name or path is a blank object of that name at that path; a component it finds on one is there, each of the
// component's serialized references (the app's and the UI's) holding a blank object that carries the reference's type
// (filled the same way in turn; a reference back to a component being filled points at it), a [Serializable] class of
// the app's filled the same way, a blank prefab where it holds one the app copies (BootstrapScene.PrefabReferences), a
// blank asset, an empty event, or nothing where the scene leaves it unset (BootstrapScene.UnsetReferences); each
// serialized array or list is empty, or has a blank element for each index the start reads. A prefab or visual tree the
// app loads by path is a blank one registered there; a UI Toolkit view's document holds a blank element per [Q] member
// and per name its lines look up in one. A serialized string is empty. No texts, colours, art or layouts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class ScenePlaceholders
    {
        /// <summary>Where the blank objects of serialized references are kept (an inactive scene root: they wake with the scene).</summary>
        public static GameObject References;

        // The blank prefabs: the blank objects of their components' references are part of them (copied with them).
        private static readonly HashSet<GameObject> Prefabs = new HashSet<GameObject>();

        /// <summary>The object at path ("a/b/c") under parent, each missing step a blank object of that name.</summary>
        public static GameObject At(GameObject parent, string path)
        {
            var transform = parent.transform;
            foreach (var name in path.Split('/'))
            {
                var child = transform.Find(name);
                transform = child != null ? child : Child(transform, name).transform;
            }
            return transform.gameObject;
        }

        /// <summary>The blank prefab that the app loads from Resources at the path (an asset: its components wake in its copies).</summary>
        public static GameObject Prefab(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            if (prefab != null) return prefab;
            prefab = Asset(System.IO.Path.GetFileName(path));
            Resources.Register(path, prefab);
            return prefab;
        }

        /// <summary>The blank visual tree asset that the app clones from Resources at the path: one top element (the one the lines
        /// take from the copy) holding a blank element per [Q] member of the UI Toolkit component they build on it.</summary>
        public static UnityEngine.UIElements.VisualTreeAsset Tree(string path, Type component)
        {
            var tree = ScriptableObject.CreateInstance<UnityEngine.UIElements.VisualTreeAsset>();
            var top = System.IO.Path.GetFileName(path);
            tree.Elements.Add((typeof(UnityEngine.UIElements.VisualElement), top, null));
            QElements(tree, component, top);
            Resources.Register(path, tree);
            return tree;
        }

        // A blank prefab (the blank objects of its references are made inside it); one a serialized reference holds is not in Resources.
        private static GameObject Asset(string name)
        {
            var prefab = new GameObject(name);
            prefab.MarkAsAsset();
            Prefabs.Add(prefab);
            return prefab;
        }

        /// <summary>The components of the type in the scene (inactive ones too) and in the blank prefabs.</summary>
        public static IEnumerable<Component> Everywhere(Type type) =>
            UnityEngine.Object.FindObjectsOfType(type, true).Cast<Component>().Concat(Prefabs.ToArray().SelectMany(prefab => prefab.GetComponentsInChildren(type, true))).ToList();

        /// <summary>The component of the type on the object, added and filled with blank references if it is not there.</summary>
        public static T Carrying<T>(GameObject gameObject) where T : Component => (T)Carrying(gameObject, typeof(T));

        /// <summary>The same, on an object that a reference of the owner holds: a reference of the component back to the owner's type points at it.</summary>
        public static Component Carrying(GameObject gameObject, Type type, Component owner = null) =>
            Carrying(gameObject, type, owner == null ? new Dictionary<Type, Component>() : new Dictionary<Type, Component> { { owner.GetType(), owner } });

        // filling: the components whose references are being filled, by type (a reference back to one points at it).
        private static Component Carrying(GameObject gameObject, Type type, Dictionary<Type, Component> filling)
        {
            var component = gameObject.GetComponent(type);
            if (component != null) return component;
            if (type.IsAbstract) type = Concrete[type];
            // As in a loaded scene, the references are in place before the component wakes.
            var active = gameObject.activeSelf;
            gameObject.SetActive(false);
            component = gameObject.AddComponent(type);
            // A UI Toolkit view's document holds a blank element for each of its [Q] members: the member's type under its name;
            // its panel settings are a blank asset.
            if (component is Zenlanix.Tools.UI.Base.UITKElementBase)
                Elements(Carrying<UnityEngine.UIElements.UIDocument>(gameObject), type);
            if (filling.TryAdd(type, component))
            {
                Fill(component, filling);
                filling.Remove(type);
            }
            gameObject.SetActive(active);
            return component;
        }

        // The component a scene holds where a reference names an abstract UI type: the UI's text and image.
        private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) },
            { typeof(UnityEngine.UI.Graphic), typeof(UnityEngine.UI.Image) },
            { typeof(UnityEngine.UI.MaskableGraphic), typeof(UnityEngine.UI.Image) },
        };

        /// <summary>The component's serialized array or list with count blank elements: each a blank object (carrying the element's type), or a blank value
        /// (a [Serializable] class of the app's filled as the component's references are).</summary>
        public static void Elements(Component component, string field, int count)
        {
            var info = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var elementType = info.FieldType.IsArray ? info.FieldType.GetElementType() : info.FieldType.GetGenericArguments()[0];
            var elements = Array.CreateInstance(elementType, count);
            for (var i = 0; i < count; i++)
                elements.SetValue(elementType == typeof(GameObject) ? Child(Holder(component), field + i)
                    : typeof(Component).IsAssignableFrom(elementType) ? Carrying(Child(Holder(component), field + i), elementType) : Filled(Activator.CreateInstance(elementType), component), i);
            info.SetValue(component, info.FieldType.IsArray ? elements : Activator.CreateInstance(info.FieldType, elements));
        }

        private static object Filled(object value, Component component)
        {
            Fill(value, component, new Dictionary<Type, Component>());
            return value;
        }

        private static void Elements(UnityEngine.UIElements.UIDocument document, Type view)
        {
            var source = typeof(UnityEngine.UIElements.UIDocument).GetField("sourceAsset", BindingFlags.Instance | BindingFlags.NonPublic);
            var tree = (UnityEngine.UIElements.VisualTreeAsset)source.GetValue(document);
            if (tree == null) source.SetValue(document, tree = ScriptableObject.CreateInstance<UnityEngine.UIElements.VisualTreeAsset>());
            if (document.panelSettings == null) document.panelSettings = ScriptableObject.CreateInstance<UnityEngine.UIElements.PanelSettings>();
            QElements(tree, view, null);
        }

        /// <summary>The [Q] elements of a UI Toolkit component that the view's lines build on its element of the parent's name, held in it.</summary>
        public static void Elements(GameObject view, string parent, Type component) => QElements(Tree(view), component, parent);

        private static void QElements(UnityEngine.UIElements.VisualTreeAsset tree, Type type, string parent)
        {
            foreach (var (member, q) in QuickEye.UIToolkit.ReflectionExtensions.GetQAttributeMembers(type))
                tree.Elements.Add((member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType, q.Name, parent));
        }

        /// <summary>The view's [Q] elements of the names, held in its element of the parent's name (where its lines move them within it).</summary>
        public static void Within(GameObject view, string parent, params string[] names)
        {
            var tree = Tree(view);
            for (var i = 0; i < tree.Elements.Count; i++)
                if (Array.IndexOf(names, tree.Elements[i].Name) >= 0) tree.Elements[i] = (tree.Elements[i].Type, tree.Elements[i].Name, parent);
        }

        /// <summary>A blank element in each of the view's elements of the names (where its lines insert at index 1 and on).</summary>
        public static void Child(GameObject view, params string[] parents)
        {
            foreach (var parent in parents)
                Named(view, parent, (string)null);
        }

        /// <summary>Blank elements of the names in the view's element of the parent's name (where its lines look them up by name in it).</summary>
        public static void Named(GameObject view, string parent, params string[] names)
        {
            foreach (var name in names)
                Tree(view).Elements.Add((typeof(UnityEngine.UIElements.VisualElement), name, parent));
        }

        private static UnityEngine.UIElements.VisualTreeAsset Tree(GameObject view) => (UnityEngine.UIElements.VisualTreeAsset)typeof(UnityEngine.UIElements.UIDocument)
            .GetField("sourceAsset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view.GetComponent<UnityEngine.UIElements.UIDocument>());

        private static void Fill(Component component, Dictionary<Type, Component> filling) => Fill(component, component, filling);

        // The target: the component, or a serializable object of its (which the engine makes for each such field).
        private static void Fill(object target, Component component, Dictionary<Type, Component> filling)
        {
            // A reference to a component type on the same object points at it (a transform is another object's).
            var holder = Holder(component);
            // The app's components and the UI's (uGUI's, such as a toggle's graphic).
            for (var type = target.GetType(); type.Assembly == typeof(FSXPro.FSXProInitializer).Assembly || type.Namespace == "UnityEngine.UI"; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(target);
                    var serialized = field.IsPublic && !field.IsNotSerialized || field.IsDefined(typeof(SerializeField));
                    if (!serialized || (value is UnityEngine.Object o ? o != null : value != null) || Array.IndexOf(BootstrapScene.UnsetReferences, (type, field.Name)) >= 0)
                        continue;
                    var fieldType = field.FieldType;
                    var prefab = Array.IndexOf(BootstrapScene.PrefabReferences, (type, field.Name)) >= 0;
                    if (EmptyList(fieldType) is IList empty)
                        field.SetValue(target, empty);
                    else if (fieldType == typeof(GameObject))
                        field.SetValue(target, prefab ? Asset(field.Name) : Child(holder, field.Name));
                    else if (typeof(Component).IsAssignableFrom(fieldType) && !typeof(Transform).IsAssignableFrom(fieldType) && component.gameObject.GetComponent(fieldType) is Component own && own != null)
                        field.SetValue(target, own);
                    else if (filling.TryGetValue(fieldType, out var filled))
                        field.SetValue(target, filled);
                    else if (typeof(Component).IsAssignableFrom(fieldType) && (!fieldType.IsAbstract || Concrete.TryGetValue(fieldType, out fieldType)))
                        field.SetValue(target, Carrying(prefab ? Asset(field.Name) : Child(holder, field.Name), fieldType, filling));
                    else if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                        field.SetValue(target, BootstrapScene.Blank(fieldType));
                    else if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    else if (fieldType == typeof(string))
                        field.SetValue(target, "");
                    else if (fieldType.IsClass && fieldType.IsSerializable && fieldType.Assembly == typeof(FSXPro.FSXProInitializer).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType)
                             && fieldType.GetConstructor(Type.EmptyTypes) != null && filling.TryAdd(fieldType, null))
                    {
                        var plain = Activator.CreateInstance(fieldType);
                        Fill(plain, component, filling);
                        filling.Remove(fieldType);
                        field.SetValue(target, plain);
                    }
                }
        }

        // Where a component's blank references are made: inside its object in a prefab (so a part that the prefab copies holds
        // its own), or in the scene's references.
        private static Transform Holder(Component component) =>
            Prefabs.Contains(component.transform.root.gameObject) ? component.transform : References.transform;

        /// <summary>A serialized array or list as the engine loads one the data leaves null: empty (null for any other type).</summary>
        public static IList EmptyList(Type type) =>
            type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? (IList)Activator.CreateInstance(type) : null;

        private static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }
    }
}
