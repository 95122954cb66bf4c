// The report layouts the app ships as data (005_Zenlanix/Resources/Reports/*.json), loaded as the engine loads a Report
// asset with its module assets: each module object names its class ("$type"), the serialized fields are set from the
// file, and a serialized list or class the file leaves out is empty, not null. The host hands them to the scene's
// ReportController, where the scene would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Host
{
    public static class ReportLayouts
    {
        /// <summary>The session report layout, one for each report type (ReportController indexes its list by ReportType).</summary>
        public static List<Zenlanix.Reports.Report> Load()
        {
            var text = Resources.Load<TextAsset>("Reports/SessionReport").text;
            var settings = new JsonSerializerSettings { ContractResolver = new SerializedFields(), TypeNameHandling = TypeNameHandling.Auto };
            var report = JsonConvert.DeserializeObject<Zenlanix.Reports.Report>(text, settings);
            return Enum.GetValues(typeof(Zenlanix.Reports.Components.ReportType)).Cast<object>().Select(_ => report).ToList();
        }

        private sealed class SerializedFields : DefaultContractResolver
        {
            private static IEnumerable<FieldInfo> Fields(Type type)
            {
                for (var t = type; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                            yield return f;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                // Assets are made as the engine makes them: CreateInstance (Awake runs), or, for a class with no parameterless
                // constructor (Report), without running a constructor.
                if (typeof(ScriptableObject).IsAssignableFrom(objectType))
                    contract.DefaultCreator = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? () => ScriptableObject.CreateInstance(objectType)
                        : () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                contract.OnDeserializedCallbacks.Add((target, _) =>
                {
                    foreach (var f in Fields(target.GetType()).Where(f => f.GetValue(target) == null))
                        if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                        else if (typeof(IList).IsAssignableFrom(f.FieldType) || f.FieldType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)
                                 && f.FieldType != typeof(string) && f.FieldType.GetConstructor(Type.EmptyTypes) != null)
                            f.SetValue(target, Activator.CreateInstance(f.FieldType));
                });
                return contract;
            }
        }
    }
}
