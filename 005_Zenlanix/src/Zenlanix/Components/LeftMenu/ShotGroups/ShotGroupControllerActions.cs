/*
 * Contracts for shot-group list entries: actions on groups and sessions, view-model lookup for
 * both, editing of club, tags and normalization, and a mobile context menu model.
 */
using System;
using Zenlanix.Tools.Components.LeftMenu;
using ShotTree;
using UniRx;

namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public interface IShotGroupControllerActionHandler
    {
        void SetActiveShotGroup(ShotGroup shotGroup);
        void DeleteShotGroup(ShotGroup shotGroup);
        void DeleteShotGroupWithoutNotification(ShotGroup shotGroup);
        /// <summary>
        /// Both comparison toggles take a bool that says whether the group or session is marked
        /// comparable.
        /// </summary>
        void EnableShotGroupForComparison(ShotGroupViewModel shotGroupViewModel, bool isComparable);
        void EnableSessionComparison(Tools.ShotTree.Models.SessionViewModel sessioniewModel, bool isComparable);
    }

    public interface IShotGroupControllerDataSource
    {
        ShotGroupViewModel GetShotGroupViewModel(ShotGroup shotGroup);
        Tools.ShotTree.Models.SessionViewModel GetSessionViewModel(PerformanceSession session);
    }

    public interface IShotGroupEditingActionHandler
    {
        void OnChangeClub(ShotGroup shotGroup);
        void OnManageTags(ShotGroup shotGroup);
        void OnChangeNormalization(ShotGroup shotGroup);
    }

    /// <summary>
    /// Pairs an observable for the shown context menu with a setter for its current model.
    /// </summary>
    public interface IShotGroupMobileContextActionHandler
    {
        IObservable<ContextMenuClickModel> OnMobileContextShownObservable { get; }

        void SetCurrentMobileContextModel(ContextMenuClickModel model);
    }
}
