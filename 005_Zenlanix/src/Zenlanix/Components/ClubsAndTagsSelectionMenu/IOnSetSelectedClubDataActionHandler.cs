/*
 * Receives the Club that becomes the selected club.
 */
using Zenlanix.DataStructures.Club;

namespace Zenlanix.Components.ClubsAndTagsSelectionMenu
{
    public interface IOnSetSelectedClubDataActionHandler
    {
        void OnSetSelectedClub(Club selectedClub);
    }
}
