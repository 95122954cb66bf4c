/*
 * Receives a right-menu button so flight-view data can be updated from it.
 */
namespace Zenlanix.Components.SessionRightMenu
{
    public interface IFlightViewDataAggregatorActionHandler
    {
        void OnUpdateFlightViewData(RightMenuButtonControllerBase button);
    }
}
