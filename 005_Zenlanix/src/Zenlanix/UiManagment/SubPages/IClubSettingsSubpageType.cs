// Marks the club view subpages (all, top, side, spin, impact), one of which BasePage.SetActiveSubpage<T, S> shows at a time (TabGroup).
namespace Zenlanix.UiManagment.SubPages
{
    /// <summary>
    /// Groups the club view subpages (all, top, side, spin, impact) so that showing one hides the others of the group only.
    /// </summary>
    public interface IClubSettingsSubpageType
    {
    }
}
