/*
 * Narrows the player selection list using one of three modes chosen with buttons: players active
 * within the last RecentTimeValueDays days, starred players, or everyone. Each button sets the two
 * flags and asks the scroll controller to filter its current list again. FilterList then builds
 * the result from the unfiltered list the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeDex;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Zenlanix.Workflows
{
    public class PlayerSelectionFilterComponent : MonoBehaviour
    {
        #region SerializeFields
        [SerializeField]
        private Button _mostRecentButton;
        [SerializeField]
        private Button _starredButton;
        [SerializeField]
        private Button _allButton;
        [SerializeField]
        PlayerSelectionScrollRectController _playerSelectionScrollRectController;
        #endregion

        /// <summary>
        /// The button handlers set at most one of these; both false means no filtering.
        /// </summary>
        private bool _filterByMostRecent;
        private bool _filterByStar;

        /// <summary>
        /// We hope that if they use the application within a week / 7 days, they can always find their profile
        /// </summary>
        private const int RecentTimeValueDays = 7;

        private void OnValidate()
        {
            this.CheckForSerializeFieldNulls(true);
        }
        private void Awake()
        {
            _mostRecentButton.OnClickAsObservable().Subscribe(_ => OnMostRecentButtonClick()).AddTo(this);
            _starredButton.OnClickAsObservable().Subscribe(_ => OnStarredButtonClick()).AddTo(this);
            _allButton.OnClickAsObservable().Subscribe(_ => OnAllButtonClick()).AddTo(this);
        }

        #region Public methods
        /// <summary>
        /// _filterByMostRecent and _filterByStar are never both true at the same time
        /// </summary>
        /// <param name="unfilteredPlayersList"></param>
        /// <param name="filteredPlayersList"></param>
        public void FilterList(List < PlayerSelectionScrollRectController.Player > unfilteredPlayersList, ref List < PlayerSelectionScrollRectController.Player > filteredPlayersList)
        {
            // Clear empties the caller's original list object before the reference is replaced by
            // a copy of the unfiltered list, so any other holder of that old list sees it emptied.
            filteredPlayersList.Clear();
            filteredPlayersList = new List<PlayerSelectionScrollRectController.Player>(unfilteredPlayersList);
            if (_filterByMostRecent)
            {
                // Keeps players whose LastActiveOn is later than now minus seven days: one active
                // 6 days ago stays, one active 8 days ago is dropped. Intersect keeps the copy's
                // order and drops duplicates by the Player type's default equality.
                filteredPlayersList = filteredPlayersList.Intersect(unfilteredPlayersList.FindAll(player => player.PlayerInfo.Info.LastActiveOn > DateTime.Now.AddDays(-RecentTimeValueDays))).Distinct().ToList();
            }

            if(_filterByStar)
            {
                // Same intersection with starred players; with neither flag set, the result is the
                // plain copy with any duplicates kept.
                filteredPlayersList = filteredPlayersList.Intersect(unfilteredPlayersList.FindAll(player => player.PlayerInfo.Info.Starred)).Distinct().ToList();
            }
        }
        #endregion

        #region Callbacks

        private void OnMostRecentButtonClick()
        {
            _filterByMostRecent = true;
            _filterByStar = false;
            // Each handler sets both flags so at most one filter is on, then has the scroll
            // controller filter its current list again.
            _playerSelectionScrollRectController.FilterCurrentList();
        }

        private void OnStarredButtonClick()
        {
            _filterByMostRecent = false;
            _filterByStar = true;
            _playerSelectionScrollRectController.FilterCurrentList();
        }

        private void OnAllButtonClick()
        {
            //Filter all players
            _filterByMostRecent = false;
            _filterByStar = false;
            _playerSelectionScrollRectController.FilterCurrentList();
        }

        #endregion
    }
}
