using UnityEngine;

namespace Zenlanix.Tags
{
    /// <summary>
    /// <para>Controller for <see cref="TagLibraryCollection"/>.</para>
    /// </summary>
    public class TagLibraryCollectionController : MonoBehaviour
    {
        [SerializeField] private TagLibraryCollection tagLibraryCollection;

        private void Awake()
        {
            // Libraries can only be looked up by key after this has run.
            tagLibraryCollection.Initialize();
        }

        /// <summary>
        /// <para>Removes a tag library with a given key.</para>
        /// </summary>
        private void RemoveTagLibrary(string key)
        {
            TagLibrary library = tagLibraryCollection.GetTagLibrary(key);
            tagLibraryCollection.RemoveLibrary(library);
        }

        /// <summary>
        /// <para>Returns the <see cref="TagLibraryCollection"/> for this controller.</para>
        /// </summary>
        public TagLibraryCollection GetTagLibraryCollection()
        {
            return tagLibraryCollection;
        }

        /// <summary>
        /// <para>Gets <see cref="TagLibrary"/> with a given key.</para>
        /// </summary>
        public TagLibrary GetTagLibrary(string key)
        {
            return tagLibraryCollection.GetTagLibrary(key);
        }
    }
}
