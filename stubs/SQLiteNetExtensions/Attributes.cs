// Stand-in for the relationship attributes of SQLiteNetExtensions (not served by NuGet), written from
// the models of 004 and 005: OneToMany, ManyToOne, ForeignKey, TextBlob and the cascade options.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Which operations follow a relationship down to the related objects.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>
    /// A relationship property is not a column of its own, so it derives from sqlite-net's Ignore.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>
    /// A collection of children whose ForeignKey points at the owner's type.
    /// </summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// A single related object, found through the owner's ForeignKey to the property's type.
    /// </summary>
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// The object is kept as JSON text in the named string property of the same class.
    /// </summary>
    public class TextBlobAttribute : RelationshipAttribute
    {
        public string TextProperty { get; private set; }

        public TextBlobAttribute(string textProperty)
        {
            TextProperty = textProperty;
        }
    }

    /// <summary>
    /// Marks the column that holds the primary key of an object of ForeignType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public Type ForeignType { get; private set; }

        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }
    }
}
