/*
 * Fills an object's fields and properties with UI Toolkit elements found under a root element, one
 * lookup per member that carries a QAttribute. AssignQueryResults takes each member and attribute
 * pair from GetQAttributeMembers and picks a setter by member kind. It then queries by the
 * member's type when the attribute has neither a name nor classes, and by name and classes
 * otherwise. The bool-returning Q overload wraps a typed query so a lookup can sit inside a
 * condition.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UIElements;

namespace QuickEye.UIToolkit
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class QAttribute : Attribute
    {
        public string Name { get; set; }

        public string[] Classes { get; set; }

        public QAttribute()
        {
        }

        /// <summary>
        /// With no classes passed, params gives an empty array rather than null, so
        /// AssignQueryResults takes the name-and-class query even when the name is empty.
        /// </summary>
        public QAttribute(string name, params string[] classes)
        {
            Name = name;
            Classes = classes;
        }
    }

    public static class UQueryExtensions
    {
        public static void AssignQueryResults(this VisualElement root, object target)
        {
            foreach (var (memberInfo, qAttribute) in target.GetType().GetQAttributeMembers())
            {
                Type fieldType;
                Action<object, object> setFieldValue;
                switch (memberInfo)
                {
                    case FieldInfo field:
                        fieldType = field.FieldType;
                        setFieldValue = field.SetValue;
                        break;
                    case PropertyInfo property:
                        fieldType = property.PropertyType;
                        setFieldValue = property.SetValue;
                        break;
                    // Members that are neither fields nor properties get no lookup and are left
                    // untouched.
                    default:
                        continue;
                }

                // The lookup is by type only when Name is null or empty and Classes is null, which
                // is the case for the parameterless attribute.
                var element = string.IsNullOrEmpty(qAttribute.Name) && qAttribute.Classes == null
                    ? root.Q(fieldType)
                    : root.Q(qAttribute.Name, qAttribute.Classes);

                // The result is assigned as is, so a lookup that finds nothing leaves the member
                // set to null.
                setFieldValue(target, element);
            }
        }

        /// <summary>
        /// The member's runtime type closes the generic FindVisualElementOfType method, which is
        /// invoked statically with the root and two null arguments; the result is cast with as, so
        /// anything that is not a VisualElement becomes null.
        /// </summary>
        private static VisualElement Q(this VisualElement e, Type type)
        {
            return ReflectionExtensions.FindVisualElementOfType
                .MakeGenericMethod(type)
                .Invoke(null, new object[] {e, null, null}) as VisualElement;
        }

        /// <summary>
        /// Returns true only when a matching element was found, and always writes the out
        /// parameter, null on a miss.
        /// </summary>
        public static bool Q<T>(this VisualElement ve, out T element, string name, string className = null)
            where T : VisualElement
        {
            element = ve.Q<T>(name, className);
            return element != null;
        }
    }
}
