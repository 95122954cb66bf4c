using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using FSX_Library;
using UnityEngine;

namespace Zenlanix.Tags
{
    /// <summary>
    /// A collection of tag groups that can be saved and loaded via serialization
    /// Really, it's just a list of TagGroup objects.
    /// </summary>
    [CreateAssetMenu(fileName = "TagLibrary-", menuName = "Zenlanix/Tags/TagLibrary")]
    public class TagLibrary : ScriptableObject, IGuid
    {
        [ReadOnly]
        [SerializeField]
        private string stringKey = string.Empty;

        [SerializeField, TextArea]
        private string tagLibraryName;

        [SerializeField]
        public List<TagGroup> tagGroups;

        /// <summary>
        /// The guid key converted from a string to a <see cref="Guid"/>
        /// </summary>
        private Guid guidKey;

        /// <summary>
        /// The FSXLive account logged in to.
        /// </summary>
        private string FSXLiveUsername;

        private const string PFEGroupName = "PFE";
        private const string BaseGroupName = "General";

        /// <summary>
        /// <para>Should be called when a library is instantiated (outside the Editor and after it has been serialized).</para>
        /// </summary>
        public void Initialize()
        {
            // If the key fails to parse, guidKey becomes Guid.Empty.
            Guid.TryParse(stringKey, out guidKey);
        }

        /// <summary>
        /// Sets the name of this library
        /// </summary>
        /// <param name="name"></param>
        public void SetName(string name)
        {
            tagLibraryName = name;
        }

        /// <summary>
        /// <para>Key for the unique ID of this tag library (different from the name).</para>
        /// </summary>
        public void SetGuidKey(Guid guid)
        {
            stringKey = guid.ToString();
            // Keeps the string and Guid forms of the key in step, unlike SetStringKey, which
            // leaves guidKey until Initialize.
            guidKey = guid;
        }

        /// <summary>
        /// <para> Guid as a string </para>
        /// </summary>
        /// <param name="key"></param>
        public void SetStringKey(string key)
        {
            stringKey = key;
        }

        /// <summary>
        /// <para> Gets the name for this library. </para>
        /// </summary>
        public string GetName()
        {
            return this.tagLibraryName;
        }

        /// <summary>
        /// <para>Returns a <see cref="List{TagGroup}"/> for this library.</para>
        /// </summary>
        public List<TagGroup> GetTagGroups()
        {
            return this.tagGroups;
        }

        public string GetKey()
        {
            return stringKey;
        }

        /// <summary>
        /// <para>Returns this library's <see cref="Guid"/> as a <see cref="string"/>.</para>
        /// <para>NOTE: Careful with naming here, it's a bit confusing.</para>
        /// </summary>
        public string GetStringKey()
        {
            return this.stringKey;
        }

        /// <summary>
        /// <para>Returns this library's <see cref="Guid"/> as a <see cref="Guid"/>.</para>
        /// </summary>
        public Guid GetGuidKey()
        {
            return this.guidKey;
        }

        /// <summary>
        /// Adds a tag group to this library
        /// </summary>
        public void Add(TagGroup tagGroup)
        {
            // Adding a group already in the list does nothing, so each reference is stored at most
            // once.
            if (!this.tagGroups.Contains(tagGroup))
            {
                this.tagGroups.Add(tagGroup);
            }
        }

        public void Remove(TagGroup tagGroup)
        {
            // Matches by name rather than by reference, and only the first group with that name is
            // removed.
            TagGroup group = this.tagGroups.Find(x => x.GetName() == tagGroup.GetName());
            this.tagGroups.Remove(group);
        }

        /// <summary>
        /// Returns the serializable data of the PFE tag group of the current tag library,
        /// creating that group if it does not exist yet.
        /// </summary>
        public SerializableTagGroup GetSFETagGroupData()
        {
            // Works on TagManager.CurrentLibrary rather than this instance.
            TagLibrary library = TagManager.CurrentLibrary;


                TagGroup group;
                // The PFE group is created only when missing, so later calls reuse it and take no
                // new colour.
                if (library.tagGroups.Any(x => x.GetName() == PFEGroupName))
                {
                    group = library.tagGroups.FirstOrDefault(x => x.GetName() == PFEGroupName);
                }
                else
                {
                    //Color rotation is used so take into account the "General" group.
                      Color color = TagGroupColorRotator.Instance.NewTagGroupColor();
                    //The name of the base PFE group.
                    group = TagManager.CreateTagGroup(library.GetStringKey(), color, PFEGroupName);

                }

                return new SerializableTagGroup(group.name, group.libraryKey, group.tagGroupColor);

        }

        /// <summary>
        /// Sets the base group color to red
        /// </summary>
        public void UpdateGeneralGroup()
        {
            // Only the first group named exactly "General" is recoloured.
            TagGroup baseGroup = tagGroups.FirstOrDefault(x => x.GetName() == BaseGroupName);

            if (baseGroup != null && baseGroup.tagGroupColor != Color.red)
            {
                baseGroup.tagGroupColor = Color.red;
            }
        }
    }
}
