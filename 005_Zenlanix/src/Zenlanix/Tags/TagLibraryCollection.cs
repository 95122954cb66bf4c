using System;
using System.Collections.Generic;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Tags
{
    /// <summary>
    /// <para>Stores a list of <see cref="TagLibrary"/>s in a <see cref="Dictionary{TKey, TValue}"/>.</para>
    /// <para>Scriptable object that stores a collection of tag libraries. Will populate
    /// the library into a Dictionary when it's a scriptable object.</para>
    /// <para>Used to serialize tag libraries to the <see cref="TagManager"/> as a <see cref="Dictionary{TKey, TValue}"/> (somewhere).</para>
    /// </summary>
    [CreateAssetMenu(fileName = "TagLibraryCollection-", menuName = "Zenlanix/Tags/TagLibraryCollection")]
    public class TagLibraryCollection : ScriptableObject
    {
        [SerializeField]
        private List<TagLibrary> tagLibraries;
        private Dictionary<Guid, TagLibrary> tagLibraryDictionary = new Dictionary<Guid, TagLibrary>();

        /// <summary>
        /// <para>Returns a <see cref="List{TagLibrary}"/> of the <see cref="TagLibrary"/>s in this collection.</para>
        /// </summary>
        public List<TagLibrary> GetTagLibraries()
        {
            return tagLibraries;
        }

        /// <summary>
        /// <para>Returns a <see cref="TagLibrary"/> given a <see langword="string"/> key.</para>
        /// </summary>
        public TagLibrary GetTagLibrary(string key)
        {
            // A key that fails to parse becomes Guid.Empty and is still looked up.
            Guid.TryParse(key, out Guid guidKey);
            tagLibraryDictionary.TryGetValue(guidKey, out TagLibrary library);
            return library;
        }

        /// <summary>
        /// Removes a library
        /// </summary>
        /// <param name="tagLibrary"></param>
        public void RemoveLibrary(TagLibrary tagLibrary)
        {
            tagLibraries.Remove(tagLibrary);
        }

        /// <summary>
        /// <para>Initializes all the tag libraries in the tagLibraries <see cref="List{TagLibrary}"/></para>
        /// </summary>
        public void Initialize()
        {
            tagLibraryDictionary.Clear();
            for (int i = 0; i < tagLibraries.Count; i++)
            {
                tagLibraries[i].Initialize();
                // Add throws on a repeated Guid, so every library needs its own key.
                tagLibraryDictionary.Add(tagLibraries[i].GetGuidKey(), tagLibraries[i]);
            }
        }
    }
}
