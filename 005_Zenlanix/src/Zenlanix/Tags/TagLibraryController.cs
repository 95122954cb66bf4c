using System.Linq;
using Zenlanix.Extensions;
using Zenlanix.Tools;
using UnityEngine;

namespace Zenlanix.Tags
{
    public class TagLibraryController : MonoBehaviour, IInitializable
    {
        [SerializeField] private TagLibrary defaultLibrary;
        private TagLibrary tagLibrary;

        /// <summary>
        /// The name of the general group for unsorted tags
        /// </summary>
        private const string GeneralGroupName = "General";

        /// <summary>
        /// The name of the group for target practice shots (these will be created)
        /// </summary>
        private const string TargetPracticeGroupName = "TargetPractice";

        public void InitializeAsync()
        {
            TagManager.Initialize();
            // A library with no group list is replaced by a copy of the default one, with the
            // colour rotation continuing after the default groups.
            if (TagManager.CurrentLibrary.GetTagGroups() == null)
            {
                TagManager.CurrentLibrary = TagManager.CopyLibrary(defaultLibrary);
                TagManager.ColorIndex = defaultLibrary.tagGroups.Count;
            }
            tagLibrary = TagManager.CurrentLibrary;
        }

        /// <summary>
        /// Gets a tag group with a given name;
        /// </summary>
        public TagGroup GetTagGroupByName(string name)
        {
            // Name matching ignores case, so "general" finds "General".
            return tagLibrary.GetTagGroups().Where(x => x.GetName().Equals(name, System.StringComparison.OrdinalIgnoreCase))
                                            .FirstOrDefault();
        }

        /// <summary>
        /// Returns the tag group that is used for ungrouped tags
        /// </summary>
        public TagGroup GetGeneralTagGroup()
        {
            ScriptableObject.CreateInstance<TagGroup>();
            // The instance created above is discarded, and the result is null if the library has
            // no General group.
            return tagLibrary.GetTagGroups().Where(x => x.GetName().Equals(GeneralGroupName, System.StringComparison.OrdinalIgnoreCase))
                                            .FirstOrDefault();
        }

        public TagGroup GetTargetPracticeShotGroup()
        {
           ScriptableObject.CreateInstance<TagGroup>();
            return tagLibrary.GetTagGroups().Where(x => x.GetName().Equals(TargetPracticeGroupName,
                System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        private void OnDestroy()
        {
            // Saves the current library when this object goes away.
            TagManager.SaveLibrary();
        }
    }
}
