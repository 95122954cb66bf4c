/*
 * Stores a named, colored tag group as a ScriptableObject asset. GetTags returns the public tags
 * list itself, so adding to or clearing the result changes the group.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenlanix.Tags {
    [System.Serializable]
    [CreateAssetMenu(fileName = "TagGroup-", menuName = "Zenlanix/Tags/TagGroup")]
    public class TagGroup : ScriptableObject {
        [SerializeField, TextArea] private string tagGroupName;
        public string libraryKey;
        public Color tagGroupColor;

        public void SetGroupName(string name) {
            tagGroupName = name;
        }

        public string GetName() {
            return tagGroupName;
        }

        public List<Tag> GetTags() {
            return tags;
        }

        public List<Tag> tags = new List<Tag>();
    }

}
