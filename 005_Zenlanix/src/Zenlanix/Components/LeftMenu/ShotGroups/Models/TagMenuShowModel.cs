/*
 * Bundles a pointer-down event with a list of tags as plain public fields.
 */
using System.Collections.Generic;
using Zenlanix.Tags;
using UnityEngine.UIElements;

namespace Zenlanix.Components.LeftMenu.ShotGroups.Models
{
    public class TagMenuShowModel
    {
        public PointerDownEvent Evt;
        public List<Tag> TagsList;
    }
}
