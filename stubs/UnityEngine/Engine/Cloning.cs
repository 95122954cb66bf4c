// Stand-in for the Unity engine: what Instantiate copies, as the engine's serializer would. A copy is built fresh
// (its constructor and field initialisers run), then gets the original's serialized fields: public or
// [SerializeField] fields of scripts, all fields of engine components. References to objects inside the copied
// hierarchy point at their copies; lists, arrays and [Serializable] classes are copied; events, delegates and
// other runtime state are not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloning
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly object Skip = new object();

        public static object NewInstance(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
        }

        static bool IsEngine(Type t) => t.Assembly == s_Engine;

        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    // the engine's own bookkeeping is never copied
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool serialized = IsEngine(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true)));
                        if (serialized) list.Add(f);
                    }
                }
                cached = list.ToArray();
                s_Fields[type] = cached;
                return cached;
            }
        }

        public static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
            }
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in this stub. Unity's serializer, outside
            // [SerializeReference], fills a null field of a [Serializable] class with a new
            // instance, and gives shared references separate copies.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            // shared or cyclic references stay shared in the copy
            if (map.TryGetValue(value, out var done)) return done;
            if (depth > 8 || value is Delegate) return Skip;
            if (type.Namespace == "UnityEngine.Events") return Skip;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                var elementType = type.GetElementType();
                if (elementType.IsValueType || elementType == typeof(string)) return copy;
                map[value] = copy;
                for (int i = 0; i < copy.Length; i++)
                {
                    var e = Copy(array.GetValue(i), map, depth + 1);
                    if (ReferenceEquals(e, Skip)) { map.Remove(value); return Skip; }
                    copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var e in (IList)value)
                {
                    var ce = Copy(e, map, depth + 1);
                    if (ReferenceEquals(ce, Skip)) { map.Remove(value); return Skip; }
                    copy.Add(ce);
                }
                return copy;
            }
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return Skip;
            if (IsEngine(type) || type.IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = NewInstance(type);
                map[value] = copy;
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
