// Which tab of the clubs and tags menu SessionDataAggregator opens; sent as the menu index, so each value is that tab's TabsType.
using Zenlanix.Components.ClubsAndTagsSelectionMenu;

namespace Zenlanix.Repositories
{
    public enum ClubAndTagSettingType
    {
        Club = (int)TabsType.Clubs,
        Tag = (int)TabsType.Tags,
        Normalization = (int)TabsType.Balls
    }
}
