/*
 * Carries one tag group's name, the key of the tag library it belongs to and its Color32 display
 * color; the constructor sets all three, and each stays settable afterwards.
 */
using System;
using UnityEngine;

namespace Zenlanix.Tags
{
    [Serializable]
    public class SerializableTagGroup
    {
        public SerializableTagGroup(string name, string librarykey, Color32 color)
        {
            tagGroupName = name;
            tagLibraryKey = librarykey;
            tagGroupColor = color;
        }

        public String tagGroupName { get; set; }
        public String tagLibraryKey { get; set; }
        public Color32 tagGroupColor { get; set; }
    }
}
