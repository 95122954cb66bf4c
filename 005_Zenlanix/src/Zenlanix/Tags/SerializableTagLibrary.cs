/*
 * Holds a tag library's name, guid and list of group strings, which starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Zenlanix.Tags
{
    [Serializable]
    public class SerializableTagLibrary
    {
        public String name;
        public String guid;

        public List<String> groups = new List<string>();

        public SerializableTagLibrary(){}
    }
}
