/*
 * Holds the tag lists a tag filter works on, split into filtered and selected tags, plus a flag
 * for animating changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenlanix.Tags;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public class FiltrationModel
    {
        public List<Tag> filteredTags = new List<Tag>();
        public List<Tag> selectedTags = new List<Tag>();
        public bool isAnimated = true;
    }
}
