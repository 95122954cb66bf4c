/*
 * Tree list contract for sessions. It finds the index of data or of a selection, builds the root
 * list, adds or removes root groups, returns collapsed sessions and activates items.
 */
using System.Collections.Generic;

namespace Zenlanix.ShotTree
{
    public interface ITreeListSystem
    {
        int IndexOfData(object data);
        int IndexOfSelection(PerformanceAppActiveArgs args);
        void SetupRootList(List<PerformanceSession> changedList);
        void AddRootGroups(List<IGroupItem> items);
        List<SessionNavigatorItem> GetCollapedSessions();
        void RemoveRootGroups(List<IGroupItem> toBeDeleted);
        void ActivateItems(PerformanceAppActiveArgs args);
    }
}
