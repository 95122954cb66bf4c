using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Logger = Zenlanix.Tools.Logger;

namespace Zenlanix.Tags
{
    /// <summary>
    /// Holds the single current tag library as static state; Initialize must run before any other
    /// member, since SaveLibrary and group creation dereference CurrentLibrary and the loaded data
    /// model.
    /// </summary>
    public static class TagManager
    {
        private static List<SerializableTagLibrary> _serializedLibraries = new List<SerializableTagLibrary>();
        private static SerializableTagLibrary _serializedLibrary = new SerializableTagLibrary();
        private static string TabName = "Tab";

        private static TagCollectionDataModel _tagCollectionDataModel;

        public static TagLibrary CurrentLibrary = null;
        public static bool AreTagsInitialized = false;
        public static int ColorIndex = 0;
        /// <summary>
        /// Builds a default tab name from the localized "Tab" string, falling back to an empty base
        /// name when no translation is returned, then makes it unique among existing groups.
        /// </summary>
        private static string UniqueDefaultTabName()
        {
            var tabName = LanguageProcessor.GetString(TabName) ?? "";

            tabName = GetUniqueGroupName(tabName);
            return tabName;
        }

        /// <summary>
        /// Picks the saved library whose guid matches currentLibraryGuid; if none matches, an empty
        /// SerializableTagLibrary is used, so the result has no groups.
        /// </summary>
        private static TagLibrary DeserializeTagLibrary(TagCollectionDataModel tagCollectionDataModel)
        {
            SerializableTagLibrary serLibrary = new SerializableTagLibrary();
            for (int i = 0; i < tagCollectionDataModel.Libraries.Count; i++)
            {
                var library = tagCollectionDataModel.Libraries[i];
                if (library.guid == tagCollectionDataModel.currentLibraryGuid)
                {
                    serLibrary = library;
                    break;
                }
            }

            TagLibrary deserializedLibrary = ScriptableObject.CreateInstance<TagLibrary>();
            deserializedLibrary.SetName(serLibrary.name);
            deserializedLibrary.SetStringKey(serLibrary.guid);
            deserializedLibrary.tagGroups = new List<TagGroup>();

            for (int i = 0; i < serLibrary.groups.Count; i++)
            {
                TagGroup tagGroup = ScriptableObject.CreateInstance<TagGroup>();
                // Each group is stored as its own JSON string, so it is overwritten onto a fresh
                // TagGroup instance rather than deserialized as part of the library.
                JsonUtility.FromJsonOverwrite(serLibrary.groups[i], tagGroup);
                deserializedLibrary.tagGroups.Add(tagGroup);
            }

            return deserializedLibrary;
        }

        /// <summary>
        /// Create TagGroup with specified color and group name
        /// </summary>
        /// <param name="libraryKey"></param>
        /// <param name="color"></param>
        /// <param name="groupName"></param>
        private static TagGroup CreateTagGroupNamed(string libraryKey, Color color, string groupName)
        {
            TagGroup tagGroup = ScriptableObject.CreateInstance<TagGroup>();
            tagGroup.tags = new List<Tag>();
            tagGroup.SetGroupName(groupName);
            tagGroup.libraryKey = libraryKey;
            tagGroup.tagGroupColor = color;
            // ColorIndex counts groups created since Initialize, which seeded it with the loaded
            // group count; it is not decremented when a group is removed.
            ColorIndex++;
            // Every creation saves immediately, so one import that adds N new groups writes the
            // save file N times.
            CurrentLibrary.Add(tagGroup);
            SaveLibrary();

            return tagGroup;
        }

        /// <summary>
        /// Initializes Tags from the saved tag collection. If no library has been saved,
        /// no tag groups are created. 
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // Resetting here matters because Initialize can run again; without it the index
                // would keep growing across reloads.
                ColorIndex = 0;
                CurrentLibrary = ScriptableObject.CreateInstance<TagLibrary>();
                _tagCollectionDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.TagCollection) as TagCollectionDataModel;
                TagLibrary temporalLibrary = ScriptableObject.CreateInstance<TagLibrary>();
                // With no saved libraries, CurrentLibrary stays an empty instance with no name or
                // key, and no General group is built.
                if (_tagCollectionDataModel.Libraries.Count > 0)
                {
                    // CopyLibrary shares the groups list rather than cloning it, so the copy and
                    // the deserialized library point at the same groups.
                    TagManager.CurrentLibrary = CopyLibrary(DeserializeTagLibrary(_tagCollectionDataModel));
                    TagManager.ColorIndex += TagManager.CurrentLibrary.GetTagGroups().Count;
                    TagManager.CurrentLibrary.UpdateGeneralGroup();
                }
            }
            catch (Exception e)
            {
                // Any failure, including a null or wrong-typed data model from the cast, is only
                // logged; CurrentLibrary is then left as the empty instance created above.
                Logger.LogError(e);
            }
        }

        /// <summary>
        /// Create color and tag group
        /// </summary>
        /// <returns>The tag group.</returns>
        public static TagGroup CreateTagGroup(string libraryKey, Color color)
        {
            return CreateTagGroupNamed(libraryKey, color, UniqueDefaultTabName());
        }

        /// <summary>
        /// Create color and tag group
        /// </summary>
        /// <returns>The tag group.</returns>
        public static TagGroup CreateTagGroup(string libraryKey, Color color, string name)
        {
            return CreateTagGroupNamed(libraryKey, color, name);
        }

        public static void RemoveTagGroup(TagGroup group)
        {
            CurrentLibrary.Remove(group);
            EventManager.Instance.GetEvent<OnRemoveTagGroupEvent>().InvokeObject(group);
            SaveLibrary();
        }

        /// <summary>
        /// Copies the library.
        /// </summary>
        /// <returns>The library.</returns>
        /// <param name="library">Library.</param>
        public static TagLibrary CopyLibrary(TagLibrary library)
        {
            TagLibrary tagLibrary = ScriptableObject.CreateInstance<TagLibrary>();
            tagLibrary.SetName(library.GetName());
            tagLibrary.SetStringKey(library.GetStringKey());
            // The new library reuses the same list object, so adding or removing groups on either
            // library shows up in both.
            tagLibrary.tagGroups = library.GetTagGroups();
            return tagLibrary;
        }

        /// <summary>
        /// Group names are matched case-insensitively, so "Drive" and "DRIVE" rows land in the same
        /// group; a missing group is created with the next rotating colour.
        /// </summary>
        public static void MergeData(TagImportDataRow[] dataRowArray)
        {
            var tagGroups = CurrentLibrary.GetTagGroups();
            var libraryKey = CurrentLibrary.GetStringKey();
            for (var i = 0; i < dataRowArray.Length; i++)
            {
                TagImportDataRow row = dataRowArray[i];
                TagGroup tagGroup = tagGroups.Where(f => f.GetName().Equals(row.GroupName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (tagGroup == null)
                {
                    Color color = TagGroupColorRotator.Instance.NewTagGroupColor();
                    tagGroup = CreateTagGroupNamed(libraryKey, color, row.GroupName);
                }

                // Duplicate tag names within a group are skipped case-insensitively, so
                // re-importing the same file adds nothing twice.
                if (!tagGroup.tags.Any(w => w.name.Equals(row.TagName, StringComparison.OrdinalIgnoreCase)))
                {
                    // Each tag keeps a serializable snapshot of its group's name, key and colour
                    // taken at import time.
                    var tag = new Tag
                              {
                                  name = row.TagName,
                                  tagGroup = new SerializableTagGroup(tagGroup.GetName(), tagGroup.libraryKey, tagGroup.tagGroupColor),
                                  Favorite = row.Favorite,
                                  UsedTimes = row.UsedTimes
                              };
                    // Tags added here are not saved by this method; they reach disk only on a
                    // later SaveLibrary call, such as one triggered by creating a group.
                    tagGroup.tags.Add(tag);
                }
            }

            //need to update the GREATER hirerarchy; this is hack-ish because it's forcing other controllers to visualize
            EventManager.Instance.Invoke<OnRenameGroupEvent>();
        }

        /// <summary>
        /// If the passed in group name is already taken by another TagGroup's name, appends a number to the end of the "baseName"
        /// and increments the distiguishing number iteratively until it finds a unique name.
        /// If the passed in group name is not taken by an existing TagGroup name, the name string passed in is returned.
        /// </summary>
        /// <param name="baseName">The group name.</param>
        public static string GetUniqueGroupName(string baseName)
        {
            // Comparison ignores case, so "tab" collides with an existing "Tab".
            string upperCaseBaseName = baseName.ToUpper();

            // Cache existing group names for O(1) lookup
            HashSet<string> existingNames = new HashSet<string>(
            CurrentLibrary.GetTagGroups().Select(g => g.GetName().ToUpper())
            );

            // If base name doesn't exist, return it
            if (!existingNames.Contains(upperCaseBaseName)) return baseName;

            // Otherwise, find the first available incremented name
            int count = 1;
            string candidateName;
            do
            {
                // The candidate is upper-cased, so the returned name differs in case from
                // baseName. For example, with "Tab" and "Tab 1" taken, the loop returns "TAB 2".
                candidateName = $"{baseName} {count}".ToUpper();
                count++;
            } while (existingNames.Contains(candidateName));

            return candidateName;
        }

        /// <summary>
        /// Re-serializes every group of CurrentLibrary into one shared SerializableTagLibrary and
        /// writes the whole collection; the data model must already be loaded by Initialize.
        /// </summary>
        public static void SaveLibrary()
        {
            _serializedLibrary.groups.Clear();
            for (int i = 0; i < CurrentLibrary.GetTagGroups().Count; i++)
            {
                string groupJson = JsonUtility.ToJson(CurrentLibrary.GetTagGroups()[i]);
                _serializedLibrary.groups.Add(groupJson);
            }
            _serializedLibrary.name = CurrentLibrary.GetName();
            _serializedLibrary.guid = CurrentLibrary.GetStringKey();

            // The same _serializedLibrary object is added only once; later saves mutate it in
            // place, so the list never gains a duplicate guid from here.
            bool uniqueLibrary = !_serializedLibraries.Any(x => x.guid == _serializedLibrary.guid);
            if (uniqueLibrary)
            {
                _serializedLibraries.Add(_serializedLibrary);
            }
            // The stored entry with the same guid is replaced in the data model's list, so other
            // libraries loaded from disk are kept in the next write.
            int index = -1;
            for (int i = 0; i < _tagCollectionDataModel.Libraries.Count; i++)
            {
                if (_tagCollectionDataModel.Libraries[i].guid == _serializedLibrary.guid)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0) _tagCollectionDataModel.Libraries[index] = _serializedLibrary;
            else _tagCollectionDataModel.Libraries.Add(_serializedLibrary);
            ServiceLocator.Instance.SaveLibrary.WriteJson(_tagCollectionDataModel);
        }
    }
}
