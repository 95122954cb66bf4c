// Marks the flight view subpages (all, side, top), one of which BasePage.SetActiveSubpage<T, S> shows at a time (TabGroup).
namespace Zenlanix.UiManagment.SubPages
{
    /// <summary>
    /// Groups the flight view subpages (all, side, top) so that showing one hides the others of the group only.
    /// </summary>
    public interface IFlightSettingsSubpageType
    {
    }
}
