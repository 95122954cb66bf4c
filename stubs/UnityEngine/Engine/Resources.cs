// Stand-in for the Unity engine: Resources (text assets from a folder on this machine; nothing else exists), TextAsset, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }

    /// <summary>
    /// The build's Resources folder: UNITY_RESOURCES_PATH, else Application.dataPath/Resources.
    /// A file there loads as a TextAsset; objects a host registers load as themselves; anything else loads as null.
    /// </summary>
    public static class Resources
    {
        static string Root => Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") is string s && s.Length > 0 ? s : Path.Combine(Application.dataPath, "Resources");

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            if (dir == null || !Directory.Exists(dir)) return null;
            var stem = Path.GetFileName(full);
            return Directory.EnumerateFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta"));
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.Ordinal);

        /// <summary>For a host or an asset stand-in: makes an object built in code loadable at the path, as an asset in the build's Resources folder would be.</summary>
        public static void Register(string path, Object asset)
        {
            (asset as GameObject)?.MarkAsAsset();
            lock (s_Registered) s_Registered[path] = asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            lock (s_Registered)
                if (s_Registered.TryGetValue(path, out var registered) && registered)
                {
                    if (systemTypeInstance.IsInstanceOfType(registered)) return registered;
                    if (registered is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
                    return null;
                }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            var file = FindFile(path);
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        /// <summary>
        /// Nothing is freed here and the operation is already complete when it is returned; Unity
        /// frees unused assets and completes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    /// <summary>Public and [SerializeField] fields, as the engine's serializer writes them; JSON work is Newtonsoft.Json's.</summary>
    public static class JsonUtility
    {
        /// <summary>The serializer's fields; public for a host that loads the engine's assets from JSON with them.</summary>
        public class FieldsResolver : DefaultContractResolver
        {
            /// <summary>
            /// Fields whose class lacks [Serializable], and dictionary fields, are still written
            /// and read here as Newtonsoft.Json handles them; Unity's serializer skips both.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // base class fields first, each in declaration order
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.Name.Contains("k__BackingField"))
                        .OrderBy(f => f.MetadataToken));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
