using System;

/// <summary>
/// C# Reflection Attribute, that will provide a unique name to any property for (de)serialization usage.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
public class AttributeName : Attribute
{
    public string name;

    /// <summary>
    /// Creates a new instance of this Attribute with a custom name.
    /// </summary>
    /// <param name="name">The Attribute's custom name</param>
    public AttributeName(string name)
    {
        this.name = name;
    }
}
