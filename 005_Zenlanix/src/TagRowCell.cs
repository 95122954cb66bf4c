/*
 * Shows a row of tags as toggles laid out left to right, filled in by ConfigureCell. Children are
 * reused by index and new ones are instantiated from the prefab only when the row has more tags
 * than children. Children beyond the tag count stay hidden. Each tag toggle is placed to the right
 * of the previous one, using that toggle's preferred width.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenlanix.Tags;
using PolyAndCode.UI;
using UnityEngine.UI;
using Zenlanix.Extensions;

public class TagRowCell : MonoBehaviour, ICell
{
    private List<Tag> _rowTags = new List<Tag>();

    [SerializeField] private GameObject _tagPrefab = null;

    private const float XPosModifier = 40f;

    private void Awake()
    {
        this.HandleNullChecks(_tagPrefab);
    }

    private void InsertTags(List<Tag> tags)
    {
        // Hides every child first, so leftovers from a longer earlier row stay hidden.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < tags.Count; i++)
        {
            Transform tagObject = null;
            Tag currentTag = tags[i];

            if (i < transform.childCount)
            {
                tagObject = transform.GetChild(i);
            }
            else
            {
                tagObject = Instantiate(_tagPrefab, transform).transform;
            }

            TagToggleComponent tagToggleComponent = tagObject.GetComponent<TagToggleComponent>();
            // The tag is copied into a local before being passed by ref, so the element in the
            // list is not replaced.
            Tag tagReference = currentTag;
            tagToggleComponent.SetTagDetails(ref tagReference, currentTag.tagGroup, currentTag.tagGroup.tagGroupColor);
            tagToggleComponent.ChangeColorTheme();
            tagToggleComponent.ToggleSelection(currentTag.Selected);

            tagObject.gameObject.SetActive(true);

            // The first tag keeps its current position. Each later tag starts at the previous
            // tag's x plus its preferred width plus 40. For example, a previous tag at x 0 with
            // width 120 puts the next one at 160. The previous tag needs a LayoutElement for this.
            if (i >= 1)
            {
                Transform prev = transform.GetChild(i - 1);
                float newXpos = prev.localPosition.x + prev.GetComponent<LayoutElement>().preferredWidth + XPosModifier;
                Vector3 newLocalPos = new Vector3(newXpos, tagObject.transform.localPosition.y, tagObject.transform.localPosition.z);
                tagObject.transform.localPosition = newLocalPos;
            }
        }
    }

    /// <summary>
    /// Keeps the given list and rebuilds the row from it.
    /// </summary>
    public void ConfigureCell(List<Tag> tags, int index)
    {
        _rowTags = tags;
        InsertTags(_rowTags);
    }
}
