// Stand-in for SQLiteNetExtensions (not served by NuGet): how a type's relationship properties
// (OneToMany, ManyToOne, TextBlob) are found and joined to their ForeignKey columns.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    internal enum RelationKind
    {
        OneToMany,
        ManyToOne,
        TextBlob
    }

    internal class Relation
    {
        public RelationKind Kind;
        public PropertyInfo Property;
        public CascadeOperation Cascade;
        /// <summary>Child type (OneToMany) or related type (ManyToOne).</summary>
        public Type OtherType;
        /// <summary>OneToMany: the key on the child; ManyToOne: the key on the owner.</summary>
        public PropertyInfo ForeignKey;
        /// <summary>OneToMany: the child's ManyToOne back to the owner, if it has one.</summary>
        public PropertyInfo Inverse;
        /// <summary>TextBlob: the string property holding the JSON.</summary>
        public PropertyInfo Text;

        public bool Reads => (Cascade & CascadeOperation.CascadeRead) != 0;
        public bool Inserts => (Cascade & CascadeOperation.CascadeInsert) != 0;
        public bool Deletes => (Cascade & CascadeOperation.CascadeDelete) != 0;
    }

    internal static class Relations
    {
        static readonly ConcurrentDictionary<Type, List<Relation>> cache = new ConcurrentDictionary<Type, List<Relation>>();

        public static List<Relation> Of(Type type)
        {
            return cache.GetOrAdd(type, Find);
        }

        static List<Relation> Find(Type type)
        {
            var result = new List<Relation>();
            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var attr = (RelationshipAttribute)Attribute.GetCustomAttribute(prop, typeof(RelationshipAttribute), true);
                if (attr == null)
                {
                    continue;
                }

                var rel = new Relation { Property = prop, Cascade = attr.CascadeOperations };
                if (attr is TextBlobAttribute blob)
                {
                    rel.Kind = RelationKind.TextBlob;
                    rel.Text = type.GetProperty(blob.TextProperty, BindingFlags.Public | BindingFlags.Instance);
                    if (rel.Text == null)
                    {
                        continue;
                    }
                }
                else if (attr is OneToManyAttribute)
                {
                    rel.Kind = RelationKind.OneToMany;
                    rel.OtherType = ElementType(prop.PropertyType);
                    // The first [ForeignKey] property whose type fits is taken here. The key and
                    // inverse names that SQLiteNetExtensions lets the relationship attributes give
                    // are ignored.
                    rel.ForeignKey = ForeignKeyTo(rel.OtherType, type);
                    rel.Inverse = rel.OtherType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .FirstOrDefault(p => Attribute.IsDefined(p, typeof(ManyToOneAttribute), true) && p.PropertyType.IsAssignableFrom(type));
                }
                else
                {
                    // Every other relationship attribute, OneToOne and ManyToMany included, is
                    // read as ManyToOne in this stub. SQLiteNetExtensions handles those two kinds
                    // in their own ways.
                    rel.Kind = RelationKind.ManyToOne;
                    rel.OtherType = prop.PropertyType;
                    rel.ForeignKey = ForeignKeyTo(type, rel.OtherType);
                }

                // A relationship without a key column to join on is left alone.
                if (rel.Kind != RelationKind.TextBlob && rel.ForeignKey == null)
                {
                    continue;
                }
                result.Add(rel);
            }
            return result;
        }

        static PropertyInfo ForeignKeyTo(Type holder, Type target)
        {
            return holder.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p =>
            {
                var fk = (ForeignKeyAttribute)Attribute.GetCustomAttribute(p, typeof(ForeignKeyAttribute), true);
                return fk != null && fk.ForeignType.IsAssignableFrom(target);
            });
        }

        static Type ElementType(Type collectionType)
        {
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }
            var enumerable = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable.GetGenericArguments()[0];
        }

        /// <summary>
        /// Builds a value for a collection property (array, list interface or concrete collection).
        /// </summary>
        public static object MakeCollection(Type collectionType, Type elementType, List<object> items)
        {
            if (collectionType.IsArray)
            {
                var array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var listType = typeof(List<>).MakeGenericType(elementType);
            var list = (IList)Activator.CreateInstance(collectionType.IsInterface || collectionType.IsAssignableFrom(listType) ? listType : collectionType);
            foreach (var item in items)
            {
                list.Add(item);
            }
            return list;
        }

        public static object PrimaryKey(TableMapping map, object element)
        {
            return map.PK?.GetValue(element);
        }

        public static bool IsUnset(object key)
        {
            return key == null || key.Equals(0) || key.Equals(0L) || (key is string s && s.Length == 0);
        }

        public static void SetKey(PropertyInfo property, object target, object key)
        {
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(target, key == null ? null : Convert.ChangeType(key, type));
        }

        public static string Column(TableMapping map, PropertyInfo property)
        {
            return map.FindColumnWithPropertyName(property.Name)?.Name;
        }

        public static void WriteBlobs(object element)
        {
            foreach (var rel in Of(element.GetType()).Where(r => r.Kind == RelationKind.TextBlob))
            {
                var value = rel.Property.GetValue(element);
                rel.Text.SetValue(element, value == null ? null : JsonConvert.SerializeObject(value));
            }
        }

        public static void ReadBlobs(object element)
        {
            foreach (var rel in Of(element.GetType()).Where(r => r.Kind == RelationKind.TextBlob))
            {
                var text = (string)rel.Text.GetValue(element);
                if (text != null)
                {
                    rel.Property.SetValue(element, JsonConvert.DeserializeObject(text, rel.Property.PropertyType));
                }
                else if (!rel.Property.PropertyType.IsValueType || Nullable.GetUnderlyingType(rel.Property.PropertyType) != null)
                {
                    rel.Property.SetValue(element, null);
                }
            }
        }
    }
}
