// Marks the view configuration subpages (iso, flight, club, table), one of which BasePage.SetActiveSubpage<T, S> shows at a time (TabGroup).
namespace Zenlanix.UiManagment.SubPages
{
    /// <summary>
    /// Groups the view configuration subpages (iso, flight, club, table) so that showing one hides the others of the group only.
    /// </summary>
    public interface IViewConfigSubpageType
    {
    }
}
