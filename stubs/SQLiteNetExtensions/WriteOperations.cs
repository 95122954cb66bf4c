// Stand-in for SQLiteNetExtensions (not served by NuGet): the writes and recursive deletes that
// 004's async layer calls, keeping ForeignKey columns in step with the relationship properties and
// TextBlob properties in their JSON columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace SQLiteNetExtensions.Extensions
{
    public static class ChildWriteExtensions
    {
        /// <summary>
        /// Updates the row and, for children already stored, their foreign keys. Not recursive.
        /// </summary>
        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            TakeManyToOneKeys(element);
            Relations.WriteBlobs(element);
            conn.Update(element);

            var pk = Relations.PrimaryKey(conn.GetMapping(element.GetType()), element);
            // Only OneToMany children get their keys written here, so OneToOne and ManyToMany
            // relationships are left as they are, unlike SQLiteNetExtensions, which also updates
            // their foreign keys and intermediate-table rows.
            foreach (var rel in Relations.Of(element.GetType()).Where(r => r.Kind == RelationKind.OneToMany))
            {
                foreach (var child in Children(element, rel))
                {
                    Link(conn, element, pk, rel, child, true);
                }
            }
        }

        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            Write(conn, element, false, recursive, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        /// <summary>
        /// Replaces the stored row with the same key. An object whose auto-increment key is still
        /// unset has no row yet and is inserted with a new key.
        /// </summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            Write(conn, element, true, recursive, new HashSet<object>(ReferenceEqualityComparer.Instance));
        }

        public static void InsertAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var element in elements)
            {
                Write(conn, element, false, recursive, done);
            }
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var element in elements)
            {
                Write(conn, element, true, recursive, done);
            }
        }

        /// <summary>
        /// With recursive, the stored children of CascadeDelete relationships go first, and theirs.
        /// </summary>
        public static void Delete(this SQLiteConnection conn, object element, bool recursive)
        {
            if (recursive)
            {
                DeleteChildren(conn, element);
            }
            conn.Delete(element);
        }

        public static void DeleteAll(this SQLiteConnection conn, IEnumerable objects, bool recursive = false)
        {
            foreach (var element in objects.Cast<object>().ToList())
            {
                conn.Delete(element, recursive);
            }
        }

        /// <summary>
        /// Deletes rows by key only; nothing cascades.
        /// </summary>
        public static void DeleteAllIds<T>(this SQLiteConnection conn, IEnumerable<object> primaryKeyValues)
        {
            var keys = primaryKeyValues.ToArray();
            if (keys.Length == 0)
            {
                return;
            }
            var map = conn.GetMapping(typeof(T));
            var marks = string.Join(",", keys.Select(k => "?"));
            conn.Execute($"DELETE FROM \"{map.TableName}\" WHERE \"{map.PK.Name}\" IN ({marks})", keys);
        }

        static void Write(SQLiteConnection conn, object element, bool replace, bool recursive, HashSet<object> done)
        {
            if (element == null || !done.Add(element))
            {
                return;
            }
            var type = element.GetType();
            var map = conn.GetMapping(type);

            foreach (var rel in Relations.Of(type).Where(r => r.Kind == RelationKind.ManyToOne))
            {
                var related = rel.Property.GetValue(element);
                if (related != null && recursive && rel.Inserts)
                {
                    Write(conn, related, replace, recursive, done);
                }
            }
            TakeManyToOneKeys(element);
            Relations.WriteBlobs(element);

            var isNew = map.PK != null && map.PK.IsAutoInc && Relations.IsUnset(map.PK.GetValue(element));
            if (replace && !isNew)
            {
                conn.InsertOrReplace(element);
            }
            else
            {
                conn.Insert(element);
            }

            var pk = Relations.PrimaryKey(map, element);
            foreach (var rel in Relations.Of(type).Where(r => r.Kind == RelationKind.OneToMany))
            {
                foreach (var child in Children(element, rel))
                {
                    if (recursive && rel.Inserts)
                    {
                        Link(conn, element, pk, rel, child, false);
                        Write(conn, child, replace, recursive, done);
                    }
                    else
                    {
                        Link(conn, element, pk, rel, child, true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a ManyToOne's foreign key from the related object, where one is set.
        /// </summary>
        static void TakeManyToOneKeys(object element)
        {
            foreach (var rel in Relations.Of(element.GetType()).Where(r => r.Kind == RelationKind.ManyToOne))
            {
                var related = rel.Property.GetValue(element);
                if (related == null)
                {
                    continue;
                }
                var relatedKey = related.GetType().GetProperties()
                    .FirstOrDefault(p => Attribute.IsDefined(p, typeof(PrimaryKeyAttribute), true))?.GetValue(related);
                if (!Relations.IsUnset(relatedKey))
                {
                    Relations.SetKey(rel.ForeignKey, element, relatedKey);
                }
            }
        }

        static IEnumerable<object> Children(object element, Relation rel)
        {
            var children = rel.Property.GetValue(element) as IEnumerable;
            return children == null ? Enumerable.Empty<object>() : children.Cast<object>().Where(c => c != null).ToList();
        }

        /// <summary>
        /// Points the child at its owner; with store, writes the key column of a child already stored.
        /// </summary>
        static void Link(SQLiteConnection conn, object owner, object ownerKey, Relation rel, object child, bool store)
        {
            Relations.SetKey(rel.ForeignKey, child, ownerKey);
            rel.Inverse?.SetValue(child, owner);
            if (!store)
            {
                return;
            }
            var childMap = conn.GetMapping(child.GetType());
            var childKey = Relations.PrimaryKey(childMap, child);
            var column = Relations.Column(childMap, rel.ForeignKey);
            if (column != null && !Relations.IsUnset(childKey))
            {
                conn.Execute($"UPDATE \"{childMap.TableName}\" SET \"{column}\" = ? WHERE \"{childMap.PK.Name}\" = ?", ownerKey, childKey);
            }
        }

        static void DeleteChildren(SQLiteConnection conn, object element)
        {
            var pk = Relations.PrimaryKey(conn.GetMapping(element.GetType()), element);
            // Only OneToMany children cascade in this stub; the library also deletes CascadeDelete
            // children of OneToOne and ManyToMany relationships.
            foreach (var rel in Relations.Of(element.GetType()).Where(r => r.Kind == RelationKind.OneToMany && r.Deletes))
            {
                var childMap = conn.GetMapping(rel.OtherType);
                var column = Relations.Column(childMap, rel.ForeignKey);
                if (column == null || pk == null)
                {
                    continue;
                }
                var rows = conn.Query(childMap, $"SELECT * FROM \"{childMap.TableName}\" WHERE \"{column}\" = ?", pk);
                foreach (var row in rows)
                {
                    conn.Delete(row, true);
                }
            }
        }
    }
}
