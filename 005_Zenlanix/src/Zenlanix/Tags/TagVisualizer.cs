/*
 * Builds the visible tag list for either the current tag group or the current shot group of a
 * TagController. It creates TagComponent instances through the injected factory under the
 * container. Each rebuild destroys the previous components and creates one component for each tag
 * that matches the optional name filter. Filtered-out tags get a null entry, so _trackedTags
 * indices match the source list for a second pass that names and colours each component. Which
 * Instantiate method ran last, through _tagGroup, decides whether components get the tag group or
 * the shot group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zenlanix.Extensions;
using Zenlanix.EventSystem;
using Assets.Scripts.Utils;
using Zenlanix.Tools;

namespace Zenlanix.Tags
{
    public class TagVisualizer : MonoBehaviour
    {
        [SerializeField] private GameObject _tagContainer;
        [SerializeField] private GameObject _tagPrefab;

        private ShotGroup _shotGroup;
        [SerializeField] private TagController _tagController;

        private TagGroup _tagGroup;

        /// <summary>
        /// Parallel to the source tag list; a null entry marks a tag hidden by the filter.
        /// </summary>
        private List<TagComponent> _trackedTags = new List<TagComponent>();

        [SerializeField] private Toggle _toggle;
        private ToggleGroup _toggleGroup;

        public GameObject TagContainer
        {
            private get
            {
                return _tagContainer;
            }

            set
            {
                _tagContainer = value;
            }
        }

        /// <summary>
        /// Case-sensitive substring; a null or empty value shows every tag.
        /// </summary>
        private string filter;
        public string Filter
		{
            private get 
			{ 
				return filter;
			}
            set 
			{ 
				filter = value;
			}
        }

        private TagComponentFactory _tagComponentFactory;

        /// <summary>
        /// Zenject method injection; SetTagComponentFactory sets the same field for instances that
        /// are not injected.
        /// </summary>
        [Inject]
        void Constructor(TagComponentFactory tagComponentFactory)
        {
            _tagComponentFactory = tagComponentFactory;
        }
        
        private void OnEnable()
        {
            // InstantiateTagGroupTags reads _toggle, so a visualizer without a toggle skips the
            // rebuild on enable.
            if (_toggle != null)
            {
                InstantiateTagGroupTags();
            }
            gameObject.UpdateColorsLocally();
        }

        private void Awake() {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _tagPrefab, _tagController });
            // The toggle group is optional; when absent, components are not grouped.
            TryGetComponent(out _toggleGroup);
        }

        /// <summary>
        /// The order matters: the clear empties _trackedTags, so the fill pass indexes the new list
        /// and the tags list in step.
        /// </summary>
        private void InstantiateTags(List<Tag> tags)
        {
            ClearTags();
            CreateAndTrackButtons(tags);
            FillTrackedButtons(tags);
        }

        /// <summary>
        /// With tags [red, blue, green] and filter "re", the result is [component, null,
        /// component].
        /// </summary>
        private void CreateAndTrackButtons(List<Tag> tags)
        {
            //Create buttons first.
            for (int i = 0; i < tags.Count; i++)
            {
                if (string.IsNullOrEmpty(filter))
                {
                    TagComponent go = _tagComponentFactory.Create(_tagPrefab, _tagContainer.transform);
                    _trackedTags.Add(go);
                    go.tagObject = tags[i];
                    SetToggleGroup(go);
                }
                else if (tags[i].name.Contains(filter))
                {
                    TagComponent go = _tagComponentFactory.Create(_tagPrefab, _tagContainer.transform);
                    _trackedTags.Add(go);
                    go.tagObject = tags[i];
                    SetToggleGroup(go);
                }
                else
                {
                    _trackedTags.Add(null);
                }
            }
        }

        private void SetToggleGroup(TagComponent tagComponent)
        {
            if (_toggleGroup != null && tagComponent != null)
            {
                tagComponent.SetToggleGroup(_toggleGroup);
            }
        }

        /// <summary>
        /// Null entries are skipped, and an entry at index i always corresponds to tags[i].
        /// </summary>
        private void FillTrackedButtons(List<Tag> tags)
        {
            for (int i = 0; i < _trackedTags.Count; i++)
            {
                if (_trackedTags[i] != null)
                {
                    // While InstantiateTagGroupTags has set _tagGroup, this branch is taken instead
                    // of the shot-group one.
                    if (_tagGroup != null)
                    {
                        _trackedTags[i].SetAndResizeTagGroup(_tagGroup, tags[i].name);
                    }
                    else
                    {
                        _trackedTags[i].SetAndResizeShotGroup(_shotGroup, tags[i].name);
                        // Picks the first Image on the component or its children to tint with the
                        // group colour.
                        Image tagImage = _trackedTags[i].GetComponentInChildren<Image>();
                        if (tagImage == null)
                        {
                            Tools.Logger.LogError("Tracked tag is missing an Image.");
                            continue;
                        }

                        // A pure white group colour is replaced with the same dark colour
                        // TagToggleComponent uses.
                        if (tags[i].tagGroup.tagGroupColor == Color.white)
                        {
                            Color color = new(3/255f, 25/255f, 39/255f);
                            tagImage.color = color;
                        }
                        else
                        {
                            tagImage.color = tags[i].tagGroup.tagGroupColor;
                        }
                    }
                }
            }
        }

        public void SetTagComponentFactory(TagComponentFactory tagComponentFactory)
        {
            _tagComponentFactory = tagComponentFactory;
        }

        /// <summary>
        /// Instantiates the children of the selected tag group.
        /// </summary>
        public void InstantiateTagGroupTags()
        {
            // A toggle that is off only clears the list; _tagGroup keeps its last value.
            if (!_toggle.isOn)
            {
                ClearTags();
                return;
            }
            // Setting _tagGroup routes FillTrackedButtons to the tag-group branch.
            _tagGroup = _tagController.TagGroup;
            List<Tag> tags = _tagGroup.GetTags();
            InstantiateTags(tags);
        }

        /// <summary>
        /// Instantiates the children of the selected shot group.
        /// </summary>
        public void InstantiateShotGroupTags()
        {
            _shotGroup = _tagController.ShotGroup;
            if (_shotGroup != null)
            {
                // Clearing _tagGroup routes the fill to the shot-group branch; with no shot group,
                // the current list is left untouched.
                _tagGroup = null;
                List<Tag> tags = _shotGroup.Tags;
                InstantiateTags(tags);
            }
        }

        public void ClearTags()
        {
            for (int i = 0; i < _trackedTags.Count; i++)
            {
                if (_trackedTags[i] != null)
                {
                    // Destroy is deferred to the end of the frame, but the list is emptied at
                    // once, so a rebuild in the same frame starts from an empty list.
                    Destroy(_trackedTags[i].gameObject);
                }
            }
            _trackedTags.Clear();
        }
    }
}
