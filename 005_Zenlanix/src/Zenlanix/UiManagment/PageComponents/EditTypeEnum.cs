// The editor index that DefaultLayoutPageComponent sends with OnEditClubEvent; the same index as the clubs and tags menu tabs (ShotTreeSessionConfigurationComponent sends 0, 1, 2).
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

namespace Zenlanix.UiManagment.PageComponents
{
    public enum EditTypeEnum
    {
        Club = (int)TabsType.Clubs,
        Tag = (int)TabsType.Tags,
        Ball = (int)TabsType.Balls
    }
}
