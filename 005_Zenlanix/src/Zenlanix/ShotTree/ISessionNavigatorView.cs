/*
 * Internal view contract for the session navigator. It shows and hides loading, loads a full list
 * with an int, and adds or deletes root groups or a group's children. It also sets the selection
 * by index, rebinds an item's parent, opens session and shot group editors, and shows errors as an
 * AggregateException, the type in which faulted tasks wrap their exceptions.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Repositories;

namespace Zenlanix.ShotTree
{
    internal interface ISessionNavigatorView
    {
        void ShowLoading();
        
        void LoadData(List<IGroupItem> list, int data);

        void HideLoading();

        void AddData(List<IGroupItem> list);

        void DeleteData(List<IGroupItem> list);

        void AddChildrenToGroup(IGroupItem sesh, List<IChildItem<IGroupItem>> shots);

        void DeleteShots(IGroupItem sesh, List<IChildItem<IGroupItem>> shots);

        void ShowError(AggregateException exception);

        void SetInitialSelection(int index);

        void SetSelection(int index);
        
        void RebindItemParent(IItem item);

        void OpenEditSession(PerformanceSession performanceSession);

        void OpenEditShotGroup(ShotGroup shotGroup);
    }
}
