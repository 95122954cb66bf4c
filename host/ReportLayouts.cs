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

        private sealed class SerializedFields : JsonUtility.FieldsResolver
        {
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
                    foreach (var property in contract.Properties.Where(p => p.ValueProvider.GetValue(target) == null))
                    {
                        var type = property.PropertyType;
                        if (ScenePlaceholders.EmptyList(type) is IList empty) property.ValueProvider.SetValue(target, empty);
                        else if (type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
                            property.ValueProvider.SetValue(target, Activator.CreateInstance(type));
                    }
                });
                return contract;
            }
        }
    }
}
