/*
 * Callbacks raised by the clubs-and-tags selection menu for applying, cancelling, closing, opening
 * the colour picker and flipping the club, tag and ball toggles, plus disposal. A separate
 * interface lets the colour view be positioned.
 */
using UnityEngine;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IClubsAndTagsSelectionMenuActionHandler
    {
        void OnApplyMenu();

        void OnCancelMenu();

        void OnCloseMenu();

        void OnOpenColorPickerMenu();

        void OnClubToggleSwitched(bool isOn);

        void OnTagToggleSwitched(bool isOn);

        void OnBallToggleSwitched(bool isOn);

        void Dispose();
    }

    public interface IClubsAndTagsColorActionHandler
    {
        void SetPosition(Vector2 position);
    }
}
