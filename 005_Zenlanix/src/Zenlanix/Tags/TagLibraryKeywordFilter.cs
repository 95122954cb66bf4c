using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;

namespace Zenlanix.Tags
{
    /// <summary>
    /// The search bar functionality to look for a tag.  The Game object is drop down
    /// list parent.  User will manually search for a tag and this component will create a drop down
    /// list with the name of the tag as the options.
    /// </summary>
    public class TagLibraryKeywordFilter : MonoBehaviour
    {
        /// <summary>
        /// The name of a empty text string label.
        /// </summary>
        private const string BlankLabel = "BLANK";
        /// <summary>
        /// The list of all tags in scene that is created.
        /// </summary>
        private List<Tag> tags = new List<Tag>();
        /// <summary>
        /// The list items that are populated based off the tag name.
        /// </summary>
        [SerializeField] private TMP_Dropdown dropdown;
        /// <summary>
        /// All of the game objects tags are strictly created in a TagController.
        /// </summary>
        [SerializeField] private TagController tagController;
        /// <summary>
        /// The drop down list items can be limited.
        /// </summary>
        private int maxNumberOfShowElements = 5;
        /// <summary>
        /// THe text component of this search bar.
        /// </summary>
        private TMP_Text text;

        /// <summary>
        /// Is called every time the user types in the search bar until
        /// they hit enter or the search keyboard closes.
        /// </summary>
        /// <param name="keyword">The value of the search bar.</param>
        public void UpdateDropDownList(string keyword)
        {
            dropdown.ClearOptions();
            // An empty search closes the list instead of listing every tag.
            if (keyword != string.Empty)
            {
                List<Tag> filteredList = FilteredLibraryList(keyword);
                if (filteredList.Count > 0)
                {
                    foreach (Tag tag in filteredList)
                    {
                        TMP_Dropdown.OptionData data = new TMP_Dropdown.OptionData();
                        data.text = tag.name;
                        dropdown.options.Add(data);
                    }

                    //Hack to update drop down
                    TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                    // Selecting a placeholder and then removing it forces TMP_Dropdown to take in
                    // the new options.
                    option.text = BlankLabel;
                    dropdown.options.Add(option);
                    // This value change can raise the dropdown's onValueChanged, which is why
                    // AddTagFromDropDown returns early on the placeholder.
                    dropdown.value = dropdown.options.Count - 1;
                    dropdown.options.RemoveAt(dropdown.options.Count - 1);

                    //Another hack to expandable list updates properly
                    if (dropdown.IsExpanded)
                    {
                        // Turning the object off and on again makes an open list redraw with the
                        // new options.
                        gameObject.SetActive(false);
                        gameObject.SetActive(true);
                    }
                    dropdown.RefreshShownValue();
                    dropdown.Show();
                }
                else
                {
                    dropdown.Hide();
                }
            }
            else
            {
                dropdown.Hide();
            }
        }

        /// <summary>
        /// This creates a list of tags.  Because tags can be dynamically
        /// added and removed, this is all done after user input while the user
        /// is executing.
        /// </summary>
        /// <param name="keyword">The value of the search bar</param>
        /// <returns>A list of tags based off the search bar</returns>
        private List<Tag> FilteredLibraryList(string keyword)
        {
            TagLibrary tagLibrary = TagManager.CurrentLibrary;
            tags.Clear();
            //Getting all tags in the tag library (should be in all scenes usually)
            foreach (TagGroup group in tagLibrary.GetTagGroups())
            {
                foreach (Tag tag in group.GetTags())
                {
                    // Each match is a copy tied to a serializable version of its group, and the
                    // library tags themselves are not returned.
                    SerializableTagGroup newGroup = new SerializableTagGroup(group.GetName(), group.libraryKey,
                                                                             group.tagGroupColor);
                    Tag newTag = new Tag(tag.name, newGroup, false);
                    tags.Add(newTag);
                }
            }

            //Creating a new temp list that will be changed whenever the user types in the search bar.
            List<Tag> subset = tags.FindAll(tag => tag.name.Contains(keyword,
                                                                      System.Globalization.CompareOptions.IgnoreCase,
                                                                      System.Globalization.CultureInfo.CurrentCulture));

            //Can be redone to account for different sizes of the search table.
            if (subset.Count > maxNumberOfShowElements)
            {
                // With 8 matches and a limit of 5, 3 are removed starting at index 4, leaving 5
                // entries.
                int extraElements = subset.Count - maxNumberOfShowElements;
                subset.RemoveRange(maxNumberOfShowElements - 1, extraElements);
            }

            return subset;
        }

        /// <summary>
        /// Adds a tag to the current group collection that is being used and displayed.
        /// </summary>
        /// <param name="value">The value that the option user chose.</param>
        public void AddTagFromDropDown(int value)
        {
            Tag tempTag = new Tag(null, null, false);
            string tagName = dropdown.options[value].text;

            // The placeholder option is never treated as a tag.
            if (tagName == BlankLabel)
            {
                return;
            }
        }
    }
}
