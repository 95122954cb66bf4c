// The reflection helpers of the [Q] binder (the members marked [Q], and the generic element finder it closes over a member's runtime type).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UIElements;

namespace QuickEye.UIToolkit
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The fields and properties of the type and its base types that carry [Q], whatever their
        /// access.
        /// </summary>
        public static IEnumerable<(MemberInfo memberInfo, QAttribute qAttribute)> GetQAttributeMembers(this Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var current = type; current != null && current != typeof(object); current = current.BaseType)
            {
                var members = current.GetFields(flags).Cast<MemberInfo>().Concat(current.GetProperties(flags));
                foreach (var member in members)
                {
                    var qAttribute = member.GetCustomAttribute<QAttribute>();
                    if (qAttribute != null)
                    {
                        yield return (member, qAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// UnityEngine.UIElements.UQueryExtensions.Q&lt;T&gt;(VisualElement, string name, string className),
        /// still open in T.
        /// </summary>
        public static readonly MethodInfo FindVisualElementOfType = typeof(UnityEngine.UIElements.UQueryExtensions)
            .GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Single(method => method.Name == nameof(UnityEngine.UIElements.UQueryExtensions.Q)
                              && method.IsGenericMethodDefinition
                              && method.GetParameters().Select(parameter => parameter.ParameterType)
                                  .SequenceEqual(new[] { typeof(VisualElement), typeof(string), typeof(string) }));
    }
}
