/*
 * Receives the new selected state when a club in the selection menu is toggled.
 */
using Zenlanix.Components.ClubsAndTagsSelectionMenu;
using Zenlanix.DataStructures.Club;
using Zenlanix.UI;
using Zenlanix.Utilities;
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IClubsSelectionActionHandler
    {
        void OnSelectClub(bool isSelected);
    }
}
