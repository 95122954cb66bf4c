/*
 * Model side of the session navigator. FetchData asynchronously returns root group items paired
 * with an int in a Tuple, and OnSessionsChanged pushes the same pairing. Adding and deleting root
 * groups or a group's children is reported through settable Action properties, which hold one
 * delegate per assignment. OnChildrenAddedEvent and OnSelectionChanged are real events, so several
 * listeners can subscribe to them. The Set methods pass in selection, expansion, collapse and
 * toggle input.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenlanix.Repositories;

namespace Zenlanix.ShotTree
{
    internal interface ISessionNavigatorModel
    {
        
        Action<Tuple<List<IGroupItem>, int>> OnSessionsChanged { get; set; }
        Action<List<IGroupItem>> OnRootGroupsAdded { get; set; }
        Action<List<IGroupItem>> OnRootGroupsDeleted { get; set; }
        Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenOfGroup { get; set; }
        Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenOfGroupDelete { get; set; }

        event Action<IGroupItem, List<IChildItem<IGroupItem>>> OnChildrenAddedEvent;
        event Action<int> OnSelectionChanged;

        Task<Tuple<List<IGroupItem>, int>> FetchData();
        int CalculateSelection();
        void Destroy();
        void SetSessionSelected(SessionNavigatorItem sessionItem);
        void SetShotSelected(ShotNavigatorItem childNavigatorItem);
        void SetSessionExpanded(SessionNavigatorItem item);
        void SetSessionCollapsed(SessionNavigatorItem item);
        void SetGroupItemExpanded(IGroupItem groupItem);
        void SetClubGroupSelected(ClubGroupNavigatorItem clubGroupNavigatorItem);
        void SetItemSelected(IItem item);

        /// <summary>
        /// Both items arrive as object; the flag tells whether the collapse removed the current
        /// selection.
        /// </summary>
        void SetItemCollapsed(object item, object currentSelected, bool wasSelectedDestroyedByCollapse);

        void SetItemToggled(IItem item, bool isEnabled);
    }
}
