/*
 * Presenter contract for the session navigator. Besides Load and OnDestroy, its handlers take
 * selection, expansion, collapse, toggle and edit input for sessions, club groups, shots or any
 * item. OnSessionItemExpanded is overloaded for a SessionNavigatorItem and for any IGroupItem.
 */
namespace Zenlanix.ShotTree
{
    public interface ISessionNavigatorPresenter
    {
        void Load();

		void OnDestroy();
	    void OnClubGroupSelected(ClubGroupNavigatorItem newItem);
	    void OnSessionItemSelected(SessionNavigatorItem newItem);
	    void OnShotItemSelected(ShotNavigatorItem childNavigatorItem);
	    void OnSessionItemExpanded(SessionNavigatorItem item);
	    void OnSessionItemCollapsed(SessionNavigatorItem sessionNavigatorItems);
	    void OnSessionItemExpanded(IGroupItem groupItem);
	    void OnItemSelected(object newItem);
	    void OnItemCollapsed(object item, object currentSelected, bool wasSelectedDestroyedByCollapse);
	    void OnItemToggled(IItem item, bool isEnabled);
	    void OnItemEditClicked(IItem item);
    }
}
