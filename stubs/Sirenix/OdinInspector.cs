// Stand-in for Odin Inspector's attributes and dropdown lists (Sirenix.OdinInspector), written
// from 005_Zenlanix's calls. The attributes only describe how the editor shows a field; no editor
// runs here, so they carry their values and nothing reads them.
using System;
using System.Collections.Generic;

namespace Sirenix.OdinInspector
{
    /// <summary>Shows the field inside a named foldout in the editor.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }
    }

    /// <summary>One entry of a dropdown: the text shown and the value it stands for.</summary>
    public struct ValueDropdownItem<T>
    {
        public ValueDropdownItem(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string Text;
        public T Value;

        public override string ToString() => Text ?? Value?.ToString() ?? "";
    }

    /// <summary>The entries of an editor dropdown, in order.</summary>
    public class ValueDropdownList<T> : List<ValueDropdownItem<T>>
    {
        /// <summary>Adds a value shown under its own text.</summary>
        public void Add(T value)
        {
            Add(new ValueDropdownItem<T>(value?.ToString() ?? "", value));
        }
    }
}
