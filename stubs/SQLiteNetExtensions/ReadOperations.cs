// Stand-in for SQLiteNetExtensions (not served by NuGet): the reads that 004's async layer calls,
// loading relationships from the SQLite tables and TextBlob properties from their JSON columns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    public static class ChildReadExtensions
    {
        /// <summary>
        /// Reads the rows that match filter (all rows when null), each with its children.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var query = conn.Table<T>();
            var rows = (filter == null ? query : query.Where(filter)).ToList();
            foreach (var row in rows)
            {
                conn.GetChildren(row, recursive);
            }
            return rows;
        }

        /// <summary>
        /// Throws when no row has this key.
        /// </summary>
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var element = conn.Get<T>(pk);
            conn.GetChildren(element, recursive);
            return element;
        }

        /// <summary>
        /// Returns default(T) when no row has this key.
        /// </summary>
        public static T FindWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            var element = conn.Find<T>(pk);
            if (element != null)
            {
                conn.GetChildren(element, recursive);
            }
            return element;
        }

        /// <summary>
        /// Fills every relationship of element. With recursive, the loaded objects get theirs too,
        /// following only relationships marked CascadeRead; an object met twice is the same instance.
        /// </summary>
        public static void GetChildren<T>(this SQLiteConnection conn, T element, bool recursive = false)
        {
            var loaded = new Dictionary<string, object>();
            Remember(conn, loaded, element);
            Load(conn, element, recursive, false, loaded);
        }

        public static void GetChild<T>(this SQLiteConnection conn, T element, PropertyInfo relationshipProperty, bool recursive = false)
        {
            var rel = Relations.Of(element.GetType()).FirstOrDefault(r => r.Property.Name == relationshipProperty.Name);
            if (rel == null)
            {
                throw new ArgumentException("not a relationship property: " + relationshipProperty.Name);
            }
            var loaded = new Dictionary<string, object>();
            Remember(conn, loaded, element);
            if (rel.Kind == RelationKind.TextBlob)
            {
                Relations.ReadBlobs(element);
            }
            else
            {
                LoadRelation(conn, element, rel, recursive, loaded);
            }
        }

        static string Key(Type type, object pk)
        {
            return type.FullName + "#" + pk;
        }

        static void Remember(SQLiteConnection conn, Dictionary<string, object> loaded, object element)
        {
            var pk = Relations.PrimaryKey(conn.GetMapping(element.GetType()), element);
            if (pk != null)
            {
                loaded[Key(element.GetType(), pk)] = element;
            }
        }

        static void Load(SQLiteConnection conn, object element, bool recursive, bool onlyCascade, Dictionary<string, object> loaded)
        {
            Relations.ReadBlobs(element);
            foreach (var rel in Relations.Of(element.GetType()))
            {
                if (rel.Kind == RelationKind.TextBlob || (onlyCascade && !rel.Reads))
                {
                    continue;
                }
                LoadRelation(conn, element, rel, recursive, loaded);
            }
        }

        static void LoadRelation(SQLiteConnection conn, object element, Relation rel, bool recursive, Dictionary<string, object> loaded)
        {
            var otherMap = conn.GetMapping(rel.OtherType);
            var fresh = new List<object>();

            if (rel.Kind == RelationKind.ManyToOne)
            {
                var fk = rel.ForeignKey.GetValue(element);
                object related = null;
                if (!Relations.IsUnset(fk) && !loaded.TryGetValue(Key(rel.OtherType, fk), out related))
                {
                    related = conn.Find(fk, otherMap);
                    if (related != null)
                    {
                        loaded[Key(rel.OtherType, fk)] = related;
                        fresh.Add(related);
                    }
                }
                rel.Property.SetValue(element, related);
            }
            else
            {
                var column = Relations.Column(otherMap, rel.ForeignKey);
                var pk = Relations.PrimaryKey(conn.GetMapping(element.GetType()), element);
                var children = new List<object>();
                if (column != null && pk != null)
                {
                    var rows = conn.Query(otherMap, $"SELECT * FROM \"{otherMap.TableName}\" WHERE \"{column}\" = ?", pk);
                    foreach (var row in rows)
                    {
                        var key = Key(rel.OtherType, Relations.PrimaryKey(otherMap, row));
                        if (loaded.TryGetValue(key, out var known))
                        {
                            children.Add(known);
                            continue;
                        }
                        loaded[key] = row;
                        fresh.Add(row);
                        children.Add(row);
                    }
                }
                foreach (var child in children)
                {
                    rel.Inverse?.SetValue(child, element);
                }
                rel.Property.SetValue(element, Relations.MakeCollection(rel.Property.PropertyType, rel.OtherType, children));
            }

            // Objects read here for the first time get their blobs, and with recursive their own
            // cascaded relationships.
            foreach (var obj in fresh)
            {
                if (recursive)
                {
                    Load(conn, obj, true, true, loaded);
                }
                else
                {
                    Relations.ReadBlobs(obj);
                }
            }
        }

        /// <summary>
        /// The property named by an expression such as x => x.Shots.
        /// </summary>
        public static PropertyInfo GetProperty<T>(this Expression<Func<T, object>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            var property = (body as MemberExpression)?.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("expression does not name a property", nameof(expression));
            }
            return property;
        }
    }
}
